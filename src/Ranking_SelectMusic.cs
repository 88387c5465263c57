using UnityEngine;

/// <summary>
/// A ranking record chosen to be challenged: it is kept across the entry into the new room, where
/// the room takes the record's mode and song (Waitingroom_State.RankingChallenge).
/// </summary>
public class Ranking_SelectMusic : MonoBehaviour
{
    /// <summary> The record to beat. </summary>
    public PlayData PlayData { get; private set; }

    /// <summary> Chooses the record; the next room made is set up for it. </summary>
    public void Select(PlayData _record)
    {
        PlayData = _record;
        DontDestroyOnLoad(gameObject);
        SceneManager.Inst.AddObject = gameObject;
        PlayerPrefs.SetInt("RankingChallenge", 1);
        PlayerPrefs.SetInt("CreateRoom", 1);
    }
}
