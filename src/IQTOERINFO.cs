public class IQTOERINFO {}
