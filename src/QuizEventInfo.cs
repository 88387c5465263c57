public class QuizEventInfo {}
