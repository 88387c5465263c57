public class IQTOWER_REWARD_DATA {}
