#region 사용하는 네임스페이스

using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

#endregion

public class PlayListWindow : MonoBehaviour
{
	#region 열거형

	private enum PlayListTap { NONE, PLAYLIST, MUSICLIST };

	#endregion

	#region [Field]
	#region 인스펙터 변수
	/// <summary> 선택중인 뮤직 정보</summary>
	public MusicInfo m_TempSelectMusic;

	/// <summary> 검색 창에 입력 된 텍스트</summary>
	public UIInput m_SearchInput;

	public UIButton m_UpButton;
	public UIButton m_DownButton;
	public UIButton m_DeleteButton;
	public UIButton m_RandomButton;
	public UIButton m_MuteButton;
	public UIButton m_SearchButton;
	public UIButton m_NewButton;
	public UIButton m_AllButton;

	public UIButton m_PlayListButton;
	public UIButton m_MusicListButton;

	/// <summary> 뮤직 리스트를 나타내는 PlayListWrap</summary>
	public PlayListWrap m_PlayListWrap;

	/// <summary> 풀 시간을 체크해서 BGM 혹은 미리듣기를 실행 할 AudioSource</summary>
	public AudioSource m_Audio;

	/// <summary> 드래그로 스크롤 할 때 드래그 될 Parent</summary>
	public Transform m_MusicScrollParent;

	public UIPanel m_MusicScrollPanel;

	#endregion

	#region private class변수
	/// <summary> 검색하고 있는 문자열 </summary>
	private string m_SearchStr;
	private bool m_OnSearch;

	/// <summary> 전체 선택 여부 </summary>
	private bool m_OnAllSelect;

	/// <summary> 랜덤 플레이 여부</summary>
	private bool m_OnRandom;

	/// <summary> 샘플 뮤직을 실행시킬지의 여부</summary>
	private bool m_isPlaySampleMusic;

	/// <summary> 윈도우가 그려지기 전 사운드매니저의 볼륨</summary>
	private float m_Volume;

	/// <summary> 샘플 곡을 실행하기 위해, 로드가 끝난 시점에서 재생하고 있던 곡과 다른지 확인하기 위한 문자열</summary>
	private string m_NextPlayTitle;

	/// <summary> 샘플 곡으로 재생된 곡</summary>
	private MusicInfo m_NowMusic;

	/// <summary> 뮤직 리스트 아이템 배열</summary>
	private PlayList_MusicItem[] m_ItemList;

	/// <summary> 체크박스 목록</summary>
	private BoxCollider[] m_LabelBoxList;
	#endregion

	#region private 변수(class아님)
	private MusicFilter m_MusicFilter = MusicFilter.ALL;

	#region ClipHierarchy
	private bool m_arrowIsActived;

	private PlayListTap m_CurrentTap;

	/// <summary> 곡의 상하로 정보가 빠집니다. 가라</summary>
	private Vector3 m_TopPositionScroll = new Vector3(172f, -63f, 0);

	/// <summary> 곡의 상하로 정보가 빠집니다. 가라</summary>
	private Vector3 m_UnderPositionScroll = new Vector3(172f, -123f, 0);

	/// <summary> 곡의 상하로 정보가 빠집니다. 가라</summary> X , Y, , w, h
	private Vector4 m_TopClipRange = new Vector4(-62, 34, 1260, 428);

	/// <summary> 곡의 상하로 정보가 빠집니다. 가라</summary>
	private Vector4 m_UnderClipRange = new Vector4(-62, 64, 1260, 368);
	#endregion

	private bool m_nowDownloading;
	private string m_strData;
	private string m_preData;
	#endregion
	#endregion

	#region Public Property
	/// <summary>검색하고 있는 문자열 반환 </summary>
	public string SearchStr
	{
		get
		{
			return m_SearchStr;
		}
	}

	/// <summary>현재 필터 반환 </summary>
	public MusicFilter Music_Filter
	{
		get
		{
			return m_MusicFilter;
		}
	}
	public int PlayListIndex { get; set; }

	#endregion

	#region [Function]
	#region Unity
	/// <summary>
	/// 윈도우시, 정렬을 위한 MusicInfo 정보 대입
	/// musicinfoList 정리 순서 Select_Active, ID순
	/// </summary>
	void Awake()
	{
		m_PlayListWrap.SortingArrow = transform.Find("MusicList/Label/Arrow").GetComponent<UISprite>();

		m_LabelBoxList = transform.Find("MusicList/Label").GetComponentsInChildren<BoxCollider>();

		List<MusicInfo> tInfoList = SoundManager.MusicInfoTable.GetMusicInfo();
		m_preData = PlayerPrefsManager.GetPlayListData();

		var maxPlayId = 0;



		// Saved data is "ID:PlayListID" pairs; songs listed there get their stored playlist
		// position.
		if (m_preData != null)
		{
			Dictionary<int, int> tDic = CustomFunction.StringToDictionary(m_preData);


			//serverDataSave가 있는 경우, 만약 없을 경우 전체경우는 늘 같은 IDValue여서, 추가된 곡을 안찾아준다.

			int count = tInfoList.Count;
			for (int i = 0; i < count; i++)
			{
				if (tDic.ContainsKey(tInfoList[i].ID))
				{
					tInfoList[i].SortingID = tInfoList[i].SortingID;
					tInfoList[i].PlayListID = tDic[tInfoList[i].ID];
					if (maxPlayId < tInfoList[i].PlayListID)
						maxPlayId = tInfoList[i].PlayListID;
				}
			}
		}

		// With no saved data, downloaded jukebox songs get descending IDs from the list count (for
		// 5 songs: 5, 4, 3…), so earlier entries rank higher.
		if (maxPlayId == 0 || m_preData == null)
		{
			PlayListIndex = tInfoList.Count;

			for (int i = 0; i < PlayListIndex; i++)
			{
				if (MyAssetBundleManager.Inst.CheckDownloaded(tInfoList[i].ABInfo) && tInfoList[i].IsPlayJukeBox)
				{
					tInfoList[i].SortingID = tInfoList[i].SortingID;
					tInfoList[i].PlayListID = PlayListIndex - i;
				}
			}
		}
		// Otherwise set to the largest saved ID.
		else
			PlayListIndex = maxPlayId;

		//List로부터 리턴받은 array에 순서값 잡음
		m_PlayListWrap.SetItemInfo(tInfoList);

		m_ItemList = GetComponentsInChildren<PlayList_MusicItem>();

		m_PlayListButton = this.transform.Find("PlayListTap").GetComponent<UIButton>();
		m_MusicListButton = this.transform.Find("MusicListTap").GetComponent<UIButton>();

		m_PlayListWrap.SortingArrow.alpha = 0;
	}

	void Start()
	{
		OnPlayList();
		SetMuteMusic();

		// 재생목록에서 랜덤 여부 가져와서 바인딩한 함수(상태가 변경됨)
		m_preRandomValue = (PlayerPrefsManager.GetShufflePlayListFlag() != 0);

		if (m_preRandomValue == true)
			OnRandomMusicList();
	}

	void OnDestroy()
	{
		// 음악 파일 Unload
		if (m_isPlaySampleMusic)
		{
			if (m_NowMusic != null)
			{
				AssetBundleLoader.Inst.UnloadAsset(m_NowMusic.ABInfo);
				m_NowMusic = null;
			}

			SoundManager.Inst.SetBGMVolume = m_Volume;
			m_isPlaySampleMusic = false;
		}

		if (m_nowDownloading == true)
		{
			StopAllCoroutines();
			NetLoading.Inst.EndLoadingImmediately(false);
		}

		// Volume ends at 0 or 1 from the mute flag, whatever happened in the window.
		if (SoundManager.Inst.IsMute == true)
			SoundManager.Inst.SetBGMVolume = 0f;
		else
			SoundManager.Inst.SetBGMVolume = 1f;
	}
	#endregion

	#region Public
	/// <summary>
	/// 플레이 리스트 텝으로 변경
	/// </summary>
	public void OnPlayList()
	{
		if (m_CurrentTap == PlayListTap.PLAYLIST)
			return;

		m_CurrentTap = PlayListTap.PLAYLIST;

		m_PlayListButton.normalSprite = "wsetting_music_tab_05playlist_on";
		m_MusicListButton.normalSprite = "wsetting_music_tab_06musiclist_off";

		NGUITools.SetActive(m_UpButton.gameObject, true);
		NGUITools.SetActive(m_DownButton.gameObject, true);
		NGUITools.SetActive(m_DeleteButton.gameObject, true);
		NGUITools.SetActive(m_RandomButton.gameObject, true);
		NGUITools.SetActive(m_MuteButton.gameObject, true);
		NGUITools.SetActive(m_SearchButton.gameObject, false);
		NGUITools.SetActive(m_NewButton.gameObject, false);
		NGUITools.SetActive(m_AllButton.gameObject, false);

		m_MusicScrollParent.localPosition = m_TopPositionScroll;
		m_MusicScrollPanel.baseClipRegion = m_TopClipRange;

		m_PlayListWrap.SetFilter(MusicFilter.SELECT);

		for (int i = 0; i < m_ItemList.Length; ++i)
			m_ItemList[i].SetActiveChecker(false);

		for (int i = 0; i < m_LabelBoxList.Length; ++i)
			m_LabelBoxList[i].gameObject.SetActive(false);

		// The sort arrow is hidden on the playlist tab and remembered so OnMusicList can show it
		// again.
		if (m_PlayListWrap.SortingArrow.alpha == 1)
		{
			m_PlayListWrap.SortingArrow.alpha = 0;

			m_arrowIsActived = true;
		}
	}

	/// <summary>
	/// 뮤직 리스트 텝으로 변경
	/// </summary>
	public void OnMusicList()
	{
		if (m_CurrentTap == PlayListTap.MUSICLIST)
			return;

		m_CurrentTap = PlayListTap.MUSICLIST;

		m_PlayListButton.normalSprite = "wsetting_music_tab_05playlist_off";
		m_MusicListButton.normalSprite = "wsetting_music_tab_06musiclist_on";

		NGUITools.SetActive(m_UpButton.gameObject, false);
		NGUITools.SetActive(m_DownButton.gameObject, false);
		NGUITools.SetActive(m_DeleteButton.gameObject, false);
		NGUITools.SetActive(m_RandomButton.gameObject, false);
		NGUITools.SetActive(m_MuteButton.gameObject, false);
		NGUITools.SetActive(m_SearchButton.gameObject, true);
		NGUITools.SetActive(m_NewButton.gameObject, true);
		NGUITools.SetActive(m_AllButton.gameObject, true);

		m_MusicScrollParent.localPosition = m_UnderPositionScroll;
		m_MusicScrollPanel.baseClipRegion = m_UnderClipRange;

		if (m_MusicFilter == MusicFilter.SEARCH)
			m_PlayListWrap.SetFilter(m_SearchStr);
		else
			m_PlayListWrap.SetFilter(m_MusicFilter);

		for (int i = 0; i < m_ItemList.Length; ++i)
			m_ItemList[i].SetActiveChecker(true);

		for (int i = 0; i < m_LabelBoxList.Length; ++i)
			m_LabelBoxList[i].gameObject.SetActive(true);

		if (m_arrowIsActived == true)
		{
			m_PlayListWrap.SortingArrow.alpha = 1;

			m_arrowIsActived = false;
		}
	}

	/// <summary>
	/// 뮤직 리스트의 아이템을 누르면 해당 곡의 정보를 받아, 미리듣기를 시도합니다.
	/// </summary>
	public void SelectMusic(MusicInfo info)
	{
		// 음악 재생중이 아니라면 해당 음악이 로드됐을 때 바로 재생시키는 팝업으로 진입
		if (!m_isPlaySampleMusic)
		{
			// The BGM volume is saved only on the first preview, so later previews cannot
			// overwrite it with 0.
			m_Volume = SoundManager.Inst.BGMVolume;
			SoundManager.Inst.SetBGMVolume = 0;
			m_isPlaySampleMusic = true;
		}

		// Selecting the already loaded song reloads nothing; only the latest requested title is
		// played when the load completes.
		if (m_NowMusic == null || m_NowMusic.AssetName != info.AssetName)
		{
			m_NextPlayTitle = info.Title;
			AssetBundleLoader.Inst.LoadAudioClip(info, info.Title, AssetLoad);
		}

		m_TempSelectMusic = info;
	}

	/// <summary>
	/// 에셋번들을 통해 음악 파일이 로드된 시점, 파일을 재생합니다.
	/// </summary>
	private void AssetLoad(AudioClip _clip, MusicInfo _info)
	{
		if (_info == null)
		{
			Debug.LogError("PlayListWindow.AssetLoad() _info is null");
			return;
		}

		// A stale load (another song picked meanwhile, or preview ended) is unloaded rather than
		// played.
		if (m_NextPlayTitle == _info.Title && m_isPlaySampleMusic == true)
		{
			// m_Audio에 곡이 꽂히기 전에 Unload 처리를 해야 Exception이 안남.
			if (m_NowMusic != null)
			{
				AssetBundleLoader.Inst.UnloadAsset(m_NowMusic.ABInfo);
			}

			m_NowMusic = _info;

			if (m_Audio == null)
			{
				Debug.LogError("PlayListWindow.AssetLoad() m_Audio is null");
				return;
			}

			m_Audio.clip = _clip;
			m_Audio.Play();
		}
		else
		{
			AssetBundleLoader.Inst.UnloadAsset(_info.ABInfo);
		}
	}

	/// <summary>
	/// 위로 올리기 버튼
	/// </summary>
	public void OnUpMusic()
	{
		m_PlayListWrap.MoveUp();
	}

	/// <summary>
	/// 아래로 내리기 버튼
	/// </summary>
	public void OnDownMusic()
	{
		m_PlayListWrap.MoveDown();
	}

	/// <summary>
	/// 삭제하기 버튼
	/// </summary>
	public void OnDeleteMusic()
	{
		m_PlayListWrap.DeleteCurrentMusic();
	}

	/// <summary>
	/// 랜덤 플레이 버튼
	/// </summary>
	public void OnRandomMusicList()
	{
		m_OnRandom = !m_OnRandom;

		if (m_OnRandom == true)
			m_RandomButton.normalSprite = "wsetting_song_tab_05shuffle_on";
		else
			m_RandomButton.normalSprite = "wsetting_song_tab_05shuffle_off";
	}

	/// <summary>
	/// 음소거 버튼
	/// </summary>
	public void OnMuteMusic()
	{
		// During a preview, the BGM stays at 0; only the preview source's volume follows the mute
		// flag.
		SoundManager.Inst.IsMute = !SoundManager.Inst.IsMute;

		// 미리 듣기 중이 아니면 BGM 음소거
		if (m_isPlaySampleMusic == false)
		{
			if (SoundManager.Inst.IsMute == true)
				SoundManager.Inst.SetBGMVolume = 0f;
			else
				SoundManager.Inst.SetBGMVolume = 1f;
		}

		SetMuteMusic();
	}

	private void SetMuteMusic()
	{
		if (SoundManager.Inst.IsMute == true)
		{
			m_MuteButton.normalSprite = "wsetting_song_tab_11mute_on";
			m_Audio.volume = 0f;
		}
		else
		{
			m_MuteButton.normalSprite = "wsetting_song_tab_11mute_off";
			m_Audio.volume = 1f;
		}
	}

	/// <summary>
	/// 검색 텝으로 변경합니다.
	/// </summary>
	public void OnSearchMusicList()
	{
		if (m_MusicFilter == MusicFilter.SEARCH)
		{
			SetFilterButton(MusicFilter.ALL);
			m_PlayListWrap.SetFilter(m_MusicFilter);

			return;
		}

		// 입력 창 Selected
		m_SearchInput.isSelected = true;
	}

	/// <summary>
	/// 검색창에서 입력이 감지됐을 때 처리
	/// </summary>
	public void OnSearchMusic()
	{
		// Unchanged text does nothing, so repeated input events do not refilter.
		if (m_SearchInput.value == m_SearchStr)
			return;

		SetFilterButton(MusicFilter.SEARCH);

		m_SearchStr = m_SearchInput.value;
		m_PlayListWrap.SetFilter(m_SearchStr);
	}

	/// <summary>
	/// NEW 버튼
	/// </summary>
	public void OnNewList()
	{
		if (m_MusicFilter == MusicFilter.NEW)
		{
			SetFilterButton(MusicFilter.ALL);
			m_PlayListWrap.SetFilter(m_MusicFilter);
		}
		else
		{
			SetFilterButton(MusicFilter.NEW);
			m_PlayListWrap.SetFilter(m_MusicFilter);
		}
	}

	/// <summary>
	/// 전체 체크/취소
	/// </summary>
	public void OnAllCheckMusicList()
	{
		m_OnAllSelect = !m_OnAllSelect;

		if (m_OnAllSelect == true)
		{
			m_AllButton.normalSprite = "wsetting_song_tab_09all_on";
			m_PlayListWrap.SelectAll(true);
		}
		else
		{
			m_AllButton.normalSprite = "wsetting_song_tab_09all_off";
			m_PlayListWrap.SelectAll(false);
		}
	}

	public void AllCheckMusicList(bool isAll)
	{
		m_OnAllSelect = isAll;

		if (m_OnAllSelect == true)
			m_AllButton.normalSprite = "wsetting_song_tab_09all_on";
		else
			m_AllButton.normalSprite = "wsetting_song_tab_09all_off";
	}

	/// <summary>
	/// 필터에 따라 버튼의 디자인을 바꿉니다.
	/// </summary>
	private void SetFilterButton(MusicFilter _Filter)
	{
		// Turns off the old filter's button before turning on the new one; ALL has no button
		// sprite of its own.
		if (m_MusicFilter == _Filter)
			return;
		switch (m_MusicFilter)
		{
			case MusicFilter.SEARCH:
				m_SearchButton.normalSprite = "wsetting_song_tab_01search_off";
				break;
			case MusicFilter.NEW:
				m_NewButton.normalSprite = "wsetting_song_tab_02new_off";
				break;
		}

		switch (_Filter)
		{
			case MusicFilter.SEARCH:
				m_SearchButton.normalSprite = "wsetting_song_tab_01search_on";
				break;
			case MusicFilter.NEW:
				m_NewButton.normalSprite = "wsetting_song_tab_02new_on";
				break;
		}


		m_MusicFilter = _Filter;
	}

	private bool m_preRandomValue;
	/// <summary>
	/// 확인 버튼
	/// </summary>
	public void OnConfirm()
	{
		#region 새 리스트로 변경
		List<MusicInfo> tTempList = m_PlayListWrap.MusicInfoList;

		StringBuilder builder = new StringBuilder();

		int tCount = tTempList.Count;

		//PlayListChange된 data만 저장
		for (int i = 0; i < tCount; i++)
		{
			// Songs whose ID still equals SortingID are left out of the saved string, and an empty
			// string is treated as nothing selected.
			if (tTempList[i].ID != tTempList[i].SortingID)
			{
				builder.AppendFormat("{0}:{1},", tTempList[i].ID, tTempList[i].PlayListID);
			}
		}
        #endregion
        var tempData = builder.ToString();

        if (tempData != string.Empty)
        {
            m_strData = tempData;

            bool isNeedNumber = false;

            //PlayListChange된 data가 필요한 data인지 체크. 
            for (int i = 0; i < tCount; ++i)
            {
                // Any saved song not yet downloaded sends the user to the download prompt instead
                // of saving.
                if (tTempList[i].ID != tTempList[i].SortingID && (!MyAssetBundleManager.Inst.CheckDownloaded(tTempList[i].ABInfo)))
                {
                    isNeedNumber = true;
                    break;
                }
            }

            // 인게임에서는 선택할 수 없는 경고 팝업이 뜸;

            if (SceneManager.InGameMode == true)
            {
                UIManager.Inst.Popup_Message(TextEnum.CantnotUse_Ingame);
                CloseWindow();
                return;

            }
            if (isNeedNumber == true) // 서버로부터 받았으나 다운로드 안된 항목이 사용하려는 곡의 존재시
            {
                UIManager.Inst.Popup_YesOrNo(TextEnum.ExistNotDownloadedMusic, IsResourcesDownload, YesNoPopup_ButtonType.Normal);
                return;
            }
            else // 정상적인 Playlist가 작성되었을 경우
            {
                PlayerPrefsManager.SetShufflePlayList(m_OnRandom);
                // The trailing comma is removed before comparing with the stored string, which has
                // none.
                m_strData = m_strData.TrimEnd(',');
                //랜덤을 바꾼건지 , 정보가 2개 있으니 체크해서 나오게
                if (m_preData != m_strData || m_OnRandom == true || m_preRandomValue != m_OnRandom)
                {
                    PlayerPrefsManager.SetPlayListData(m_strData);

                    RefreshPlayList();
                }
                else
                {
                    //데이터 변화가 없는 상황에서 다른 음악을 선택해서 들었을 경우.
                    if (m_isPlaySampleMusic == true && m_NowMusic != SoundManager.JukeBox.GetNowMusic())
                    {
                        RefreshPlayList();
                    }
                }
            }
        }
        else // 선택된 곡이 없는 경우
        {
            UIManager.Inst.Popup_Message(TextEnum.Error_NoneSelect);
            return;
        }
		CloseWindow();
	}

	/// <summary>
	/// 다운로드 안된 곡들이 남아있다면 다운로드
	/// </summary>
	/// <param name="isYes"></param>
	private void IsResourcesDownload(bool isYes)
	{
		if (isYes)
		{
			PlayerPrefsManager.SetShufflePlayList(m_OnRandom);
			m_strData = m_strData.TrimEnd(',');

			StartCoroutine(this.Co_WaitForDownload());
		}
	}

	/// <summary>
	/// 리스트 다운로드 대기 중 변경
	/// </summary>
	/// <returns></returns>
	private IEnumerator Co_WaitForDownload()
	{
		m_nowDownloading = true;
		NetLoading.Inst.StartLoading();

		List<MusicInfo> list = m_PlayListWrap.MusicInfoList;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].ID != list[i].SortingID && (!MyAssetBundleManager.Inst.CheckDownloaded(list[i].ABInfo)))
			{
				AssetBundleLoader.Inst.LoadAudioClip_NoPlay(list[i], list[i].Title);

				// Waits for each download to finish before starting the next; a download that
				// never completes keeps the loading screen up.
				while (!MyAssetBundleManager.Inst.CheckDownloaded(list[i].ABInfo))
					yield return Yielders.EndOfFrame;
			}
		}

		NetLoading.Inst.EndLoadingImmediately(false);
		// The list is saved only after every missing song has finished downloading.
		PlayerPrefsManager.SetPlayListData(m_strData);
		m_nowDownloading = false;

		RefreshPlayList();
		CloseWindow();
	}

	/// <summary>
	/// 취소 버튼
	/// </summary>
	public void OnCancel()
	{
		CloseWindow();
	}

	/// <summary>
	/// 팝업 창을 닫습니다.
	/// </summary>
	private void CloseWindow()
	{
		SceneManager.Inst.RemoveUI_AddScene(UITYPE.PLAYLIST_UI);
	}

	/// <summary>
	/// 변경된 플레이리스트로의 리프레시 및 플레이
	/// </summary>
	private void RefreshPlayList()
	{
		// Both calls receive the preview song, which is null if nothing was previewed.
		SoundManager.JukeBox.ResetPlayList(m_NowMusic);
		SoundManager.JukeBox.PlayFromPlayList(m_NowMusic);
	}
	#endregion
	#endregion
}
