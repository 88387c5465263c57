/*
 * One play record for a song: player, time, score, reward, costume and mode. The subclasses add
 * the judgement arrays, and the classic one's entries carry fever.
 */
using UnityEngine;

public class PlayData
{
	public bool IsAvailable;
	public int MusicID;
	public uint UserUID;
	public string UserName;
	public string Time;
	public uint TotalScore;
	public int Reward;
	public FigureChar Costume;
	public GAMEMODE Mode;
	public bool IsTopRecord;
    public int Premimum;
}

public class PlayData_Classic : PlayData
{
	//Classic
	public JudgePlayData_AddFever[] PlayDataArray;
}

public class PlayData_Bubble : PlayData
{
	//일반 & 버블
	public JudgePlayData[] PlayDataArray;
}
