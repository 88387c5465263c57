using UnityEngine;
using System.Collections;

/// <summary>
/// The network side of a dance game, made by the starter before the game scene loads: the seed
/// all players share (the master sends it), ping and latency before the start, scores, the
/// mode's own requests, and the end of the game.
/// </summary>
public class NetScenario_Ingame : NetScenario
{
	NetComponent_IngameScore m_Score;
	NetComponent_Ping m_Ping;
	NetComponent_Latency m_Latency;
	NetComponent_ReqDanceSeed m_Seed;
	NetComponent_IngameEnd m_End;

	bool m_isMaster;
	bool m_isRecvSeed;

	/// <summary>
	/// True once the game's seed has come and UnityEngine.Random has been seeded with it.
	/// </summary>
	public bool RecvSeed { get { return m_isRecvSeed; } }

	void Awake()
	{
		m_Score = new NetComponent_IngameScore();
		m_Ping = new NetComponent_Ping();
		m_Seed = new NetComponent_ReqDanceSeed();
		m_Seed.callback = SetSeed;
		m_End = new NetComponent_IngameEnd();
	}

	void OnDestroy()
	{
		m_Score.Dispose();
		m_Ping.Dispose();
		m_Seed.Dispose();
		m_End.Dispose();
		if (m_Latency != null)
			m_Latency.Dispose();
	}

	public void Master(bool _isMaster)
	{
		m_isMaster = _isMaster;
	}

	#region Seed
	/// <summary>
	/// Every player asks with a seed of its own; the server answers each with the master's, which
	/// every player, the master too, takes.
	/// </summary>
	public void SendSeed()
	{
		m_Seed.SendSeed(Random.Range(0, 50000));
	}

	void SetSeed(int _seed)
	{
		Random.seed = _seed;
		m_isRecvSeed = true;
		EventHub.RandomSeed(_seed);
	}
	#endregion

	#region Ping
	/// <summary>
	/// Measures the ping, then tells it to the server, which answers with the time the game starts
	/// (EventHub.NotifyLatency).
	/// </summary>
	public void Ping()
	{
		StartCoroutine(CheckPing());
	}

	IEnumerator CheckPing()
	{
		m_Ping.PingCheck();
		while (!m_Ping.m_CheckComplete)
			yield return Yielders.EndOfFrame;

		EventHub.Ping(m_Ping.ping / 1000f);

		// The latency component ends itself with its answer, so each measure gets a new one.
		if (m_Latency != null)
			m_Latency.Dispose();
		m_Latency = new NetComponent_Latency();
		m_Latency.Latency(m_Ping.ping);
	}
	#endregion

	#region Score
	public void SendReadyToPlay()
	{
		m_Score.SendReadyToPlay();
	}

	/// <summary>
	/// A bubble mode's score: no fever there.
	/// </summary>
	public void SendScore(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount)
	{
		m_Score.SendScore(_mission, _score, _judge, 0, _comboCount);
	}

	public void SendScore(uint _mission, uint _score, MISSION_JUDGE _judge, int _feverCount, uint _comboCount)
	{
		m_Score.SendScore(_mission, _score, _judge, _feverCount, _comboCount);
	}

	/// <summary>
	/// The meeting mode's score, danced with a partner.
	/// </summary>
	public void SendScore(uint _mission, uint _score, MISSION_JUDGE _judge, uint _comboCount, uint _partnerUID)
	{
		m_Score.SendScoreMeeting(_mission, _score, _judge, _comboCount, _partnerUID);
	}

	public void SendCrazy()
	{
		m_Score.SendCrazy();
	}

	public void ReqSMTB_FirstBeat()
	{
		m_Score.ReqSMTB_FirstBeat();
	}

	public void ReqBomb_Init(GAMEMODE _mode)
	{
		m_Score.ReqBomb_Init(_mode);
	}

	public void ReqMeetingInit()
	{
		m_Score.ReqMeetingMode_Init();
	}

	public void VoteMeetingPartner(uint _uid)
	{
		m_Score.ReqPartner(_uid);
	}
	#endregion

	/// <summary>
	/// The player's game is over; the server ends it for the room (stop, then quit).
	/// </summary>
	public void IngameStop()
	{
		m_End.Stop();
	}
}
