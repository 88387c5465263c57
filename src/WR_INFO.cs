public class WR_INFO {}
