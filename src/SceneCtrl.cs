/*
 * Base controller for a scene. StartScene runs the subclass's SceneProgress coroutine and keeps
 * Complete false until LoadingComplete or StopScene sets it back to true. Objects and UI types
 * recorded in m_LoadObj and m_LoadUI are torn down together in DestroyScene. A popup queued with
 * SetPopup is shown once, when LoadingComplete runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneCtrl : MonoBehaviour
{
	/// <summary>
	/// GameObjects destroyed by DestroyScene; entries that are already destroyed or null are
	/// skipped there.
	/// </summary>
	protected List<GameObject> m_LoadObj=new List<GameObject>();
	/// <summary>
	/// UI types removed through UIManager in DestroyScene. LoadUI adds without checking, so a type
	/// can appear more than once.
	/// </summary>
	protected List<UITYPE> m_LoadUI=new List<UITYPE>();
	protected int m_loadingObjectCount;
	
	protected Coroutine m_coroutine;
	
	/// <summary>
	/// Starts true, so a scene that was never started reports itself complete.
	/// </summary>
	private bool m_isComplete=true;
	public bool Complete 
	{
		get{ return m_isComplete;}
	}

	bool m_isPopup;
	POPUPTYPE m_PopupType;
	TextEnum m_PopupText;
	
	protected virtual IEnumerator SceneProgress()
	{
		yield break;
	}
	
	public void StartScene()
	{
		m_isComplete=false;
		m_coroutine=StartCoroutine(SceneProgress());
	}
	
	public void StopScene()
	{
		// m_coroutine stays null until StartScene has run.
		if(m_coroutine!=null)
		{
			StopCoroutine(m_coroutine);
		}
		m_isComplete=true;
	}
	
	public virtual void DestroyScene()
	{
		UIManager.Inst.CloseSlideMenu_Immediately();

		for(int i=0; i<m_LoadObj.Count; i++)
		{
			if(m_LoadObj[i]!=null)
			{
				Object.Destroy(m_LoadObj[i]);
			}
		}

		for(int i=0; i<m_LoadUI.Count; i++){
			UIManager.Inst.Remove(m_LoadUI[i]);
		}

		m_LoadObj.Clear();
		m_LoadUI.Clear();

		EventHub.ClosePopup();
	}

	public virtual void SetPopup(POPUPTYPE _type, TextEnum _text)
	{
		m_isPopup = true;
		m_PopupType = _type;
		m_PopupText = _text;
	}

	public virtual void LoadUI(UITYPE _type)
	{
		UIManager.Inst.CreateUI(_type);
		m_LoadUI.Add(_type);
	}
	
	public void RemoveUI(UITYPE _type)
	{
		UIManager.Inst.Remove(_type);
		if(m_LoadUI.Contains(_type)){
			m_LoadUI.Remove(_type);
		}
	}

	public virtual void LoadPopup(UITYPE _type)
	{
		UIManager.Inst.PopupUI(_type);
		m_LoadUI.Add(_type);
	}
	
	public void RemovePopup(UITYPE _type)
	{
		// Only popups that this scene recorded get closed.
		if(m_LoadUI.Contains(_type)){
			UIManager.Inst.PopupClose(_type);
			m_LoadUI.Remove(_type);
		}
	}

	public void AddUI(UITYPE _type)
	{
		m_LoadUI.Add(_type);
	}
	
	protected virtual void PreLoadUI(UITYPE _type)
	{
		UIManager.Inst.PreLoad(_type);
	}
	
	public void AddObj(GameObject _obj)
	{
		if(_obj!=null)
		{
			m_LoadObj.Add(_obj);
		}
	}
	
	protected void LoadingComplete()
	{
		m_isComplete=true;
		DEBUG.Log("로딩끝");

		// Only the last SetPopup call made before loading ends is shown, and the flag is cleared
		// so the popup is not shown again.
		if(m_isPopup)
		{
			switch(m_PopupType)
			{
				case POPUPTYPE.MESSAGE:
					UIManager.Inst.Popup_Message(m_PopupText);
					break;
				case POPUPTYPE.OK:
					UIManager.Inst.Popup_OK (m_PopupText,0, 150);
					break;
				case POPUPTYPE.YESORNO:
					UIManager.Inst.Popup_YesOrNo(m_PopupText, null, YesNoPopup_ButtonType.Normal);
					break;
			}

			m_isPopup = false;
		}

		TouchCtrl.setTouchUI(true);

		if(SceneManager.IsIngame || SceneManager.IsIngameQuiz)
		{
			NetLoading.Inst.InitLoading();
		}

	}
	
	public delegate void UILoadComplete(GameObject obj);
	
	protected IEnumerator LoadUIObject(UITYPE type,UILoadComplete callback)
	{
		// Polls once per frame until the UI type is loaded, then hands its object to the callback
		// and advances the loading progress.
		while(!UIManager.Inst.Loaded(type))
		{
			yield return Yielders.EndOfFrame;
		}
		
		callback(UIManager.Inst.UIObj(type));
		UIManager.Inst.IncreaseProgress(string.Empty);
	}
}
