/*
 * Runs a banner that slides horizontally between notice images, with one indicator sprite per
 * notice. Awake picks the large or small notice set and builds the indicator row, then starts a
 * coroutine that loads the textures one by one; Init shows the first image once all have arrived.
 * Two UITextures take turns: m_isEvenNumber says which one is on screen, and the other is the one
 * that slides in. A slide starts from a swipe in OnPress or from the auto-scroll timer. DragScroll
 * moves the index and places the incoming image, MoveScroll animates both images, and EndMove
 * snaps them into place and swaps their roles.
 */
#region 사용하는 네임스페이스

using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// 좌우 스크롤되는 공지사항 모듈 Class
/// </summary>
public class NoticeListUI : MonoBehaviour
{
	#region [Field]
	#region 코루틴 변수
	/// <summary>Coroutine Init</summary>
	private Coroutine m_coroutine;
	#endregion

	#region 상수
	/// <summary>이이동 이동대기 시간(초)</summary>
	private const float WAIT_TIME = 3f;
	#endregion

	#region public class변수
	/// <summary>로딩 여부</summary>
	[HideInInspector]
	public bool NowLoading = true;

	/// <summary>이미지 1</summary>
	public UITexture ItemUI1;

	/// <summary>이미지 2</summary>
	public UITexture ItemUI2;

	/// <summary>배경</summary>
	public GameObject ScrollBaseObject;

	/// <summary>배경</summary>
	public GameObject ScrollActiveObjectOriginal;

	/// <summary>자동 스크롤링 여부</summary>
	public bool AutoScrolling;

	/// <summary>
	///   <para>Long타입 텍스쳐 사용여부</para>
	///   <para>true:텍스쳐Long / false:텍스쳐 Small</para>
	/// </summary>
	public bool IsLargeTexture;
	#endregion

	#region 인스펙터 변수
	/// <summary>
	/// True while ItemUI1 is the shown image and ItemUI2 is the incoming one; EndMove flips it
	/// after every slide.
	/// </summary>
	private bool m_isEvenNumber = true;
	#endregion

	#region private class변수
	/// <summary>Scroll에 보여지는 Object에 수량</summary>
	private int m_itemCount;

	/// <summary>Scroll의 현재 Index</summary>
	private int m_currentIndex;

	/// <summary>Scroll에 움직임 너비</summary>
	private int m_moveX;

	/// <summary>터치한 지점의 좌표</summary>
	private Vector2 m_touchPos;

	/// <summary>움직이는 중인지 여부 체크</summary>
	private bool m_nowMoving;

	/// <summary>활성화가 된 ActiveScroll 오브젝트 리스트</summary>
	private Transform[] m_scrollActiveList;

	/// <summary>활성화가 된 ActiveScroll 이미지 리스트</summary>
	private UISprite[] m_scrollActiveSpriteList;

	/// <summary>접속해야만 받을 수 있는 이미지들의 데이터 리스트</summary>
	private ABInfo[] m_noticeTextureData;

	/// <summary>로드된 텍스쳐 리스트</summary>
	private Texture[] m_noticeTextureList;

	/// <summary>Normal 이미지 PW</summary>
	private string m_scrImgStr;

	/// <summary>Active 이미지 PW</summary>
	private string m_scrActImgStr;

	/// <summary>현재 위치에서 지난 시간</summary>
	private float m_currentTime;

	/// <summary>
	/// Cleared by SetNoticeTexture so the load loop can request the next texture.
	/// </summary>
	private bool m_waitForLoadTexture = true;
	/// <summary>
	/// Next free slot in m_noticeTextureList, advanced once per load callback.
	/// </summary>
	private int m_loadTextureIndex;
	#endregion
	#endregion

	#region [Function]
	#region Unity Function
	private void Awake()
	{
		if (this.IsLargeTexture)
		{
			m_noticeTextureData = BinaryDataReader.NoticeLarge;
			m_scrImgStr = "event_notice_scroll_normal";
			m_scrActImgStr = "event_notice_scroll_active";
		}
		else
		{
			m_noticeTextureData = BinaryDataReader.NoticeSmall;
			m_scrImgStr = "lobby_slot_ad_slide";
			m_scrActImgStr = "lobby_slot_ad_slide_active";
		}

		// Every per-notice array is sized by the table length; slot 0 is written directly below,
		// so the table needs at least one entry.
		m_itemCount = m_noticeTextureData.Length;
		m_noticeTextureList = new Texture2D[m_itemCount];

		// The original object is indicator 0 and keeps depth 1; the clones made below get depth 2.
		ScrollActiveObjectOriginal.name = "0";
		ScrollActiveObjectOriginal.GetComponent<UISprite>().depth = 1;

		m_scrollActiveList = new Transform[m_itemCount];
		m_scrollActiveList[0] = ScrollActiveObjectOriginal.transform;
		// Width is a whole number halved as a float, so an odd width (e.g. 21) centres using 10.5
		// per step.
		int scrollActiveTotalWidth = ScrollActiveObjectOriginal.GetComponent<UISprite>().width;
		// Centres the row on zero: with 4 items 20 wide, the start is -(3 * 10) = -30, giving
		// positions -30, -10, 10, 30.
		float scrollActivePosXInit = -((m_itemCount - 1) * (scrollActiveTotalWidth / 2f));
		float scrollActivePosY = ScrollActiveObjectOriginal.transform.localPosition.y;

		for (int i = 1; i < m_itemCount; ++i)
		{
			GameObject go = Instantiate(ScrollActiveObjectOriginal);
			go.name = i.ToString();
			go.layer = ScrollBaseObject.layer;
			go.GetComponent<UISprite>().depth = 2;
			m_scrollActiveList[i] = go.transform;
			// The parent is set after Instantiate, and the scale is reset to one so the clone
			// matches the original's size under the new parent.
			m_scrollActiveList[i].parent = ScrollBaseObject.transform;
			m_scrollActiveList[i].localScale = Vector3.one;
		}

		m_scrollActiveSpriteList = new UISprite[m_itemCount];
		for (int j = 0; j < m_itemCount; ++j)
		{
			m_scrollActiveList[j].localPosition = new Vector3(scrollActivePosXInit + (scrollActiveTotalWidth * j), scrollActivePosY, 0);
			m_scrollActiveSpriteList[j] = m_scrollActiveList[j].GetComponent<UISprite>();
		}
		// The index is still 0 here, so the first indicator starts active.
		m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;

		m_coroutine = StartCoroutine(this.iLoadNoticeTexture());
	}

	/// <summary>
	/// If a slide is mid-way, stopping the coroutines would leave m_nowMoving true and the images
	/// part-way. EndMove snaps them and clears the flag. This also stops the auto-scroll and load
	/// coroutines.
	/// </summary>
	private void OnDisable()
	{
		if (m_nowMoving == true)
		{
			StopAllCoroutines();
			this.EndMove();
		}
	}

	/// <summary>
	/// Unloads the bundle entry of every notice in the table, whether or not its texture had
	/// finished loading.
	/// </summary>
	private void OnDestroy()
	{
		if (m_coroutine != null)
			StopCoroutine(m_coroutine);

		for (int i = 0; i < m_itemCount; i++)
		{
			AssetBundleLoader.Inst.UnloadAsset(m_noticeTextureData[i]);
		}
	}
	#endregion

	#region Private Function
	/// <summary>
	/// 로드할 텍스쳐를 요청합니다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator iLoadNoticeTexture()
	{
		// Requests go out one at a time and each waits for its callback. SetNoticeTexture fills
		// slots in arrival order, so this sequencing keeps texture i in slot i.
		for (int i = 0; i < m_itemCount; i++)
		{
			m_waitForLoadTexture = true;
			AssetBundleLoader.Inst.LoadTexture(this.m_noticeTextureData[i], SetNoticeTexture);
			while (m_waitForLoadTexture)
				yield return Yielders.EndOfFrame;
		}

		Init();
	}

	private void Init()
	{
		// Shows the current image and preloads the next one into the other texture, wrapping to 0
		// after the last.
		ItemUI1.mainTexture = m_noticeTextureList[m_currentIndex];
		if (m_itemCount > 1)
		{
			if (m_currentIndex + 1 < m_itemCount)
				ItemUI2.mainTexture = m_noticeTextureList[m_currentIndex + 1];
			else
				ItemUI2.mainTexture = m_noticeTextureList[0];
		}

		if (IsLargeTexture == false)
			m_moveX = ItemUI1.width + 5;
		m_moveX = ItemUI1.width;

		m_nowMoving = false;
		NowLoading = false;

		// 일정 시간 이상 멈춰있으면 다음 슬라이드로 넘어가게 한다.
		if (m_itemCount > 1 && AutoScrolling == true)
			StartCoroutine(OnAutoScrolling());

	}

	/// <summary>
	/// Load callback: stores the texture in the next slot and releases the wait in
	/// iLoadNoticeTexture.
	/// </summary>
	private void SetNoticeTexture(Texture texture)
	{
		m_noticeTextureList[m_loadTextureIndex++] = texture;
		m_waitForLoadTexture = false;
	}
	#endregion;

	#region Public Function
	/// <summary>
	/// A release within 25 units horizontally and vertically of the press counts as a click. For
	/// example, a press at x=100 released at x=60 gives 40, a swipe to the next notice, while a
	/// release at x=90 gives 10 and counts as a click if y moved less than 25.
	/// </summary>
	private void OnPress(bool _press)
	{
		if (_press == true)
		{
			// 싱글 터치 위치 체크 및 보관
			this.m_touchPos = UICamera.lastEventPosition;
		}
		else
		{
			// 당겼던 위치체크
			float moveDirWidth = m_touchPos.x - UICamera.lastEventPosition.x;
			// 한계치 이하로 터치 및 드래그한 경우 클릭처리
			if (moveDirWidth < 25 && moveDirWidth > -25)
			{
				// Y축으로 움직임이 있는 경우 클릭으로 간주하지 않도록
				if (Mathf.Abs(m_touchPos.y - UICamera.lastEventPosition.y) < 25)
					CustomClick();
			}
			else
			{
				// 밀림방향이 오른쪽인 경우(플러스), 왼쪽인 경우(마이너스)
				if (moveDirWidth > 0)
					this.DragScroll(true);
				else
					this.DragScroll(false);
			}
		}
	}

	/// <summary>
	/// 현재 활성화 되있는 공지사항 이미지를 클릭했을 경우 처리
	/// </summary>
	private void CustomClick()
	{
		if (IsLargeTexture == true)
		{
			DEBUG.Log("클릭 : " + m_currentIndex);
		}
		else
		{
			DEBUG.Log("클릭 : " + m_currentIndex);
			// Only the small variant passes the clicked index on to the lobby menu bar.
			FindObjectOfType<MenuBar_Lobby>().NoticeTap(m_currentIndex);
		}
	}

	/// <summary>
	/// Jumps to an index without animation. The shown image gets the current texture at x=0, and
	/// the other gets the next texture, wrapping, one image width to the right.
	/// </summary>
	public void SetIndex(int index)
	{
		// 배경 이미지 변경
		m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrImgStr;

		// 이미지 URL 설정 및 PosX 위치 초기화
		m_currentIndex = index;
		m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;

		if (m_isEvenNumber == true)
		{
			// 이미지 URL 설정 및 PosX 위치 초기화
			ItemUI1.mainTexture = m_noticeTextureList[m_currentIndex];
			if (m_itemCount > 1)
			{
				if (m_currentIndex + 1 < m_itemCount)
					ItemUI2.mainTexture = m_noticeTextureList[m_currentIndex + 1];
				else
					ItemUI2.mainTexture = m_noticeTextureList[0];
			}

			ItemUI1.transform.localPosition = new Vector3(0.0f, ItemUI1.transform.localPosition.y);
			ItemUI2.transform.localPosition = new Vector3(ItemUI1.width, ItemUI2.transform.localPosition.y);
		}
		else
		{
			// 이미지 URL 설정 및 PosX 위치 초기화
			ItemUI2.mainTexture = m_noticeTextureList[m_currentIndex];
			if (m_itemCount > 1)
			{
				if (m_currentIndex + 1 < m_itemCount)
					ItemUI1.mainTexture = m_noticeTextureList[m_currentIndex + 1];
				else
					ItemUI1.mainTexture = m_noticeTextureList[0];
			}

			ItemUI1.transform.localPosition = new Vector3(ItemUI1.width, ItemUI1.transform.localPosition.y);
			ItemUI2.transform.localPosition = new Vector3(0.0f, ItemUI2.transform.localPosition.y);
		}
	}

	/// <summary>
	/// 이미지 슬라이딩 처리
	/// </summary>
	/// <param name="isNext">오른쪽여부</param>
	public void DragScroll(bool isNext)
	{
		// 딜레이 중에는 작동하지 않도록
		if (this.m_nowMoving == true) return;

		// 다음 이미지로 Select 이동
		if (isNext == true)
		{
			// Going forward from the last notice wraps to 0.
			if (m_currentIndex == m_itemCount - 1)
			{
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrImgStr;
				m_currentIndex = 0;
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;
			}
			else
			{
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrImgStr;
				m_currentIndex = m_currentIndex + 1;
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;
			}
		}
		// 이전 이미지로 Select 이동
		else
		{
			// Going back from the first notice wraps to the last.
			if (m_currentIndex == 0)
			{
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrImgStr;
				m_currentIndex = m_itemCount - 1;
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;
			}
			else
			{
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrImgStr;
				m_currentIndex = m_currentIndex - 1;
				m_scrollActiveSpriteList[m_currentIndex].spriteName = m_scrActImgStr;
			}
		}

		// 이미지 스크롤 처리 시작 (_IsRight:오른쪽여부)
		m_nowMoving = true;

		// The incoming image gets the new texture and is placed one step off screen: to the right
		// for next, to the left for previous, so it slides in from that side.
		if (m_isEvenNumber == true)
		{
			ItemUI2.mainTexture = m_noticeTextureList[m_currentIndex];

			if (isNext == true)
				ItemUI2.transform.localPosition = new Vector3(m_moveX, ItemUI2.transform.localPosition.y);
			else
				ItemUI2.transform.localPosition = new Vector3(-m_moveX, ItemUI2.transform.localPosition.y);
		}
		else
		{
			ItemUI1.mainTexture = m_noticeTextureList[m_currentIndex];

			if (isNext == true)
				ItemUI1.transform.localPosition = new Vector3(m_moveX, ItemUI1.transform.localPosition.y);
			else
				ItemUI1.transform.localPosition = new Vector3(-m_moveX, ItemUI1.transform.localPosition.y);
		}


		StartCoroutine(this.MoveScroll(isNext));
	}
	#endregion

	#region Iterator Method
	/// <summary>
	/// Time builds up only while idle; MoveScroll resets it to 0 as soon as a slide starts, so each
	/// slide is followed by another WAIT_TIME seconds of rest.
	/// </summary>
	private IEnumerator OnAutoScrolling()
	{
		while (true)
		{
			yield return Yielders.EndOfFrame;

			if (m_nowMoving == false)
			{
				m_currentTime += Time.deltaTime;
				if (m_currentTime >= WAIT_TIME)
				{
					// Returns at once if a slide is already in progress, because DragScroll checks
					// m_nowMoving first.
					this.DragScroll(true);
				}
			}
		}
	}

	private IEnumerator MoveScroll(bool isNext)
	{
		// 대기시간 프리징
		m_currentTime = 0;

		// Each step moves 6% of m_moveX. With m_moveX = 500 the step is 30, so the incoming image
		// goes 500, 470, ... and stops at 20 after 16 steps, when one more step would pass zero;
		// EndMove then snaps it to 0.
		Vector3 moveVec = new Vector3(m_moveX * 0.06f, 0);
		Transform targetTrans;
		Transform anotherTrans;
		if (m_isEvenNumber == true)
		{
			targetTrans = ItemUI2.transform;
			anotherTrans = ItemUI1.transform;
		}
		else
		{
			targetTrans = ItemUI1.transform;
			anotherTrans = ItemUI2.transform;
		}

		if (isNext == true)
		{
			while (targetTrans.localPosition.x - moveVec.x > 0)
			{
				// WaitForSeconds lasts at least one frame, so the speed of the slide depends on
				// the frame rate.
				yield return new WaitForSeconds(0.01f);
				targetTrans.localPosition -= moveVec;
				anotherTrans.localPosition -= moveVec;
			}
		}
		else
		{
			while (targetTrans.localPosition.x + moveVec.x < 0)
			{
				yield return new WaitForSeconds(0.01f);
				targetTrans.localPosition += moveVec;
				anotherTrans.localPosition += moveVec;
			}
		}

		yield return Yielders.EndOfFrame;
		this.EndMove();
	}
	#endregion
	#region

	private void EndMove()
	{
		// Puts the shown image at 0 and parks the other one ten widths away, out of view. Missing
		// images are skipped.
		if (m_isEvenNumber == true)
		{
			if (ItemUI2 != null)
				ItemUI2.transform.localPosition = new Vector3(0.0f, ItemUI2.transform.localPosition.y);
			if (ItemUI1 != null)
				ItemUI1.transform.localPosition = new Vector3(m_moveX * 10, ItemUI1.transform.localPosition.y);
		}
		else
		{
			if (ItemUI2 != null)
				ItemUI2.transform.localPosition = new Vector3(m_moveX * 10, ItemUI2.transform.localPosition.y);
			if (ItemUI1 != null)
				ItemUI1.transform.localPosition = new Vector3(0.0f, ItemUI1.transform.localPosition.y);
		}

		// The image that just slid in is now the shown one, so the roles swap for the next slide.
		m_isEvenNumber = !m_isEvenNumber;
		m_nowMoving = false;
	}

	#endregion
	#endregion
}
