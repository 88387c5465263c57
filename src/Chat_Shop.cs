/*
 * Shows one line at a time in a label: the latest chat, whisper, shout, login, system or
 * item-notice message, each replacing the previous text. EventHub handlers are added in Awake and
 * removed in OnDestroy, and a private broadcast-shout component feeds shouts to the four-argument
 * Chat. Chat and Whisper start blinking the "Base" texture when the previous scene was the waiting
 * room and the full-screen chat is not open; StopChatAni ends the blinking. Lines from the local
 * player are bold, and names are wrapped in [url=] tags that carry the raw name.
 */
using UnityEngine;
using System.Collections;

public class Chat_Shop : MonoBehaviour
{
	UILabel m_Label;
	protected NetComponent_BroadcastShout m_NetShout;
	UITexture m_Sprite;

	/// <summary>
	/// Prevents a second blink coroutine from starting; only StopChatAni resets it.
	/// </summary>
	bool m_isStartAni = false;
	Coroutine m_coroutine;

	void Awake()
	{
		m_Label = GetComponentInChildren<UILabel>();
		m_Sprite = transform.Find("Base").GetComponent<UITexture>();

		EventHub.Inst.OnChat += Chat;
		EventHub.Inst.OnWhisper += Whisper;

		m_NetShout = new NetComponent_BroadcastShout();
		m_NetShout.OnAddShoutInfo = null;
		m_NetShout.OnChat = new NetComponent_BroadcastShout._OnChat(Chat);

		EventHub.Inst.OnLoginFriend += LoginFriend;
		EventHub.Inst.OnLoginFam += LoginFam;

		EventHub.Inst.OnSystemMessage += SystemMessage;
		EventHub.Inst.OnItemNotice += ItemNotice;
	}
	
	void OnDestroy()
	{
		EventHub.Inst.OnLoginFriend -= LoginFriend;
		EventHub.Inst.OnLoginFam -= LoginFam;

		EventHub.Inst.OnSystemMessage -= SystemMessage;
		EventHub.Inst.OnItemNotice -= ItemNotice;
		
		EventHub.Inst.OnChat -= Chat;
		EventHub.Inst.OnWhisper -= Whisper;
	}

	
	/// <summary>
	/// Stops the blink and hides the texture, so the next Chat or Whisper can start it again.
	/// </summary>
	public void StopChatAni()
	{
		if (m_coroutine != null)
			StopCoroutine (m_coroutine);

		m_isStartAni = false;
		m_Sprite.alpha = 0f;
	}
	
	protected virtual void Chat( string _name, string _chat, ChatType _type )
	{
		string color = ResourcesFileDefine.Chatting.GetTextColor( _type );
		// Escaping keeps markup typed by players from being applied. Names are escaped separately
		// for display, while the url value keeps the raw name as the link target.
		_chat = NGUIText.EscapeSymbols( _chat );
		
		switch( _type )
		{
		case ChatType.General:
			{
				if (_name == PlayerInfo.Inst.NickName)
				{
					// Anonymous mode replaces the name and leaves out the url tag, so the name
					// cannot be clicked.
					if (PlayerInfo.Inst.IsAnonymousMode)
					{
						_name = CustomFunction.GetAnonymousNickName(_name);
						m_Label.text = string.Format("[b][{0}][{1}］[-]: {2}[/b]", color, NGUIText.EscapeSymbols(_name), _chat );
					}
					else
					{
						m_Label.text = string.Format("[b][{0}][url={1}][{2}］[/url][-]: {3}[/b]", color, _name, NGUIText.EscapeSymbols(_name), _chat );
					}
				}
				else
				{
					if (PlayerInfo.Inst.IsAnonymousMode)
					{
						_name = CustomFunction.GetAnonymousNickName(_name);
						m_Label.text = string.Format("[{0}][{1}］[-]: {2}", color, NGUIText.EscapeSymbols(_name), _chat );
					}
					else
					{
						m_Label.text = string.Format("[{0}][url={1}][{2}］[/url][-]: {3}", color, _name, NGUIText.EscapeSymbols(_name), _chat );
					}
				}
			}
			break;
			
		// Other chat types never use the anonymous path, and they close the color after the
		// message rather than after the name.
		default:
			{
				if (_name == PlayerInfo.Inst.NickName)
				{
					m_Label.text = string.Format("[b][{0}][url={1}][{2}］[/url]: {3}[-][/b]", color, _name, NGUIText.EscapeSymbols(_name), _chat );
				}
				else
				{
					m_Label.text = string.Format("[{0}][url={1}][{2}］[/url]: {3}[-]", color, _name, NGUIText.EscapeSymbols(_name), _chat );
				}
			}
			break;
		}

		if ( SceneManager.PreScene == SCENE.WAITINGROOM
		    && m_isStartAni == false
		    && UIManager.Inst.m_State != MenuState.FULLSCREEN_CHAT )
		{
			m_coroutine = StartCoroutine (SpriteAni ());
			m_isStartAni = true;
		}
	}

	protected virtual void Whisper( string _receiver, string _sender, string _chat, ChatType _type )
	{
		if (_sender == PlayerInfo.Inst.NickName)
		{
			string str = string.Format( TextManager.Inst.GetText(TextEnum.WhisperTo), NGUIText.EscapeSymbols(_chat) );
			// Whispers use the fixed color "95ff00". The link points to the other party: the
			// receiver when the local player sent the whisper, otherwise the sender.
			m_Label.text = string.Format( "[b][{0}][url={1}][{2}］[/url]{3}[/b]", "95ff00", _receiver, NGUIText.EscapeSymbols(_receiver), str );
		}
		else
		{
			string str = string.Format( TextManager.Inst.GetText(TextEnum.WhisperFrom), NGUIText.EscapeSymbols(_chat) );
			m_Label.text = string.Format( "[{0}][url={1}][{2}］[/url]{3}", "95ff00", _sender, NGUIText.EscapeSymbols(_sender), str );
		}

		if ( SceneManager.PreScene == SCENE.WAITINGROOM
		    && m_isStartAni == false
		    && UIManager.Inst.m_State != MenuState.FULLSCREEN_CHAT )
		{
			m_coroutine = StartCoroutine (SpriteAni ());
			m_isStartAni = true;
		}
	}
	
	/// <summary>
	/// The shout form puts the headline in angle brackets before the name. It never starts the
	/// blink.
	/// </summary>
	protected virtual void Chat( string _name, string _chat, eHeadlineType _headline, eTextColorType _color )
	{
		string color = ResourcesFileDefine.Chatting.GetTextColor( _color );
		string headline = ResourcesFileDefine.Chatting.GetHeadlineString(_headline);
		_chat = NGUIText.EscapeSymbols( _chat );

		if (_name == PlayerInfo.Inst.NickName)
		{
			m_Label.text = string.Format( "[b][{0}]<{1}>[url={2}][{3}］[/url]: {4}[-][/b]", color, headline, _name, NGUIText.EscapeSymbols(_name), _chat );
		}
		else
		{
			m_Label.text = string.Format( "[{0}]<{1}>[url={2}][{3}］[/url]: {4}[-]", color, headline, _name, NGUIText.EscapeSymbols(_name), _chat );
		}
	}

	protected virtual void LoginFriend( string _name, bool _isLogin )
	{
		if (_isLogin)
		{
			// {0} in the localized template receives the unescaped name.
			m_Label.text = string.Format( TextManager.Inst.GetText(TextEnum.Chat_Login), _name );
		}
		else
		{
			m_Label.text = string.Format( TextManager.Inst.GetText(TextEnum.Chat_Logout), _name );
		}
	}

	void LoginFam( string _name, bool _isLogin )
	{
		if (_isLogin)
		{
			m_Label.text = string.Format( TextManager.Inst.GetText(TextEnum.Chat_FamLogin), _name );
		}
		else
		{
			m_Label.text = string.Format( TextManager.Inst.GetText(TextEnum.Chat_FamLogout), _name );
		}
	}

	/// <summary>
	/// Alternates the alpha between 1 and 0 every 0.3 s, starting visible, until StopChatAni runs
	/// or the object is destroyed.
	/// </summary>
	IEnumerator SpriteAni()
	{
		bool m_On = false;
		while (true) {
			if (m_On) {
				m_Sprite.alpha = 0f;
			}
			else {
				m_Sprite.alpha = 1f;
			}
			m_On = !m_On;
			yield return new WaitForSeconds( 0.3f );
		}
	}
	
	void SystemMessage( string _chat)
	{
		m_Label.text = string.Format("[ffff00]{0}[-]", _chat);
	}

	void ItemNotice( string _chat )
	{
		// Item notices are shown without escaping, so any markup in them is applied.
		m_Label.text = _chat;
	}
}
