public class QUIZ_CHANCE_DATA {}
