public class FreeBBSTextData {}
