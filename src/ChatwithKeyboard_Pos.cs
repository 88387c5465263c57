/*
 * Moves a chat panel and resizes its four chat labels and their box colliders so they stay above
 * the on-screen keyboard. The height used is a stored keyboard height plus a user offset. Update
 * refreshes the stored height from the live keyboard, while Up, Down, SetCustomPos and
 * ResetKeyboard change the offset and save it to PlayerPrefs. Update and InitKeyboard apply the
 * total through ChangePos and show the drag button a frame later. OnHide, raised by the
 * keyboard-close event, hides the button, puts the panel back at height zero and notifies the full
 * chat window. Awake must run first, since it caches the children and loads both saved heights.
 */
using UnityEngine;
using System.Collections;

public class ChatwithKeyboard_Pos : MonoBehaviour
{
    /// <summary>
    /// User offset in screen pixels, added to the keyboard height only while the keyboard is open
    /// and saved under "CustomKeyboard_Height".
    /// </summary>
    int m_CustomHeight;

    /// <summary>
    /// Pixel step used by Up and Down.
    /// </summary>
    const int ChangeHeight = 5;

    public bool KeyboardOpen
    {
        get
        {
            if (AndroidKeyboard.TouchScreenKeyboard.instance == null)
            {
                return false;
            }

            return true;
        }
    }

    FullChatWindow m_Fullchat;

    Transform m_TR;

    UILabel m_GeneralLabel;
    UILabel m_FamLabel;
    UILabel m_CoupleLabel;
    UILabel m_WhisperLabel;

    BoxCollider m_GeneralBoxCollider;
    BoxCollider m_FamBoxCollider;
    BoxCollider m_CoupleBoxCollider;
    BoxCollider m_WhisperBoxCollider;

    GameObject m_DragButton;
    /// <summary>
    /// Height last applied by ChangePos. Zero means the panel is in its keyboard-closed place, and
    /// Up, Down and SetCustomPos then do nothing.
    /// </summary>
    float m_NowHeight;
    /// <summary>
    /// Keyboard height in screen pixels, saved under "Keyboard_Height".
    /// </summary>
    float m_InitHeight;
    void Awake()
    {
        m_TR = transform;
        // Each of the four chat children supplies one label and one collider, and ChangePos
        // resizes them together.
        m_GeneralLabel = m_TR.FindChild("GeneralChat").GetComponentInChildren<UILabel>();
        m_FamLabel = m_TR.FindChild("FamChat").GetComponentInChildren<UILabel>();
        m_CoupleLabel = m_TR.FindChild("CoupleChat").GetComponentInChildren<UILabel>();
        m_WhisperLabel = m_TR.FindChild("WhisperChat").GetComponentInChildren<UILabel>();

        m_GeneralBoxCollider = m_TR.FindChild("GeneralChat").GetComponentInChildren<BoxCollider>();
        m_FamBoxCollider = m_TR.FindChild("FamChat").GetComponentInChildren<BoxCollider>();
        m_CoupleBoxCollider = m_TR.FindChild("CoupleChat").GetComponentInChildren<BoxCollider>();
        m_WhisperBoxCollider = m_TR.FindChild("WhisperChat").GetComponentInChildren<BoxCollider>();

        m_DragButton = m_TR.FindChild("DragButton").gameObject;
        NGUITools .SetActive(m_DragButton, false);
        m_Fullchat = FindObjectOfType<FullChatWindow>();

        // OnDestroy removes this handler so the hub does not call into a destroyed object.
        EventHub.Inst.OnKeyboardClose += OnHide;

        if(PlayerPrefs.HasKey("CustomKeyboard_Height"))
        {
            m_CustomHeight = PlayerPrefs.GetInt("CustomKeyboard_Height");
        }
        else
        {
            m_CustomHeight = 0;
        }
        if (PlayerPrefs.HasKey("Keyboard_Height"))
        {
            m_InitHeight = PlayerPrefs.GetFloat("Keyboard_Height");
        }
        else
        {
            // This default scales 480 pixels at a 720-pixel screen height to the real screen, so a
            // 1080-pixel screen gives 720.
            m_InitHeight = 480f*Screen.height/720f;
            PlayerPrefs.SetFloat("Keyboard_Height", m_InitHeight);
        }
    }

    void OnDestroy()
    {
        EventHub.Inst.OnKeyboardClose -= OnHide;
    }

    void Update()
    {
        if (AndroidKeyboard.TouchScreenKeyboard.instance == null)
        {
            return;
        }

        // Only a positive reported height replaces the stored one, so a zero reading keeps the
        // saved value.
        if (AndroidKeyboard.TouchScreenKeyboard.instance.Height > 0 && m_InitHeight != AndroidKeyboard.TouchScreenKeyboard.instance.Height)
        {
            m_InitHeight = AndroidKeyboard.TouchScreenKeyboard.instance.Height;
            PlayerPrefs.SetFloat("Keyboard_Height", m_InitHeight);
        }

        // This compares against the applied height every frame, so a new keyboard height or a
        // changed offset is picked up on the next frame.
        if (m_InitHeight + m_CustomHeight != m_NowHeight)
        {
            DEBUG.Log("키보드 높이" + AndroidKeyboard.TouchScreenKeyboard.instance.Height);
            if (!m_DragButton.activeSelf)
            {
                StartCoroutine(DragButton());
            }
            ChangePos((int)m_InitHeight);
        }
    }

    /// <summary>
    /// 커스텀 위치를 설정한다.
    /// </summary>
    /// <remarks>
    /// 워낙 변수가 많다보니 유니티상에서 키보드를 띄워봤을시 적절한 위치가 나오지않음..
    /// </remarks>
    /// <param name="_posY">Position y.</param>
    public void SetCustomPos(int _posY)
    {
        // Ignored while the panel is in its closed place or when the step is zero.
        if (m_NowHeight == 0f || _posY == 0)
        {
            return;
        }

        m_CustomHeight += _posY;
        PlayerPrefs.SetInt("CustomKeyboard_Height", m_CustomHeight);
    }



	/// <summary>
	/// 키보드를 업
	/// </summary>
	public void Up()
    {
        if(m_NowHeight == 0f)
        {
            DEBUG.Log("업인데.. 생략됨");
            return;
        }
        m_CustomHeight += ChangeHeight;
        PlayerPrefs.SetInt("CustomKeyboard_Height", m_CustomHeight);
    }

    /// <summary>
    /// 키보드를 다운
    /// </summary>
    public void Down()
    {
        if (m_NowHeight == 0f)
        {
            DEBUG.Log("다운인데.. 생략됨");
            return;
        }
        m_CustomHeight -= ChangeHeight;
        PlayerPrefs.SetInt("CustomKeyboard_Height", m_CustomHeight);
    }
    /// <summary>
    /// 키보드 원래대로 복구
    /// </summary>
    public void ResetKeyboard()
    {
        m_CustomHeight = 0;
        PlayerPrefs.SetInt("CustomKeyboard_Height", m_CustomHeight);
    }

    /// <summary>
    /// 키보드 초기화(최초한번)
    /// </summary>
    public void InitKeyboard()
    {
        // A zero height is reloaded from PlayerPrefs or replaced by the screen-scaled default, as
        // in Awake.
        if (m_InitHeight == 0f)
        {
            if (PlayerPrefs.HasKey("Keyboard_Height"))
            {
                m_InitHeight = PlayerPrefs.GetFloat("Keyboard_Height");
            }
            else
            {
                m_InitHeight = 480f * Screen.height / 720f;
                PlayerPrefs.SetFloat("Keyboard_Height", m_InitHeight);
            }
        }
        if(!m_DragButton.activeSelf)
        {
            StartCoroutine(DragButton());
        }
        ChangePos((int)m_InitHeight);
    }

    IEnumerator DragButton()
    {
        // The drag button appears only at the end of the frame, after the panel has been moved.
        yield return Yielders.EndOfFrame;
        NGUITools.SetActive(m_DragButton, true);
    }

	/// <summary>
	/// 키보드 닫힐때
	/// </summary>
	public void OnHide()
    {
        NGUITools.SetActive(m_DragButton, false);
        // Height zero gives the lowest panel position (-360) and the tallest labels (565).
        ChangePos(0);
        m_Fullchat.OnHideKeyboard(true);
    }

    /// <summary>
    /// 키보드 위치 변경
    /// </summary>
    /// <param name="_height">Height.</param>
    void ChangePos(int _height)
    {
        if(KeyboardOpen == false)
        {
            m_NowHeight = _height;
        }
        else
        {
            m_NowHeight = _height + m_CustomHeight;
        }
        // Converts screen pixels to the 720-unit UI height. On a 1080-pixel screen, 720 pixels
        // become 480.
        float _changeheight = 720 * m_NowHeight / Screen.height;

        // Offsets from the vertical centre, so 480 gives 120 and 0 gives -360.
        float _postion = _changeheight - 360;
        //위치가 120보다 높으면 음수가 되면서 숨겨지는 현상생김
        if(_postion>120f)
        {
            _postion = 120f;
        }
        //키보드 라벨이 짤림에 따라 값을 변경
        int _chatlabelheight = (int)(720 - _changeheight-155);
        // The labels fill the space left above the keyboard less 155 units, but never go below 85.
        // A converted height of 480 gives exactly 85.
        if (_chatlabelheight < 85)
        {
            _chatlabelheight = 85;
        }
        m_GeneralLabel.height = _chatlabelheight;
        m_FamLabel.height = _chatlabelheight;
        m_CoupleLabel.height = _chatlabelheight;
        m_WhisperLabel.height = _chatlabelheight;
        m_GeneralBoxCollider.size = new Vector2(m_GeneralBoxCollider.size.x, _chatlabelheight);
        m_FamBoxCollider.size = new Vector2(m_FamBoxCollider.size.x, _chatlabelheight);
        m_CoupleBoxCollider.size = new Vector2(m_CoupleBoxCollider.size.x, _chatlabelheight);
        m_WhisperBoxCollider.size = new Vector2(m_WhisperBoxCollider.size.x, _chatlabelheight);
        // Centring at half the height makes each collider span from 0 to the label height on its
        // local y axis.
        m_GeneralBoxCollider.center = new Vector2(m_GeneralBoxCollider.center.x, _chatlabelheight / 2f);
        m_FamBoxCollider.center = new Vector2(m_FamBoxCollider.center.x, _chatlabelheight / 2f);
        m_CoupleBoxCollider.center = new Vector2(m_CoupleBoxCollider.center.x, _chatlabelheight / 2f);
        m_WhisperBoxCollider.center = new Vector2(m_WhisperBoxCollider.center.x, _chatlabelheight / 2f);
        // Only y changes, and x and z are kept.
        m_TR.localPosition = new Vector3(m_TR.localPosition.x, _postion, m_TR.localPosition.z);
    }
}
