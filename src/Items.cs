public class Items {}
