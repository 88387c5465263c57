public class KeyStringDefine
{
    /// <summary> 랭킹전 입장 퀘스트 완료 상태 </summary>
    public const string RANKING_STATE_KEY = "RankingMatchState";
}
