public class FamMessage {}
