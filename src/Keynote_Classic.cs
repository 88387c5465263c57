public class Keynote_Classic {}
