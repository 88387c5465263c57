/*
 * Types a dialogue string into an NGUI label one character at a time, and scrolls the label up
 * once the text grows past MAX_LINE lines. When IsDynamic is set, Awake can build the panel, the
 * label and the label's collider. Start then sizes the label, background and collider from the
 * font size, MAX_CHAR and MAX_LINE, and maps SPEED_TYPE to a per-character delay. SetDialog stores
 * the text for the iPrintDialogue coroutine. A click through DialogCustomButton either completes
 * the text at once or, after printing ends, raises m_IsNext for the caller to poll.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class DialoguePrinter : MonoBehaviour
{
	public float			DIALOGUE_SPEED		= 0.5f;		// 대화 출력 속도 (초)
	public DialogueCharSpeed	SPEED_TYPE;
	public int				MAX_CHAR			= 30;		// 가로 문자 수
	public int				MAX_LINE			= 3;		// 최대 표시 라인 수(세로 문자 수)
	public FONTTYPE			FontType			= FONTTYPE.ARLRDBD;	// 폰트 종류
	public int              FONT_SIZE			= 22;		// 글씨 크기
	public int              SPACING_Y			= 5;		// 세로 간격

	public UIPanel			MyPanel;
	public UILabel			MyLabel;
	public UISprite			MyBackground;
	public BoxCollider		MyCollider;
	public bool				OnClickEvent;
	public bool				IsOnce;

	public bool				IsTest;

	//다이얼로그가 끝났다. 다음 이벤트 시작하라.
	public bool				m_IsNext;

	/// <S>동적 할당</S>
	/// <summary> UILabel, UIPanel을 동적으로 생성합니다. </summary>
	public bool				IsDynamic;
	public Font				MyFont;
	public Color			TEXT_COLOR;


	private string			m_dialogue;
	private StringBuilder	sb;
	private bool			m_nowPrinting;
	private int				m_fontSize;
	private int				m_spacingY;
	private int				m_currentLine;

	private void Awake()
	{
		if (IsDynamic)
		{
			if (MyPanel == null)
			{
				// Scans every UIPanel under the parent, the parent included, so the new panel
				// draws above all of them; if none are found, its depth is 1.
				UIPanel[] panel = transform.parent.GetComponentsInChildren<UIPanel>();
				int length = panel.Length;
				int maxDepth = 0;
				for (int i = 0; i < length; ++i)
				{
					maxDepth = Mathf.Max(maxDepth, panel[i].depth);
				}

				MyPanel = gameObject.AddComponent<UIPanel>();
				MyPanel.depth = maxDepth + 1;
			}

			if (MyLabel == null)
			{
				GameObject labelObject = new GameObject("DialogueLabel");
				labelObject.layer = gameObject.layer;
				labelObject.transform.parent = transform;
				labelObject.transform.localScale = Vector3.one;

				MyLabel = labelObject.AddComponent<UILabel>();
				// A font assigned in the inspector is kept; only when none is set is one loaded
				// from Resources by FontType.
				if (MyFont == null)
				{
					MyFont = Resources.Load (GetPath (FontType)) as Font;
				}
				MyLabel.trueTypeFont = MyFont;
				MyLabel.fontSize = FONT_SIZE;
				MyLabel.spacingY = SPACING_Y;
				MyLabel.color = TEXT_COLOR;
				if (MyBackground != null)
				{
					MyLabel.depth = MyBackground.depth + 1;
				}
				else
				{
					MyLabel.depth = 2;
				}

				// The collider is put on the label object so that the DialogCustomButton, added to
				// that same object in Start, receives the clicks.
				MyCollider = labelObject.AddComponent<BoxCollider>();
			}
		}
	}

	// font enum을 이용해 path 찾기
	private string GetPath(FONTTYPE _font)
	{
		switch (_font)
		{
		case FONTTYPE.ARLRDBD:
			return "Font/ARLRDBD";
		case FONTTYPE.NanumGothic:
			return "Font/Nanum";
		case FONTTYPE.NanumGothic_ExtraBold:
			return "Font/NanumGothicEXTRABOLD";
		default:
			return "Font/ARLRDBD"; // 예외처리, 발음 애매한 것들을 표시하기 위해 ARLRD 폰트 사용
		}
	}


	void Start()
	{
		// Without both a panel and a label, nothing is sized and no click handler or test print is
		// set up.
		if (MyPanel == null || MyLabel == null)
		{
			return;
		}

		m_fontSize = MyLabel.fontSize;
		m_spacingY = MyLabel.spacingY;

		// Example: FONT_SIZE 22, MAX_CHAR 30, MAX_LINE 3 and SPACING_Y 5 give a 660 by 81 box, so
		// the top-left pivot goes to (-330, 40.5) to centre the box on this object.
		int rectWidth = m_fontSize * MAX_CHAR;
		int rectHeight = m_fontSize * MAX_LINE + m_spacingY * MAX_LINE;

		MyLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
		MyLabel.alignment = NGUIText.Alignment.Left;
		MyLabel.pivot = UIWidget.Pivot.TopLeft;
		MyLabel.width = rectWidth;
		MyLabel.transform.localPosition = new Vector3(-rectWidth/2f, rectHeight/2f, 0f);

		// A 1280 by 720 collider is offset by both the printer and label positions, so its centre
		// lands on the parent's origin and a click anywhere on that area counts.
		MyCollider.size = new Vector3(1280, 720);
		MyCollider.center = new Vector3(-transform.localPosition.x - MyLabel.transform.localPosition.x, -transform.localPosition.y - MyLabel.transform.localPosition.y, 0);

		// Label Background Size
		if (MyBackground != null)
		{
			MyBackground.width = rectWidth + 50;
			MyBackground.height = rectHeight + 50;
		}

		// 패널에 클리핑 기능 적용하기
		MyPanel.clipping = UIDrawCall.Clipping.SoftClip;
		MyPanel.baseClipRegion = new Vector4(0, m_fontSize/4, rectWidth, rectHeight);// x와 y는 중심좌표, z와 w는 Region 영역의 가로 세로 (곱하기 2만큼 범위가 생김))
		MyPanel.clipSoftness = new Vector2(0f, 0f);


		// Any value outside these five leaves DIALOGUE_SPEED at its inspector value; the table
		// matches SetMsgSpeed.
		switch (SPEED_TYPE)
		{
		case DialogueCharSpeed.VERY_SLOW:
			DIALOGUE_SPEED = 0.5f;
			break;
		case DialogueCharSpeed.SLOW:
			DIALOGUE_SPEED = 0.25f;
			break;
		case DialogueCharSpeed.NORMAL:
			DIALOGUE_SPEED = 0.1f;
			break;
		case DialogueCharSpeed.FAST:
			DIALOGUE_SPEED = 0.05f;
			break;
		case DialogueCharSpeed.VERY_FAST:
			DIALOGUE_SPEED = 0.02f;
			break;
		}

		if (OnClickEvent)
		{
			DialogCustomButton dcb = MyLabel.gameObject.AddComponent<DialogCustomButton>();
			dcb.SetEvent(new EventDelegate(ClickEvent), IsOnce);
		}


		if(IsTest)
		{
			SetDialog("This is test message! If you see this message, it is success.");
			StartCoroutine(iPrintDialogue());
		}

		MyPanel.clipping = UIDrawCall.Clipping.None;
	}


	/// <summary>
	/// Changes the delay for the next wait in iPrintDialogue, so a print already running picks up
	/// the new speed at its next character.
	/// </summary>
	public void SetMsgSpeed(DialogueCharSpeed type)
	{
		SPEED_TYPE = type;

		switch (SPEED_TYPE)
		{
		case DialogueCharSpeed.VERY_SLOW:
			DIALOGUE_SPEED = 0.5f;
			break;
		case DialogueCharSpeed.SLOW:
			DIALOGUE_SPEED = 0.25f;
			break;
		case DialogueCharSpeed.NORMAL:
			DIALOGUE_SPEED = 0.1f;
			break;
		case DialogueCharSpeed.FAST:
			DIALOGUE_SPEED = 0.05f;
			break;
		case DialogueCharSpeed.VERY_FAST:
			DIALOGUE_SPEED = 0.02f;
			break;
		}
	}

	/// <summary> 현재 설정된 메세지의 속도를 가져옵니다. </summary>
	public DialogueCharSpeed GetMsgSpeed()
	{
		return SPEED_TYPE;
	}

	public void SetDialog(string _dialogue)
	{
		m_dialogue = _dialogue;
		// Clears any previous text; the new string appears only as iPrintDialogue types it.
		MyLabel.text = string.Empty;

		// when call SetDialogue then turn on label and background image active.
		NGUITools.SetActive(MyLabel.gameObject, true);
		if (MyBackground != null)
		{
			NGUITools.SetActive(MyBackground.gameObject, true);
		}
	}

	public void DiableLabel()
	{
		NGUITools.SetActive(MyLabel.gameObject, false);
		if (MyBackground != null)
		{
			NGUITools.SetActive(MyBackground.gameObject, false);
		}
	}

	public void SetBoxColliderPos(Vector3 _size, Vector3 _pos)
	{
		MyCollider.size		= _size;
		MyCollider.center	= _pos;
	}


	private void ClickEvent()
	{
		// While printing, a click shows the full text and clears m_nowPrinting, which makes
		// iPrintDialogue stop after its current wait without writing to the label again.
		if(m_nowPrinting)
		{
			MyLabel.text = m_dialogue;

			m_nowPrinting = false;

			// 글자가 다 출력되고 난 뒤 에측된 Height를 가져와서 쓰면 사이즈가 안맞음
			// 몇 줄짜리 글씨인지 확인한 뒤 한 줄이 넘어갈 시 글씨 위치 조정
			int lineCount = (int)(MyLabel.printedSize.y / m_fontSize);
			if (lineCount > MAX_LINE)
			{
				int hideLine = lineCount - MAX_LINE;

				int rectWidth = m_fontSize * MAX_CHAR;
				int rectHeight = m_fontSize * MAX_LINE + m_spacingY * MAX_LINE;
				DEBUG.Log(hideLine.ToString());
				float hideLinePos = (float)rectHeight / 2f + (float)hideLine * ((float)m_fontSize + (float)m_spacingY);
				
				MyLabel.transform.localPosition = new Vector3(-rectWidth/2f, hideLinePos, 0f);
				
				// 콜라이더가 출력된 글씨만큼 방향 설정하기
				MyCollider.center = new Vector3(rectWidth / 2f, -rectHeight, 0f);
			}
		}
		else
		{
			// A click after printing has finished marks this dialogue as done; only a new
			// iPrintDialogue run sets m_IsNext back to false.
			m_IsNext = true;
		}
	}



	/// <summary> 메시지를 출력합니다. </summary>
	private IEnumerator iPrintDialogue()
	{
		sb = new StringBuilder();
		m_nowPrinting = true;
		m_IsNext = false;
		m_currentLine = 0;
		// One line's height including spacing, used both to count printed lines and as the scroll
		// step.
		int height = m_fontSize + m_spacingY;

		for (int i = 0, count = m_dialogue.Length; i < count; ++i)
		{
			char ch = m_dialogue[i];
			sb.Append(ch);
			MyLabel.text = sb.ToString();

			// Each time the text wraps onto a line past MAX_LINE, the label moves up one line and
			// the collider centre moves down by the same amount, so the clickable area stays where
			// it was.
			int lineCount = (int)(MyLabel.printedSize.y / height);
			if (lineCount > m_currentLine)
			{
				if (lineCount > MAX_LINE)
				{
					// 라벨 위치 위로 이동
					Vector3 pos = MyLabel.transform.localPosition;
					pos.y += height;
					MyLabel.transform.localPosition = pos;

					// 콜라이더 포지션 이동
					pos = MyCollider.center;
					pos.y -= height;
					MyCollider.center = pos;
				}
				m_currentLine = lineCount;
			}

			// 공백 또는 줄 바꿈 문제
			if (ch != ' ' && ch != '\n')
			{
				yield return new WaitForSeconds(DIALOGUE_SPEED);
			}

			if(!m_nowPrinting)
			{
				break;
			}
		}

		m_nowPrinting = false;
	}
}
