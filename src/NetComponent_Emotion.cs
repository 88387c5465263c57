/*
 * Sends waiting-room emotion requests and passes the answers on. A single emotion takes two steps:
 * SetEmotion stores the target and emotion, then the component's run (OnComponent) writes them.
 * Group and dual-ride requests are sent directly. Every request goes through Begin, which writes
 * the key and a sub-type byte. RecvEmotion reads that byte, hands the fields to EventHub or
 * EmotionManager and always ends with Next().
 */
using System.Collections.Generic;

/// <summary>
/// Emotions in the waiting room (CS_REQ_EMOTION / SC_ANS_EMOTION, a sub-type byte first): one
/// user's emotion, group emotions (proposal, answer, play) and dual rides. What the server relays
/// goes to EventHub and EmotionManager.
/// </summary>
public class NetComponent_Emotion : EventComponent_OneWay
{
	const byte EMOTION = 1;
	const byte GROUP_PROPOSAL = 2;
	const byte GROUP_RESPONSE = 3;
	const byte GROUP_PLAY = 4;
	const byte DUALRIDE_INFO = 5;
	const byte DUALRIDE_SUGGESTION = 6;
	const byte DUALRIDE_ANSWER = 7;
	const byte DUALRIDE_RIDE = 8;
	const byte DUALRIDE_UNLOAD = 9;
	const byte DUALRIDE_UNLOAD2 = 10;

	/// <summary>
	/// Held between SetEmotion and the next OnComponent.
	/// </summary>
	uint m_TargetUID;
	int m_EmotionID;

	public NetComponent_Emotion()
	{
		m_PacketListner.AddPacketProc(PacketType.SC_ANS_EMOTION, RecvEmotion);
	}

	public void SetEmotion(uint _targetUID, int _emotionID)
	{
		m_TargetUID = _targetUID;
		m_EmotionID = _emotionID;
	}

	protected override void OnComponent()
	{
		Packet pac = Begin(EMOTION);
		pac.Write(m_TargetUID);
		// The emotion ID goes out as a uint; RecvEmotion reads it back the same way and casts it
		// to int.
		pac.Write((uint)m_EmotionID);
		pac.Send();
	}

	public void SendGroupEmotionProposal(uint _emotionID, uint _targetUID)
	{
		Packet pac = Begin(GROUP_PROPOSAL);
		pac.Write(_emotionID);
		pac.Write(_targetUID);
		pac.Send();
	}

	public void SendGroupEmotionResponse(uint _emotionID, uint _targetUID, bool _isAccept)
	{
		Packet pac = Begin(GROUP_RESPONSE);
		pac.Write(_emotionID);
		pac.Write(_targetUID);
		pac.Write(_isAccept);
		pac.Send();
	}

	public void SendGroupEmotionPlay(uint _emotionID, uint _groupID, List<uint> _members)
	{
		Packet pac = Begin(GROUP_PLAY);
		pac.Write(_emotionID);
		pac.Write(_groupID);
		// The member count is a single byte, so the list must hold at most 255 UIDs for the reader
		// to stay in step.
		pac.Write((byte)_members.Count);
		for (int i = 0; i < _members.Count; i++)
			pac.Write(_members[i]);
		pac.Send();
	}

	public void SendDualRideInfo()
	{
		// Sends only the header; its answer carries a single UID.
		Begin(DUALRIDE_INFO).Send();
	}

	public void SendDualRide_Suggestion(uint _targetUID)
	{
		Packet pac = Begin(DUALRIDE_SUGGESTION);
		pac.Write(_targetUID);
		pac.Send();
	}

	public void SendDualRide_Answer(uint _masterUID, bool _isAnswer)
	{
		Packet pac = Begin(DUALRIDE_ANSWER);
		pac.Write(_masterUID);
		pac.Write(_isAnswer);
		pac.Send();
	}

	public void SendDualRide_Ride(uint _masterUID, uint _slaveUID)
	{
		Packet pac = Begin(DUALRIDE_RIDE);
		pac.Write(_masterUID);
		pac.Write(_slaveUID);
		pac.Send();
	}

	/// <summary>
	/// The rider gets off its master's ride.
	/// </summary>
	public void SendDualRide_Unload(uint _masterUID)
	{
		Packet pac = Begin(DUALRIDE_UNLOAD);
		pac.Write(_masterUID);
		pac.Send();
	}

	/// <summary>
	/// The master lets its rider off.
	/// </summary>
	public void SendDualRide_Unload2(uint _slaveUID)
	{
		Packet pac = Begin(DUALRIDE_UNLOAD2);
		pac.Write(_slaveUID);
		pac.Send();
	}

	Packet Begin(byte _type)
	{
		// Calls the base run, not the override. The override calls Begin, so calling OnComponent
		// here would recurse without end.
		base.OnComponent();

		Packet pac = new Packet();
		pac.Refresh();
		pac.Type = (ushort)PacketType.CS_REQ_EMOTION;
		pac.Write(NetworkManager.Network_Key);
		pac.Write(_type);
		return pac;
	}

	void RecvEmotion(Packet _pac)
	{
		byte type = _pac.ReadAsUInt08();
		switch (type)
		{
			case EMOTION:
				{
					int emotionID = (int)_pac.ReadAsUInt32();
					uint playUser = _pac.ReadAsUInt32();
					uint targetUser = _pac.ReadAsUInt32();
					EventHub.Emotion(emotionID, playUser, targetUser);
				}
				break;
			// Proposals and responses come back with the sender's UID, not a target.
			case GROUP_PROPOSAL:
				{
					int emotionID = (int)_pac.ReadAsUInt32();
					uint sender = _pac.ReadAsUInt32();
					EventHub.GroupEmotionProposal(emotionID, sender);
				}
				break;
			case GROUP_RESPONSE:
				{
					int emotionID = (int)_pac.ReadAsUInt32();
					uint sender = _pac.ReadAsUInt32();
					bool isAccept = _pac.ReadAsBoolean();
					EventHub.GroupEmotionResponse(emotionID, sender, isAccept);
				}
				break;
			case GROUP_PLAY:
				{
					int emotionID = (int)_pac.ReadAsUInt32();
					int groupID = (int)_pac.ReadAsUInt32();
					int count = _pac.ReadAsUInt08();
					// Capacity is set from the count, so the list never grows while it fills.
					List<uint> members = new List<uint>(count);
					for (int i = 0; i < count; i++)
						members.Add(_pac.ReadAsUInt32());
					EventHub.GroupEmotionPlay(emotionID, groupID, members);
				}
				break;
			case DUALRIDE_INFO:
				{
					uint reqUID = _pac.ReadAsUInt32();
					// Dual-ride answers are dropped when no EmotionManager exists, after their
					// fields have been read.
					if (EmotionManager.Inst != null)
						EmotionManager.Inst.RecvDualRideInfo(reqUID);
				}
				break;
			case DUALRIDE_SUGGESTION:
				{
					uint masterUID = _pac.ReadAsUInt32();
					if (EmotionManager.Inst != null)
						EmotionManager.Inst.RecvDualRideSuggestion(masterUID);
				}
				break;
			case DUALRIDE_ANSWER:
				{
					uint slaveUID = _pac.ReadAsUInt32();
					bool isAnswer = _pac.ReadAsBoolean();
					if (EmotionManager.Inst != null)
						EmotionManager.Inst.RecvDualRideAnswer(slaveUID, isAnswer);
				}
				break;
			case DUALRIDE_RIDE:
			case DUALRIDE_UNLOAD:
			case DUALRIDE_UNLOAD2:
				{
					// Ride and both unload kinds share one layout, master then slave; both unload
					// kinds end in RecvDualRide_Unload.
					uint masterUID = _pac.ReadAsUInt32();
					uint slaveUID = _pac.ReadAsUInt32();
					if (EmotionManager.Inst == null)
						break;
					if (type == DUALRIDE_RIDE)
						EmotionManager.Inst.RecvDualRide_Ride(masterUID, slaveUID);
					else
						EmotionManager.Inst.RecvDualRide_Unload(masterUID, slaveUID);
				}
				break;
		}
		// Unknown sub-types read nothing more but still reach Next().
		Next();
	}
}
