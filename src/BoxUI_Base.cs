/*
 * Shared base for box-opening screens. Popup shows the panel and lets a subclass load contents in
 * SetBox. Open and Close fade the background music and track the open state. Skip either jumps a
 * running animation to its end or finishes the result at once. The base can also show the contents
 * list in the item-select popup, blocking touch until that popup has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoxUI_Base : MonoBehaviour
{
	protected List<BoxItemInfo>	m_List;

	protected string m_BoxName = string.Empty;

	public UnityEngine.GameObject BoxView;
	public UISprite BoxAni;
	public UISprite CongratSprite;
	public UITexture m_Texture;

	protected TweenScale m_Scale;

	protected ItemSelectPopupType m_PopupType = ItemSelectPopupType.RandomBox;

    protected UIPanel m_Panel;
	protected List<UnityEngine.GameObject> m_Obj = new List<UnityEngine.GameObject>();

    /// <summary>
    /// True only while Co_SelectItemBox waits for the popup, so OnDestroy can re-enable touch if
    /// the object is destroyed mid-wait.
    /// </summary>
    private bool m_isBlockTouch;
    
    protected int m_ID;

	protected bool m_PlayingAnimation;
	protected bool m_isOpen;

	public bool m_isViewOpen;
    public bool m_isUIPopup;
    protected Coroutine m_boxAnimationCoroutine;
    protected Coroutine m_itemBoxCoroutine;

	void Awake()
	{
		m_Scale = CongratSprite.GetComponent<TweenScale>();
        m_Panel = this.GetComponent<UIPanel>();
		CloseItemView();
	}

	protected virtual void OnDestroy()
	{
		if(m_isBlockTouch == true)
		{
			TouchCtrl.setTouchUI(true);
		}
	}



    public void Popup(int _id, string _itemName)
    {
        m_isUIPopup = true;

        m_Panel.gameObject.SetActive(true);
        m_ID = _id;

        m_BoxName = _itemName;
        SetBox(m_ID);
    }

    public void ClosePopup()
    {
        m_isUIPopup = false;

        m_Panel.gameObject.SetActive(false);
    }

    protected virtual void Skip()
    {
        if(m_isOpen == false)
            return;

        // During the animation, Skip lays out the final result and schedules Close after 3
        // seconds; afterwards, it cancels that pending Close and resets at once.
        if(m_PlayingAnimation == true)
        {
            if (m_boxAnimationCoroutine != null)
                StopCoroutine(this.m_boxAnimationCoroutine);

            EndAni();

			m_PlayingAnimation = false;
			Invoke("Close", 3f);
        }
        else
        {
            
            if (m_boxAnimationCoroutine != null)
                StopCoroutine(this.m_boxAnimationCoroutine);

            CancelInvoke("Close");
            SetInit();
        }
    }

	public virtual void SetInit()
    {

    }

    protected virtual void EndAni()
    {

    }

    protected virtual void SetBox(int _boxID)
    {

    }

    protected void Reset()
    {
		for (int i = 0; i < m_Obj.Count; i++)
		{
			Destroy(m_Obj[i]);
		}
	}

	protected virtual IEnumerator BoxAnimation()
	{
		yield return null;
	}

	protected virtual void OpenItemView()
	{
		// Not allowed while a box is being opened.
		if(m_isOpen == true)
			return;

		m_isViewOpen = true;
		m_itemBoxCoroutine = StartCoroutine(Co_SelectItemBox());
		
		NGUITools.SetActive(BoxView, false);
	}

	protected virtual IEnumerator Co_SelectItemBox()
	{
		TouchCtrl.setTouchUI(false);
		m_isBlockTouch = true;

		UIManager.Inst.PopupUI(UITYPE.POPUP_ITEMSELECT);
        
        // Polls once per frame until the popup is loaded, then reads its component.
        while(UIManager.Inst.Loaded(UITYPE.POPUP_ITEMSELECT) == false)
			yield return Yielders.EndOfFrame;

		PopupItemSelect select = UIManager.Inst.UIObj(UITYPE.POPUP_ITEMSELECT).GetComponent<PopupItemSelect>();
		select.Init(m_List,string.Empty,m_PopupType);
		select.SetTouchType(ItemSelectTouchType.None);
		// CloseSelectBox restores the box view and closes the popup when the popup reports
		// closing.
		select.OnCallClose += CloseSelectBox;

		TouchCtrl.setTouchUI(true);
		m_isBlockTouch = false;
	}

	void CloseSelectBox()
	{
		CloseItemView();
		UIManager.Inst.PopupClose(UITYPE.POPUP_ITEMSELECT);
	}

	public void CloseItemView()
	{
		m_isViewOpen = false;
		NGUITools.SetActive(BoxView, true);
	}

	public virtual void Open()
	{
		SoundManager.Inst.FadeOutBGM();

		// PackageBoxUI checks this flag to block a second Open and to hold off Close until the
		// result has finished.
		m_isOpen = true;
	}

	public virtual void Close()
	{
		SoundManager.Inst.FadeInBGM();		
	}
}
