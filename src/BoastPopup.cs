/*
 * Shows queued boast broadcasts one at a time. AddBoastInfo adds an entry and starts the display
 * only if nothing is showing. SetBoast fills the labels from the head of the list, starts loading
 * the icon texture and removes that entry. iWaitShowingTime slides the panel in, holds it, slides
 * it out, and then either chains to the next entry or deactivates the popup. HidePopup cancels the
 * coroutine, drops the queue and rejects new entries until ShowPopup runs, except in the shop
 * scene, where only the player's own boasts are accepted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoastPopup : MonoBehaviour
{
	private const float WAIT_TIME = 7f;
	private const float MOVE_SPEED = 0.5f;

	public TweenPosition TweenPos;
	public UILabel UserName;
	public UILabel Text;
	public UITexture ItemIcon;

	private ABInfo m_iconABInfo;
	private bool m_isShowing = false;
	private bool m_isHide = false;
	private Coroutine m_coroutine = null;
	private int m_iconID = -1;

	private List<BoastInfo> m_infoList = new List<BoastInfo>();


	private void Awake()
	{
		EventHub.Inst.OnBoastBroochBroadCast += AddBoastInfo;


		EventHub.Inst.OnShowShoutPopup += ShowPopup;
		EventHub.Inst.OnHideShoutPopup += HidePopup;

		TweenPos.duration = MOVE_SPEED;

		// Starts hidden; AddBoastInfo activates it when a boast arrives.
		NGUITools.SetActive(gameObject, false);
	}

	void OnDestroy()
	{
		EventHub.Inst.OnBoastBroochBroadCast -= AddBoastInfo;

		EventHub.Inst.OnShowShoutPopup -= ShowPopup;
		EventHub.Inst.OnHideShoutPopup -= HidePopup;
	}

	private void OnDisable()
	{
		// m_iconID holds the loader ID from LoadTexture until SetTexture resets it to -1. A load
		// that is still pending is therefore released by ID, and a finished one through its asset
		// info.
		if (m_iconID != -1)
		{
			AssetBundleLoader.Inst.SetUnload(m_iconID);
			m_iconABInfo = null;
			m_iconID = -1;
		}
		else
		{
			if (m_iconABInfo != null)
			{
				AssetBundleLoader.Inst.UnloadAsset(m_iconABInfo);
				m_iconABInfo = null;
			}
		}
	}

	void Update()
	{
		// Re-checked every frame so the popup stays on the topmost layer while it is showing.
		if (m_isShowing && gameObject.layer != CustomFunction.GetTopLayer())
			CustomFunction.ChangeTopLayer(gameObject);
	}

	private void AddBoastInfo(string name, uint accID, uint exp, uint beat, uint couple, uint fam, uint coin)
	{
		// 팝업 깔끔이 모드일경우 보이면 안됨
		if (SceneManager.NowScene == SCENE.SHOP)
		{
			if (name != PlayerInfo.Inst.NickName) return;
		}
		else if (m_isHide) return;

		BoastInfo info = new BoastInfo();

		info.name = name;
		info.accID = accID;
		info.exp = exp;
		info.beat = beat;
		info.couple = couple;
		info.fam = fam;
		info.coin = coin;

		m_infoList.Add(info);

		// If a boast is already on screen, the entry waits in the list until the running coroutine
		// picks it up.
		if (!m_isShowing)
			SetBoast();

		NGUITools.SetActive(gameObject, true);
		m_isShowing = true;
	}

	void SetBoast()
	{
		NGUITools.SetActive(gameObject, true);
		m_isShowing = true;
		
		BoastInfo info = m_infoList[0];
		
		UserName.text = info.name;

		string text = TextManager.Inst.GetText(TextEnum.BoastPopupMessage
			, new string[5] { info.beat.ToString()
				, info.exp.ToString()
				, info.fam.ToString()
				, info.couple.ToString()
				, info.coin.ToString() });
		
		Text.text = text;

		if (m_iconABInfo != null)
		{
			ItemIcon.mainTexture = null;
			AssetBundleLoader.Inst.UnloadAsset(m_iconABInfo);
			m_iconABInfo = null;
		}

		AccessoryInfo accInfo = ItemManager.Item.GetAccItem((int)info.accID);
		m_iconABInfo = accInfo.IconABInfo;
		// The loader's current ID is captured for this load and kept until the texture callback
		// arrives.
		m_iconID = AssetBundleLoader.Inst.ID;

		AssetBundleLoader.Inst.LoadTexture(m_iconABInfo, m_iconABInfo.Path, m_iconID, SetTexture);

		m_infoList.RemoveAt(0);

		m_coroutine = StartCoroutine(iWaitShowingTime());
	}

	void SetTexture(Texture tex, string name)
	{
		ItemIcon.mainTexture = tex;
		m_iconID = -1;
	}

	IEnumerator iWaitShowingTime()
	{
		TweenPos.PlayForward();
		// One slide in, WAIT_TIME on screen and one slide out give 0.5 + 7 + 0.5 = 8 seconds per
		// boast.
		yield return Yielders.GetSecond(MOVE_SPEED);
		
		yield return Yielders.GetSecond(WAIT_TIME);
		
		TweenPos.PlayReverse();
		yield return Yielders.GetSecond(MOVE_SPEED);

		if (m_infoList.Count > 0)
		{
			SetBoast();
		}
		else
		{
			m_isShowing = false;
			NGUITools.SetActive(gameObject, false);
		}
	}

	void ShowPopup()
	{
		m_isHide = false;
	}

	void HidePopup()
	{
		if (m_coroutine != null)
		{
			StopCoroutine(m_coroutine);
			m_coroutine = null;
		}

		m_infoList.Clear();

		if (m_isShowing)
		{
			// Snaps the panel back to its start position, so the next boast slides in from the
			// same place.
			TweenPos.ResetToBeginning();
			TweenPos.transform.localPosition = TweenPos.from;
			m_isShowing = false;
		}

		m_isHide = true;
		NGUITools.SetActive(gameObject, false);
	}
}
