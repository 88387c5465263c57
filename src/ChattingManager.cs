/*
 * A singleton that sends typed chat to the right network channel and keeps per-channel history.
 * Awake sets the instance and creates four network components and four history lists; OnDestroy
 * disposes the components. Both InputChatting overloads first check the in-game chat permission
 * and a repeat filter. They then route by type: General and Fam go to their chat components,
 * Couple to the couple manager and Whisper to the whisper component. The one-argument overload
 * reads the type and target from the registered FullChatWindow, so SetFullChatWindow must be
 * called first. Received shouts are forwarded to EventHub.ShoutChat.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChattingManager : MonoBehaviour
{
	#region Net
	NetComponent_Chatting m_NetChat;
	NetComponent_Chatting_Fam m_NetChat_Fam;
	NetComponent_BroadcastShout m_NetShout;
	NetComponent_Whisper m_NetWhisper;
	#endregion
	
	/// <summary>
	/// Set in Awake to the most recent instance and never cleared.
	/// </summary>
	private static ChattingManager m_Inst;
	public static ChattingManager Inst { 
		get { return m_Inst; }
	}

	#region List
	List< string > m_General;
	List< string > m_Fam;
	List< string > m_Couple;
	List< string > m_Whisper;
	#endregion
	
	/// <summary>
	/// SendMsg holds the last message with spaces removed; Count holds how many repeats have
	/// followed it.
	/// </summary>
	string SendMsg = string.Empty;
	int Count = 0;

	FullChatWindow m_fullChatWindow;
	
	void Awake()
	{
		m_Inst = this;

		m_NetChat = new NetComponent_Chatting();
		m_NetChat_Fam = new NetComponent_Chatting_Fam();
		m_NetShout = new NetComponent_BroadcastShout();
		m_NetWhisper = new NetComponent_Whisper();
		
		m_NetShout.OnAddShoutInfo = null;
		m_NetShout.OnChat = new NetComponent_BroadcastShout._OnChat(Chat);
		
		m_General	= new List<string>();
		m_Fam		= new List<string>();
		m_Couple	= new List<string>();
		m_Whisper   = new List<string>();
	}

	void OnDestroy()
	{
		m_NetChat.Dispose();
		m_NetChat = null;
		m_NetChat_Fam.Dispose();
		m_NetChat_Fam = null;
		m_NetShout.Dispose();
		m_NetShout = null;
		m_NetWhisper.Dispose();
		m_NetWhisper = null;
	}

	public void ResetHistory()
	{
		m_General.Clear();
		m_Fam.Clear();
		m_Couple.Clear();
		m_Whisper.Clear();
	}
	
	/// <summary>
	/// Returns the live list rather than a copy. Any type without a case returns null.
	/// </summary>
	public List<string> GetHistory( ChatType _type )
	{
		switch (_type)
		{
		case ChatType.General: return m_General;
		case ChatType.Fam: return m_Fam;
		case ChatType.Couple: return m_Couple;
		case ChatType.Whisper: return m_Whisper;
		}
		return null;
	}

	
	public void SaveStr( string _chat, ChatType _type )
	{
		switch (_type)
		{
		case ChatType.General:
			{
				// Each list is capped at 100: when it is full, the oldest entry is removed before
				// the new one is added.
				if ( m_General.Count >= 100 )
					m_General.Remove( m_General[0] );
				
				m_General.Add( _chat );
			}
			break;
			
		case ChatType.Fam:
			{
				if ( m_Fam.Count >= 100 )
					m_Fam.Remove( m_Fam[0] );
				
				m_Fam.Add( _chat );
			}
			break;
			
		case ChatType.Couple:
			{
				if ( m_Couple.Count >= 100 )
					m_Couple.Remove( m_Couple[0] );
				
				m_Couple.Add( _chat );
			}
			break;
			
		case ChatType.Whisper:
			{
				if ( m_Whisper.Count >= 100 )
					m_Whisper.Remove( m_Whisper[0] );
				
				m_Whisper.Add( _chat );
			}
			break;
		}
	}

	public	void	SetFullChatWindow( FullChatWindow fullChat)
	{
		m_fullChatWindow = fullChat;
	}
	
	public void InputChatting( string _str )
	{
		if ( !PlayerInfo.Inst.IsIngameChatting )
		{
			UIManager.Inst.Popup_Message(TextEnum.BlockIngameChatting);
			return;
		}
		
		// Messages are compared with spaces removed, so "hi there" matches "hithere". The first
		// send sets Count to 0, the second to 1 and the third to 2; the fourth is blocked. Count
		// stays at 2, so identical sends stay blocked until a different message arrives. Count is
		// updated before the channel checks, so a send rejected later still counts.
		if ( SendMsg == _str.Replace( " ", string.Empty ) )
		{
			if ( Count == 2 )
			{
				UIManager.Inst.Popup_Message( TextEnum.Chat_Error_SameStr );
				return;
			}
			
			Count ++;
		}
		else
		{
			SendMsg = _str.Replace( " ", string.Empty );
			Count = 0;
		}
		
		ChatType _type = m_fullChatWindow.GetCurrentChatType();
		switch (_type)
		{
		case ChatType.General:
		{
			m_NetChat.InputChat( _str );
		}
		break;

		case ChatType.Fam:
		{
			if ( !PlayerInfo.Inst.IsFam )
			{
				UIManager.Inst.Popup_Message( TextEnum.Chat_Error_FamMessage1 );
				return;
			}
			m_NetChat_Fam.InputChat( _str );
		}
		break;
				
		case ChatType.Couple:
		{
			// A couple UID of 0 is refused before sending. Otherwise the message goes out through
			// two calls, WriteLoveTalk with the UID and then SendCoupleChat.
			if ( CoupleManager.Inst.GetOwnCoupleUID() == 0 )
			{
				UIManager.Inst.Popup_Message(TextEnum.Chat_Error_CoupleMessage1);
				return;
			}
			
			CoupleManager.Inst.Net.WriteLoveTalk( CoupleManager.Inst.GetOwnCoupleUID(), _str );
			CoupleManager.Inst.Net.SendCoupleChat( _str );
		}
		break;

		case ChatType.Whisper:
		{
			m_NetWhisper.SendWhisper( _str , m_fullChatWindow.GetTargetUserName() );
		}
		break;
		}
	}

	/// <summary>
	/// Same checks and routing as the one-argument overload, but the type and whisper target are
	/// passed in; the target defaults to an empty string.
	/// </summary>
	public void InputChatting( string _str, ChatType _type, string _target = "")
	{
		if ( !PlayerInfo.Inst.IsIngameChatting )
		{
			UIManager.Inst.Popup_Message(TextEnum.BlockIngameChatting);
			return;
		}
		
		if ( SendMsg == _str.Replace( " ", string.Empty ) )
		{
			if ( Count == 2 )
			{
				UIManager.Inst.Popup_Message( TextEnum.Chat_Error_SameStr );
				return;
			}
			
			Count ++;
		}
		else
		{
			SendMsg = _str.Replace( " ", string.Empty );
			Count = 0;
		}
		
		switch (_type)
		{
		case ChatType.General:
		{
			m_NetChat.InputChat( _str );
		}
		break;
		
		case ChatType.Fam:
		{
			if ( !PlayerInfo.Inst.IsFam )
			{
				UIManager.Inst.Popup_Message( TextEnum.Chat_Error_FamMessage1 );
				return;
			}
			m_NetChat_Fam.InputChat( _str );
		}
		break;
		
		case ChatType.Couple:
		{
			if ( CoupleManager.Inst.GetOwnCoupleUID() == 0 )
			{
				UIManager.Inst.Popup_Message(TextEnum.Chat_Error_CoupleMessage1);
				return;
			}
				
			CoupleManager.Inst.Net.WriteLoveTalk( CoupleManager.Inst.GetOwnCoupleUID(), _str );
			CoupleManager.Inst.Net.SendCoupleChat( _str );
		}
		break;
		
		case ChatType.Whisper:
		{
			m_NetWhisper.SendWhisper( _str , _target );
		}
		break;
		}
	}

	/// <summary>
	/// Shout handler for m_NetShout; it only relays the message to EventHub.
	/// </summary>
	void Chat( string _name, string _chat, eHeadlineType _headline, eTextColorType _color )
	{
		EventHub.ShoutChat( _name, _chat, _headline, _color );
	}
}
