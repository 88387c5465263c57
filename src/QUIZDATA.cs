public class QUIZDATA {}
