public class MSNInfo {}
