/*
 * Handles the survival quiz part of the shared game-mode packets. Begin writes the key, the mode
 * as a UInt16 and a sub-type byte. RecvGameMode reads the same two values back, then reads each
 * sub-type's fields in wire order and calls the matching delegate on the scenario. SetScript must
 * be called before answers are wanted, because without a scenario they are dropped.
 */
using System.Collections.Generic;

/// <summary>
/// The survival quiz game (CS_REQ_GAMEMODE / SC_ANS_GAMEMODE with mode QUIZ_SURVIVAL, then a
/// sub-type byte): the quiz list, the quiz now asked, answers, lucky numbers and results. Each
/// answer goes to the delegate of the NetScenario_QuizSurvival given by SetScript.
/// </summary>
public class NetComponent_QuizSurvival : EventComponent_OneWay
{
	const byte INIT = 1;
	const byte NOW_INDEX = 2;
	const byte QUIZ_START = 3;
	const byte DECISION = 4;
	const byte TURN_RESULT = 5;
	const byte RESULT = 6;
	const byte LUCKY_NUM = 7;
	const byte STATISTICS = 8;

	NetScenario_QuizSurvival m_Script;

	public NetComponent_QuizSurvival()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_GAMEMODE, RecvGameMode);
	}

	public void SetScript(NetScenario_QuizSurvival _script)
	{
		m_Script = _script;
	}

	/// <summary>
	/// Asks for the quizzes of this game.
	/// </summary>
	public void Init()
	{
		Begin(INIT).Send();
	}

	/// <summary>
	/// Tells the quiz the player has reached and asks which one is being asked now.
	/// </summary>
	public void NowQuizIndex(byte _index)
	{
		// The index is one byte, so it ranges from 0 to 255.
		Packet pac = Begin(NOW_INDEX);
		pac.Write(_index);
		pac.Send();
	}

	public void Decision(string _rightAnswer)
	{
		Packet pac = Begin(DECISION);
		// A null answer is sent as empty, in a fixed 100-byte field.
		pac.Write(_rightAnswer ?? string.Empty, 100);
		pac.Send();
	}

	public void SelectLuckNum(int _num)
	{
		Packet pac = Begin(LUCKY_NUM);
		// Sent as a uint, so a negative number would wrap around.
		pac.Write((uint)_num);
		pac.Send();
	}

	Packet Begin(byte _type)
	{
		// Runs the component before each request is built.
		OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_GAMEMODE;
		pac.Write(NetworkManager.Network_Key);
		pac.Write((ushort)GAMEMODE.QUIZ_SURVIVAL);
		pac.Write(_type);
		return pac;
	}

	void RecvGameMode(Packet _pac)
	{
		// The game-mode answer serves every mode; only the survival quiz is read here.
		if ((GAMEMODE)_pac.ReadAsUInt16() != GAMEMODE.QUIZ_SURVIVAL || m_Script == null)
			return;

		switch (_pac.ReadAsUInt08())
		{
			case INIT:
				{
					// The count byte sizes the array, so at most 255 quiz UIDs are read.
					byte count = _pac.ReadAsUInt08();
					uint[] quizUID = new uint[count];
					for (int i = 0; i < count; i++)
						quizUID[i] = _pac.ReadAsUInt32();
					// Each delegate is optional; when one is unset, the answer is read and then
					// discarded.
					if (m_Script.delegateQuizInit != null)
						m_Script.delegateQuizInit(count, quizUID);
				}
				break;
			case NOW_INDEX:
				{
					byte index = _pac.ReadAsUInt08();
					if (m_Script.delegateNowQuizIndex != null)
						m_Script.delegateNowQuizIndex(index);
				}
				break;
			case QUIZ_START:
				if (m_Script.delegateQuizStart != null)
					m_Script.delegateQuizStart();
				break;
			case DECISION:
				{
					bool isSurvival = _pac.ReadAsBoolean();
					bool isSuccess = _pac.ReadAsBoolean();
					uint coupon = _pac.ReadAsUInt32();
					if (m_Script.delegateDecision != null)
						m_Script.delegateDecision(isSurvival, isSuccess, coupon);
				}
				break;
			case TURN_RESULT:
				{
					// The answer uses a 200-byte field and each of the three names 60 bytes; all
					// are read even when the delegate is unset.
					string answer = _pac.ReadAsString(200);
					byte quizIndex = _pac.ReadAsUInt08();
					uint totalReward = _pac.ReadAsUInt32();
					uint prize = _pac.ReadAsUInt32();
					uint totalUser = _pac.ReadAsUInt32();
					uint survivor = _pac.ReadAsUInt32();
					string user1 = _pac.ReadAsString(60);
					string user2 = _pac.ReadAsString(60);
					string user3 = _pac.ReadAsString(60);
					if (m_Script.delegateTurnResult != null)
						m_Script.delegateTurnResult(answer, quizIndex, totalReward, prize, totalUser, survivor, user1, user2, user3);
				}
				break;
			case RESULT:
				{
					uint totalReward = _pac.ReadAsUInt32();
					uint prize = _pac.ReadAsUInt32();
					uint totalUser = _pac.ReadAsUInt32();
					uint survivor = _pac.ReadAsUInt32();
					if (m_Script.delegateResult != null)
						m_Script.delegateResult(totalReward, prize, totalUser, survivor);
				}
				break;
			case LUCKY_NUM:
				{
					bool isResult = _pac.ReadAsBoolean();
					uint num = _pac.ReadAsUInt32();
					if (m_Script.delegateQuizLuckyNumResult != null)
						m_Script.delegateQuizLuckyNumResult(isResult, num);
				}
				break;
			case STATISTICS:
				{
					byte quizIndex = _pac.ReadAsUInt08();
					uint totalAnswer = _pac.ReadAsUInt32();
					int count = _pac.ReadAsUInt08();
					Dictionary<string, uint> answerCount = new Dictionary<string, uint>();
					for (int i = 0; i < count; i++)
					{
						string answer = _pac.ReadAsString(200);
						// A repeated answer string overwrites the earlier count instead of adding
						// to it.
						answerCount[answer] = _pac.ReadAsUInt32();
					}
					if (m_Script.delegateResultStatistics != null)
						m_Script.delegateResultStatistics(quizIndex, totalAnswer, answerCount);
				}
				break;
		}
		// Reached for every answer of this mode while a scenario is set, unknown sub-types
		// included.
		Next();
	}
}
