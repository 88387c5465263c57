/*
 * Drives the loading screen. On Awake it loads every large notice texture one at a time, then
 * shows a random notice as background with an animated icon and a percentage built from digit
 * sprites. Other scene types show a shuffled tooltip and a progress bar instead. Callers pick the
 * look with InitScene, set the total with InitProgress and advance it with IncreaseProgress;
 * UpdateProgress redraws either display from m_currentValue and m_maxValue. Disabling hides
 * everything and drops the tooltip list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingProcess : MonoBehaviour {

	public UIPanel					MainPanel;
	public UITexture				Background;
	
	public UILabel					TipLabel;
	public UIProgressBar			ProgressBar;
	public UISprite					ProgressBackground;
	public UISprite					ProgressForeground;
	public UISprite					RarabitSprite;
	public UISprite					NowLoadingSprite;

	public UISprite					UnitSprite;
	public UISprite					TenSprite;
	public UISprite					HundredSprite;

	private const string			NUM0 = "loading_main_num0";
	private const string			NUM1 = "loading_main_num1";
	private const string			NUM2 = "loading_main_num2";
	private const string			NUM3 = "loading_main_num3";
	private const string			NUM4 = "loading_main_num4";
	private const string			NUM5 = "loading_main_num5";
	private const string			NUM6 = "loading_main_num6";
	private const string			NUM7 = "loading_main_num7";
	private const string			NUM8 = "loading_main_num8";
	private const string			NUM9 = "loading_main_num9";
	private const string			RarabitSprite1 = "loading_main_ani01";
	private const string			RarabitSprite2 = "loading_main_ani02";
	private const string			RarabitSprite3 = "loading_main_ani03";
	private const string			RarabitSprite4 = "loading_main_ani04";
	private const string			RarabitSprite5 = "loading_main_ani05";
	
	/// <summary>
	/// When set, InitScene(None) leaves the current background texture in place; OnDisable clears
	/// the flag.
	/// </summary>
	[HideInInspector]
	public bool						IsWall;

	private Transform				m_loadingIconTransform;

	private string[]				m_toolTipList;
	private List<int>				m_tipOrder = new List<int>();

	private int						m_maxValue;
	private int						m_currentValue;

	private eLoadingSceneType		m_type;
	
	private ABInfo[]				m_noticeInfoList;
	private Texture[]				m_noticeTextureList;
	private int						m_noticeCount;
	/// <summary>
	/// Next notice slot to fill; it survives a restart of iLoadNoticeTexture, so loading resumes
	/// where it stopped.
	/// </summary>
	private int						m_loadTextureIndex;
	/// <summary>
	/// True while one texture load is in flight; only one is requested at a time because the
	/// callback writes to the shared index.
	/// </summary>
	private bool					m_waitForLoadTexture;
	private bool					m_completeNoticeTexture;
	public bool						CompleteNoticeTexture => m_completeNoticeTexture;
	private Coroutine				m_coroutine;
	private Coroutine				m_noticeCoroutine;
	private void Awake() {
		m_loadingIconTransform = RarabitSprite.transform;

		m_noticeInfoList = TableManager.Inst.m_NoticeLarge;
		m_noticeCount = m_noticeInfoList.Length;

		m_noticeTextureList = new Texture[m_noticeCount];
		m_noticeCoroutine = StartCoroutine(iLoadNoticeTexture());
	}

	/// <summary>
	/// Touch UI stays off until every notice is loaded and the first screen has started.
	/// </summary>
	private IEnumerator iLoadNoticeTexture() {
		TouchCtrl.setTouchUI(false);
		// A load still pending from before a disable finishes before the next one starts.
		while (m_waitForLoadTexture)
			yield return Yielders.EndOfFrame;
		for (int i = m_loadTextureIndex; i < m_noticeCount; ++i)
		{
			m_waitForLoadTexture = true;
			// SetNoticeTexture stores the result at m_loadTextureIndex and clears the wait flag,
			// which lets this loop move on.
			AssetBundleLoader.Inst.LoadTexture(m_noticeInfoList[i], SetNoticeTexture);
			while (m_waitForLoadTexture)
				yield return Yielders.EndOfFrame;
		}
		yield return Yielders.EndOfFrame;

		// Needs the filled texture list, since None picks a random entry from it.
		InitScene(eLoadingSceneType.None);
		StartLoading();
		TouchCtrl.setTouchUI(true);

		m_completeNoticeTexture = true;
	}

	private void SetNoticeTexture(Texture texture)
	{
		m_noticeTextureList[m_loadTextureIndex++] = texture;
		m_waitForLoadTexture = false;
	}

	private void StartLoading()
	{
		ProgressBar.value = 0f;

		// Stops a running icon loop so two loops never animate the same sprites.
		if (m_coroutine != null && m_coroutine != null) StopCoroutine(m_coroutine);

		switch (m_type)
		{
			case eLoadingSceneType.None:
			case eLoadingSceneType.RankingRoom:
			{
				TipLabel.alpha = 0f;
				m_coroutine = StartCoroutine(iLoopLoadingIcon());
				break;
			}

			default:
			{
				// Tooltip types hide the icon and the digit sprites and show the first tip of the
				// shuffled order.
				RarabitSprite.alpha = NowLoadingSprite.alpha = UnitSprite.alpha = TenSprite.alpha = HundredSprite.alpha = 0f;
				TipLabel.text = m_toolTipList[m_tipOrder[0]];
				TipLabel.alpha = 1f;
				break;
			}
		}
	}

	private void OnEnable()
	{
		// Before all notice textures have loaded, iLoadNoticeTexture is resumed and starts the
		// screen itself.
		if (m_completeNoticeTexture) StartLoading();
		else if (m_noticeCoroutine == null) m_noticeCoroutine = StartCoroutine(iLoadNoticeTexture());
	}

	private void OnDisable() {
		if (m_coroutine != null) StopCoroutine(m_coroutine);
		// While notices are still loading, the handle is dropped so OnEnable starts a new
		// coroutine, which resumes from m_loadTextureIndex; touch is turned back on meanwhile.
		if (!m_completeNoticeTexture)
		{
			m_noticeCoroutine = null;
			TouchCtrl.setTouchUI(true);
		}

		MainPanel.alpha = 0f;
		RarabitSprite.alpha = NowLoadingSprite.alpha = UnitSprite.alpha = TenSprite.alpha = HundredSprite.alpha = 0f;
		Background.mainTexture = null;
		m_toolTipList = null;
		m_tipOrder.Clear();
		IsWall = false;
	}

	public void ResetScene() {
		StartLoading();
	}

	public void InitScene(eLoadingSceneType type) {
		m_type = type;

		switch (type)
		{
			case eLoadingSceneType.None:
			{
				if (!IsWall)
				{
					// Random.Range with int bounds excludes the upper bound, so any index from 0
					// to m_noticeCount - 1 can come up.
					Background.mainTexture = m_noticeTextureList[Random.Range(0, m_noticeCount)];
				}
				break;
			}

			case eLoadingSceneType.RankingRoom:
				break;

			default:
			{
				m_toolTipList = BinaryDataReader.GetLoadingToolTip(type);
				// When no tooltips come back for the type, a fixed list of three strings is used
				// instead.
				if (m_toolTipList == null)
				{
					m_toolTipList = new string[]{
						"테스트 메시지1"
						, "메시지 테스트2"
						, "3 테스트 메시지"
					};
				}

				int listCount = m_toolTipList.Length;
				m_tipOrder.Clear();
				// Builds a random order of all indices by retrying until an unused one is drawn;
				// with three tips this yields, say, 2, 0, 1.
				for (int i = 0; i < listCount; ++i) {
					int ran = Random.Range(0, listCount);
					while (m_tipOrder.Contains(ran)) ran = Random.Range(0, listCount);
					m_tipOrder.Add(ran);
				}
				break;
			}
		}

		// Resets the count but not m_maxValue, so the previous total still applies until
		// InitProgress is called.
		m_currentValue = 0;
		UpdateProgress();
		MainPanel.alpha = 1.0f;
	}

	public void		InitProgress( int maxValue ) {
		m_maxValue = maxValue;
		m_currentValue = 0;

		UpdateProgress();
	}

	public void		IncreaseProgress() {
		++m_currentValue;
		UpdateProgress();
	}

	public void		IncreaseProgress( int value ) {
		m_currentValue += value;
		UpdateProgress();
	}

	public void SetProgressLabel(string text) {
		TipLabel.text = text;
	}

	public int		GetProgressCount() { return m_currentValue; }

	/// <summary>
	/// Progress is current over max; for example, 57 of 100 gives 0.57. Values above 1 are ignored,
	/// leaving the last display in place.
	/// </summary>
	private void		UpdateProgress() {
		float progress = (float)m_currentValue / (float)m_maxValue;

		if( progress > 1.0f )
			return;

		switch (m_type)
		{
			case eLoadingSceneType.None:
			case eLoadingSceneType.RankingRoom:
			{
				// Takes the whole percent and splits it into digits from the lowest: 57 gives 7,
				// 5, -1, so the hundreds sprite is hidden; 100 gives 0, 0, 1. At 0 the loop never
				// runs and all digits stay -1.
				int num = (int)(progress * 100);
				int[] numbers = new int[3] { -1, -1, -1 };

				for (int i = 0; num > 0; num /= 10, ++i) numbers[i] = num % 10;

				// A -1 digit matches no case in SetNumberSprite, so the units sprite keeps its
				// previous name, which the icon loop sets to zero.
				SetNumberSprite(UnitSprite, numbers[0]);

				if (numbers[1] == -1) TenSprite.alpha = 0f;
				else
				{
					TenSprite.alpha = 1f;
					SetNumberSprite(TenSprite, numbers[1]);
				}

				if (numbers[2] == -1) HundredSprite.alpha = 0f;
				else
				{
					HundredSprite.alpha = 1f;
					SetNumberSprite(HundredSprite, numbers[2]);
				}

				break;
			}

			default:
			{
				ProgressBar.value = progress;
				break;
			}
		}
	}

	/// <summary>
	/// Maps a digit from 0 to 9 to its sprite name; any other value leaves the sprite unchanged.
	/// </summary>
	private void SetNumberSprite(UISprite sprite, int num)
	{
		switch (num)
		{
			case 0:
				sprite.spriteName = NUM0;
				break;
			case 1:
				sprite.spriteName = NUM1;
				break;
			case 2:
				sprite.spriteName = NUM2;
				break;
			case 3:
				sprite.spriteName = NUM3;
				break;
			case 4:
				sprite.spriteName = NUM4;
				break;
			case 5:
				sprite.spriteName = NUM5;
				break;
			case 6:
				sprite.spriteName = NUM6;
				break;
			case 7:
				sprite.spriteName = NUM7;
				break;
			case 8:
				sprite.spriteName = NUM8;
				break;
			case 9:
				sprite.spriteName = NUM9;
				break;
		}
	}

	/// <summary>
	/// Sixteen frames at 0.1 seconds each: sprites 1 to 5 and back, then the same again with the
	/// icon mirrored on the x axis, for a 1.6 second cycle.
	/// </summary>
	private IEnumerator iLoopLoadingIcon() {
		int index = 0;
		RarabitSprite.spriteName = RarabitSprite1;
		RarabitSprite.alpha = 1f;
		m_loadingIconTransform.localScale = new Vector3(1f, 1f, 1f);
		UnitSprite.spriteName = NUM0;
		UnitSprite.alpha = 1f;
		NowLoadingSprite.alpha = 1f;

		while (true)
		{
			yield return Yielders.GetSecond(0.1f);

			++index;
			if (index >= 16) index = 0;

			switch (index)
			{
				case 0:
					RarabitSprite.spriteName = RarabitSprite1;
					m_loadingIconTransform.localScale = new Vector3(1f, 1f, 1f);
					break;
				case 1:
					RarabitSprite.spriteName = RarabitSprite2;
					break;
				case 2:
					RarabitSprite.spriteName = RarabitSprite3;
					break;
				case 3:
					RarabitSprite.spriteName = RarabitSprite4;
					break;
				case 4:
					RarabitSprite.spriteName = RarabitSprite5;
					break;
				case 5:
					RarabitSprite.spriteName = RarabitSprite4;
					break;
				case 6:
					RarabitSprite.spriteName = RarabitSprite3;
					break;
				case 7:
					RarabitSprite.spriteName = RarabitSprite2;
					break;
				case 8:
					RarabitSprite.spriteName = RarabitSprite1;
					// Negative x scale flips the icon for the second half of the cycle; frame 0
					// restores it.
					m_loadingIconTransform.localScale = new Vector3(-1f, 1f, 1f);
					break;
				case 9:
					RarabitSprite.spriteName = RarabitSprite2;
					break;
				case 10:
					RarabitSprite.spriteName = RarabitSprite3;
					break;
				case 11:
					RarabitSprite.spriteName = RarabitSprite4;
					break;
				case 12:
					RarabitSprite.spriteName = RarabitSprite5;
					break;
				case 13:
					RarabitSprite.spriteName = RarabitSprite4;
					break;
				case 14:
					RarabitSprite.spriteName = RarabitSprite3;
					break;
				case 15:
					RarabitSprite.spriteName = RarabitSprite2;
					break;
				default:
					{
						index = 0;
						RarabitSprite.spriteName = RarabitSprite1;
						m_loadingIconTransform.localScale = new Vector3(1f, 1f, 1f);
					}
					break;
			}
		}
	}
}
