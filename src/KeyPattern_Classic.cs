public class KeyPattern_Classic {}
