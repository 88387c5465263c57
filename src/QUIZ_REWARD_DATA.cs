public class QUIZ_REWARD_DATA {}
