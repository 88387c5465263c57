public class RankingMatchResultInfo {}
