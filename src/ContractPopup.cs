/*
 * Shows a popup with two paged legal texts and two agreement checkmarks. When both agreements are
 * ticked, it calls ConfirmContract on the parent LoginUI. Start loads up to ten numbered text
 * pages per document from Resources. It hands each set to a PageToggleGroup, which creates
 * numbered toggle buttons. Every toggle change invokes the matching OnChange method, which shows
 * the selected page's text in the document's scroll view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContractPopup : MonoBehaviour
{
	public UnityEngine.GameObject m_GameCheck;
	public UnityEngine.GameObject m_CollectCheck;
	public LoginUI m_Login;
	public UILabel m_GameLabel;
	public UILabel m_CollectLabel;
	public UIScrollView m_GameScrollView;
	public UIScrollView m_CollectScrollView;
	public UIButton m_CloseButton;
	public Transform gameTransform;
	public Transform collectionTransform;
	public Transform gameTogglePos;
	public Transform collectTogglePos;
	private ContractPopup.PageToggleGroup termsOfService;
	private ContractPopup.PageToggleGroup PrivacyPolicy;

	public GameObject m_PrefabPageButton;
	private static string locale = "kr"; // TextManager를 사용치 못하여 하드코딩으로 처리
	/// <summary>
	/// The page number is appended at load time, giving paths such as
	/// "TermsOFUse/kr/TermsOfService/TermsOfService_Page3".
	/// </summary>
	private string pathTermsOfService = string.Format("TermsOFUse/{0}/TermsOfService/TermsOfService_Page", locale);
	private string pathPrivacyPolicy = string.Format("TermsOFUse/{0}/PrivacyPolicy/PrivacyPolicy_Page", locale);
	private const int MAX_PAGE_COUNT = 10;
	private const int TOGGLE_BTN_SIZE = 40;
	private bool m_isGame;
	private bool m_isCollect;

	public void OnClose()
	{
		base.gameObject.SetActive(false);
	}

	private void Start()
	{
		// 약관 
		List<string> tempList = new List<string>();
		// Loading stops at the first missing page, so pages must be numbered without gaps from 1.
		// A gap at page 3 shows only pages 1 and 2.
		for (int i = 1; i <= MAX_PAGE_COUNT; i++)
		{
			var txtAsset = Resources.Load(pathTermsOfService+i) as TextAsset;
			if (null == txtAsset)
			{
				break;
			}
			tempList.Add(txtAsset.text);
		}
		EventDelegate eVentDel = new EventDelegate (this, "OnChangeTermsOfServicePage");
		// Group IDs 1 and 2 keep the two UIToggle sets independent, so picking a page in one
		// document does not clear the selection in the other.
		this.termsOfService = new ContractPopup.PageToggleGroup(1, tempList.ToArray(), m_PrefabPageButton,
		                                                        this.gameTransform, this.gameTogglePos.localPosition, TOGGLE_BTN_SIZE, eVentDel);
		//개인정보 보호 정책
		tempList.Clear();
		for (int i = 1; i <= MAX_PAGE_COUNT; i++)
		{
			var txtAsset = Resources.Load(pathPrivacyPolicy+i) as TextAsset;
			if (null == txtAsset)
			{
				break;
			}
			tempList.Add(txtAsset.text);
		}
		eVentDel = new EventDelegate (this, "OnChangePrivacyPolicyPage");
		this.PrivacyPolicy = new ContractPopup.PageToggleGroup(2, tempList.ToArray(), m_PrefabPageButton, 
		                                                       this.collectionTransform, this.collectTogglePos.localPosition, TOGGLE_BTN_SIZE, eVentDel);
	}
	/// <summary>
	/// This is bound by name through EventDelegate, so renaming it breaks the page buttons. The
	/// view is reset so a newly chosen page starts from its top.
	/// </summary>
	public void OnChangeTermsOfServicePage()
	{
		this.m_GameScrollView.ResetPosition();
		this.m_GameLabel.text = this.termsOfService.GetCurrentToggleString();
	}
	public void OnChangePrivacyPolicyPage()
	{
		this.m_CollectScrollView.ResetPosition();
		this.m_CollectLabel.text = this.PrivacyPolicy.GetCurrentToggleString();
	}


	/// <summary>
	/// Hides both checkmarks so they match m_isGame and m_isCollect, which start false.
	/// </summary>
	private void Awake()
	{
		if (this.m_GameCheck != null)
		{
			this.m_GameCheck.SetActive(false);
		}
		if (this.m_CollectCheck != null)
		{
			this.m_CollectCheck.SetActive(false);
		}
	}

	/// <summary>
	/// Each call flips the agreement and its checkmark, then re-evaluates whether both are agreed.
	/// </summary>
	public void GameContract()
	{
		this.m_isGame = !this.m_isGame;
		this.m_GameCheck.SetActive(this.m_isGame);
		this.CheckContract();
	}

	public void CollectContract()
	{
		this.m_isCollect = !this.m_isCollect;
		this.m_CollectCheck.SetActive(this.m_isCollect);
		this.CheckContract();
	}

	public void LinkAccessTerms()
	{
		Application.OpenURL(TextManager.Inst.GetText(TextEnum.Terms_of_Service));
	}

	public void LinkPersonalData()
	{
		Application.OpenURL(TextManager.Inst.GetText(TextEnum.PrivacyPolicy));
	}

	/// <summary>
	/// This runs after every flip, so unticking and re-ticking either box calls ConfirmContract
	/// again.
	/// </summary>
	private void CheckContract()
	{
		if (this.m_isCollect && this.m_isGame)
		{
			// 컨펌.
			this.GetComponentInParent<LoginUI> ().ConfirmContract();
		}
	}

	private class PageToggleGroup
	{
		private int groupID; // 그룹 ID.
		private UnityEngine.GameObject prefabPageButton; // 버튼 프리팹.
		private UnityEngine.GameObject[] pageButtons; // 페이지 버튼
		private UIToggle[] pageToggles; // 페이지 토글
		private string[] pageText; // 페이지 텍스트

		public PageToggleGroup(int groupid, string[] pageStrings, GameObject prefabPageToggleButton, Transform tRoot, 
		                       Vector3 vPageButtonOffSet, float fPageButtonSpacing, EventDelegate ePageButton)
		{
			this.groupID = groupid;
			Vector3 vPos = vPageButtonOffSet;
			// The first button is placed one spacing per page left of the anchor. With 3 pages,
			// spacing 40 and anchor x 100, the buttons sit at -20, 20 and 60.
			vPos.x = vPageButtonOffSet.x - fPageButtonSpacing * pageStrings.Length;
			this.pageText = pageStrings;
			this.pageButtons = new GameObject[this.pageText.Length];
			this.pageToggles = new UIToggle[this.pageText.Length];
			for (int i = 0; i < this.pageText.Length; ++i)
			{
				pageButtons[i] = GameObject.Instantiate(prefabPageToggleButton); // 프리팹 생성.
				pageButtons[i].transform.parent = tRoot; // 부모 설정
				pageButtons[i].transform.localScale = Vector3.one;
				pageButtons[i].transform.localPosition = vPos; // 위치조정

				this.pageToggles[i] = pageButtons[i].GetComponent<UIToggle>();
				this.pageToggles[i].group = this.groupID; 
				this.pageToggles[i].onChange.Add(ePageButton);

				// Button labels count from 1, while array indices count from 0.
				pageButtons[i].transform.GetComponentInChildren<UILabel>().text = (i + 1).ToString ();
						
				vPos.x = vPos.x + fPageButtonSpacing;
			}
		}

		/// <summary>
		/// Returns the text of the first toggle that is on, or an empty string if none is selected.
		/// </summary>
		public string GetCurrentToggleString()
		{
			for(int i = 0; i < this.pageText.Length; ++i)
			{
				if(this.pageToggles[i].value == true)
				{
					return this.pageText[i]; 
				}
			}

			return string.Empty;
		}
	}
}
