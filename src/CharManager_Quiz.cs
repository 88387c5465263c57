/*
 * Spawns and manages the characters, desks and spotlight for a quiz match, then drives their
 * result displays round by round. SetInfo must run before Init, because Init picks the floor
 * prefab from the user count SetInfo records. Init then starts the InitializProcess coroutine,
 * which loads each desk skin one at a time and builds every character through AddChar. Users are
 * found through two maps: m_User maps a uid to its UserInfo, and m_CharData maps that user's slot
 * number to its CharData. scoreSort holds the same CharData objects and is re-sorted by gold in
 * SettingResult, so the rank, chance and focus methods depend on the last result applied.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//인원수에 맞는 자리 하나씩 미리 설정함.
//테이블도 생성.
public class CharManager_Quiz : MonoBehaviour
{
	protected Transform[] m_CharPos;			//캐릭터가 십자 어디 위치할것인지.

	/// <summary>
	/// Starts true in Awake and turns false only at the end of InitializProcess, once every
	/// character reports it has finished loading.
	/// </summary>
	public bool Loading { get; private set; }	//대기방에서 준비중인지 체크용.

	//NetworkingData
	//networking에서 ui refresh를 시킬때, 유저를 조회할때 쓰임.
	private Dictionary<uint, UserInfo> m_User = new Dictionary<uint, UserInfo>();


	/// <summary>
	/// Keyed by slot number, not uid; callers go from uid to m_User[uid].m_SlotNum and then to this
	/// map.
	/// </summary>
	private Dictionary<int, CharData> m_CharData = new Dictionary<int, CharData>();
	private Dictionary<int, bool> m_checkObject = new Dictionary<int, bool>();
	/// <summary>
	/// In QUIZ_KING each user gets a desk keyed by loop index; in team mode a team shares one desk
	/// keyed by the team value cast to int.
	/// </summary>
	private Dictionary<int, GameObject> m_Table = new Dictionary<int, GameObject>();
	private Transform m_tfFloor = null;

	/// <summary>
	/// Asset bundle infos recorded as desk models and textures finish loading, so OnDestroy can
	/// release each one through the matching unload call.
	/// </summary>
	private List<ABInfo> m_AssetLoadData = new List<ABInfo>();

	public bool isMaster { get; private set; }
	public GAMEMODE GameMode { get; private set; }
    public int UserCount {
		get {
			return m_User == null ? 0 : m_User.Count;
		} 
	}

	private QuizSpotlightCtrl quizSpotlightCtrl;

	/// <summary>
	/// Captured once in SetInfo and not changed when users leave, so the floor layout Init chooses
	/// reflects the starting head count.
	/// </summary>
	private int startUserCount;
	public class CharData
	{
		public GameObject charObj;
		public QuizCharacter character;

		public UserInfo userInfo;
		public CharInfo charInfo;
		public CharCtrl charCtrl;
		public CharNameTag nameTag;
		public QuizTableUI tableUI;
		public int slotNum;
		public uint amountGold;
	}

	/// <summary>
	/// Insertion order until the first SettingResult; after that, sorted by gold descending with
	/// ties broken by ascending slot, which GetRank and the chance and focus methods rely on.
	/// </summary>
	List<CharData> scoreSort = new List<CharData>();
	private void Awake()
	{
		Loading = true;
		isMaster = false;

		// Subscriptions made here are undone in OnDestroy, so the hub never calls into a destroyed
		// manager.
		EventHub.Inst.OnRemoveUser += RemoveUser;
		EventHub.Inst.OnEmotion += Emotion;
	}

	private void OnDestroy()
	{
		EventHub.Inst.OnRemoveUser -= RemoveUser;
		EventHub.Inst.OnEmotion -= Emotion;


		if (quizSpotlightCtrl != null)
		{
			Destroy(quizSpotlightCtrl.gameObject);
		}

		//table destory.
		if (m_tfFloor != null)
		{
			Destroy(m_tfFloor.gameObject);
		}

		// Characters are reparented under their desk's main object in AddChar, so the desk and
		// character objects are destroyed separately here.
		foreach (var item in m_CharData)
		{
			Destroy(item.Value.charObj);
		}

		foreach (var item in m_Table)
		{
			if (item.Value != null)
			{
				Destroy(item.Value);
			}
			else
			{
				continue;
			}
		}

		for (int i = 0; i < m_AssetLoadData.Count; ++i)
		{
			if (m_AssetLoadData[i].isDecrypted)
			{
				AssetBundleLoader.Inst.UnloadDecryptedAsset(m_AssetLoadData[i]);
			}
			else
			{
				AssetBundleLoader.Inst.UnloadAsset(m_AssetLoadData[i]);
			}
		}
	}

	void RemoveUser(uint _uid)
	{
		// For an unknown uid this logs an error and returns null, and nothing else happens.
		CharData charData = GetCharacterData(_uid);

		if (charData != null)
		{
			// If the leaving user held master, the flag passes to the first non-master user in
			// m_User enumeration order, and the handoff is announced. The leaving user is still in
			// the map at this point but is skipped because it is a master.
			if (m_User[_uid].m_isMaster)
			{
				List<UserInfo> users = new List<UserInfo>(m_User.Values);
				for (int i = 0; i < users.Count; ++i)
				{
					if (users[i].m_isMaster)
						continue;

					users[i].m_isMaster = true;
					EventHub.NextMaster_Ingame(users[i].m_UID);
					break;
				}
			}


			Destroy(charData.charObj);

			// The slot is read before m_User.Remove, because the slot is the key needed to clear
			// the desk link and the m_CharData entry.
			int slot = m_User[_uid].m_SlotNum;

			m_CharData[slot].tableUI.RemoveCharacter(_uid);
			m_User.Remove(_uid);
			m_CharData.Remove(slot);
			scoreSort.Remove(charData);
		}
	}
	public void Reset()
    {
		for (int i = 0; i < scoreSort.Count; ++i)
        {
			CharData charData = scoreSort[i];
			charData.tableUI.Hide();
		}
    }

	public CharData GetCharacterData(uint uid)
	{
		// The error log here doubles as the not-found signal for RemoveUser, which checks the null
		// return.
		if (m_User.ContainsKey(uid) == false)
		{
			Debug.LogError("Quiz Not UserID : " + uid);
			return null;
		}
		int slotNum = m_User[uid].m_SlotNum;

		return m_CharData[slotNum];
	}
	public void SetInfo(bool _isMaster, Dictionary<uint, UserInfo> _UserDic)
    {
		SetMaster(_isMaster);
		// Copies the dictionary so later changes to the caller's map do not change m_User, but the
		// UserInfo objects themselves are shared.
		m_User = new Dictionary<uint, UserInfo>(_UserDic);

		startUserCount = m_User.Count;
	}
	public void SetMaster(bool _isMaster)
    {
		isMaster = _isMaster;
    }

	public CharData GetRank(int rank)
	{
		// Ranks are 1-based, so the valid range is 1 to scoreSort.Count. For example, rank 1
		// returns scoreSort[0], the highest gold after the last sort.
		if (scoreSort.Count < rank || rank <= 0)
		{
			Debug.LogError("CharManager_Quiz GetRank Index!! : " + rank);
			return null;
		}
		return scoreSort[rank - 1];
	}
	public void Init(GAMEMODE gameMode, UIAtlas atlas)
    {
		GameMode = gameMode;
		bool isShadow = (PlayerPrefs.GetInt("ShadowPlayer") == 1 ? true : false);

		if (m_tfFloor != null)
		{
			Destroy(m_tfFloor.gameObject);
		}

		//Table Load
		string tableKey = "Quiz/";
		// QUIZ_KING picks the layout by the parity of the starting count, so 5 users get the _5
		// floor and 6 get the _6 floor. Other modes pick _6 above four users and _4 otherwise, so
		// 4 users get _4.
		if (GameMode == GAMEMODE.QUIZ_KING)
		{
			if (startUserCount % 2 == 0)
			{
				tableKey += "M_S_Dummy_QZ_6";
			}
			else
			{
				tableKey += "M_S_Dummy_QZ_5";
			}
		}
		else
		{
			if (startUserCount > 4)
			{
				tableKey += "M_S_Dummy_TQ_6";
			}
			else
			{
				tableKey += "M_S_Dummy_TQ_4";
			}
		}

		m_tfFloor = Instantiate(Resources.Load<GameObject>(tableKey)).transform;
		quizSpotlightCtrl = Instantiate(Resources.Load<GameObject>("Quiz/" + "QuizSpotligth")).GetComponent<QuizSpotlightCtrl>();

		StartCoroutine(InitializProcess(atlas));
	}

	/// <summary>
	/// The floor prefab's children give the seats. In QUIZ_KING every child is a character seat
	/// with a desk built on it. In team mode, children whose name contains "Char" are seats and the
	/// rest are team desk spots, used in order as new teams appear.
	/// </summary>
	IEnumerator InitializProcess(UIAtlas atlas)
	{
		Object loadObj = Resources.Load<GameObject>("Quiz/Table_Frame"); //Table_Frame

		List<Transform> charList = new List<Transform>();
		List<Transform> tableList = new List<Transform>();
		for (int i = 0; i < m_tfFloor.childCount; ++i)
		{
			Transform m_CharPos = m_tfFloor.GetChild(i);
			if (GameMode == GAMEMODE.QUIZ_KING)
            {
				charList.Add(m_CharPos);
			}
			else
            {
				if (m_CharPos.name.Contains("Char"))
				{
					charList.Add(m_CharPos);
				}
				else
                {
					tableList.Add(m_CharPos);
				}
			}

		}

		int teamIndex = 0;

		QuizTableUI m_QuizTable = null;
		List<UserInfo> userInfos = new List<UserInfo>(m_User.Values);
		if(GameMode == GAMEMODE.QUIZ_TEAM) //팀전은 슬롯 순서가 제각각으로 돌아가서 소팅 확실하게 해야 함.
        {
			userInfos.Sort(TeamSlotSort);
        }

		// Seat i goes to the i-th user, so the floor needs at least as many seat children as there
		// are users.
		for (int i = 0; i < userInfos.Count; ++i)
		{
			Transform m_CharPos = charList[i];
			if (GameMode == GAMEMODE.QUIZ_KING)
			{
				GameObject tableObj = Instantiate(loadObj) as GameObject;
				m_QuizTable = tableObj.GetComponentInChildren<QuizTableUI>();
				m_QuizTable.Initialize(tableObj, atlas); //유닛 세팅을.. 여기서 하면 됨. 자리는 이미 지정되어 있으니까..

				tableObj.transform.position = m_CharPos.position;
				Vector3 rot = tableObj.transform.eulerAngles;
				rot.y = m_CharPos.eulerAngles.y;
				tableObj.transform.eulerAngles = rot;

				m_QuizTable.SetPosition();
				m_Table.Add(i, tableObj);

				int accNum = GameDefine.QuizTable_DefaultID;
				FigureChar figureChar = userInfos[i].GetFigureChar();
				// A user with no Table accessory falls back to the default desk ID.
				if (figureChar.m_Acc.ContainsKey(ACCESSORY_TYPE.Table))
				{
					accNum = figureChar.m_Acc[ACCESSORY_TYPE.Table].ID;
				}

				bool isLoaded = false;
				AccessoryInfo info = ItemManager.Item.GetAccItem(accNum);
				AssetBundleLoader.Inst.LoadEncryptedAsset(info.ABInfo, info.ID, (GameObject go, int id) =>
                {
					m_AssetLoadData.Add(info.ABInfo);
					go.transform.SetParent(tableObj.transform, false);

					go.transform.localRotation = Quaternion.Euler(90, 0, 0);
					go.transform.localPosition = Vector3.zero;

					ABInfo texAbInfo = TableManager.Inst.GetSharedTextureABInfo(info.AssetName + "_1");
					int textureID = AssetBundleLoader.Inst.ID;
					AssetBundleLoader.Inst.LoadSharedTexture(texAbInfo, textureID, null, go.name, (Material mat, Texture _tex, int _id, string _objectName) =>
                    {
						tableObj.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", _tex);
						m_AssetLoadData.Add(texAbInfo);
						isLoaded = true;
					});

				});

				// Waits until the nested texture callback sets isLoaded, so desks finish one at a
				// time. Loading stays true while any desk texture is still pending.
				while (isLoaded == false)
				{
					yield return null;
				}
			}

			else
			{
				int teamType = (int)userInfos[i].m_Team;
				// Only the first member of each team builds a desk. Later members reuse it through
				// the else branch, so teammates share one QuizTableUI.
				if (m_Table.ContainsKey(teamType) == false)
				{
					GameObject tableObj = Instantiate(loadObj) as GameObject;
					m_QuizTable = tableObj.GetComponentInChildren<QuizTableUI>();
					m_QuizTable.Initialize(tableObj, atlas); //유닛 세팅을.. 여기서 하면 됨. 자리는 이미 지정되어 있으니까..

					tableObj.transform.position = tableList[teamIndex].position;
					Vector3 rot = tableObj.transform.eulerAngles;
					rot.y = tableList[teamIndex].eulerAngles.y;
					tableObj.transform.eulerAngles = rot;

					m_QuizTable.SetPosition();
					m_Table.Add(teamType, tableObj);

					teamIndex += 1;

					int accNum = 2613;
					// TeamSlotSort groups users by team, so userInfos[i + 1] is read as the
					// partner whose desk skin competes with this one when it is on the same team.
					// A user alone on a team competes only with their own skin.
					UserInfo partner = (i + 1 < userInfos.Count && userInfos[i + 1].m_Team == userInfos[i].m_Team) ? userInfos[i + 1] : userInfos[i];
					accNum = GetTeamTableID(userInfos[i], partner);
					bool isLoaded = false;
					AccessoryInfo info = ItemManager.Item.GetAccItem(accNum);
					AssetBundleLoader.Inst.LoadEncryptedAsset(info.ABInfo, info.ID, (GameObject go, int id) =>
					{
						m_AssetLoadData.Add(info.ABInfo);
						go.transform.SetParent(tableObj.transform, false);

						go.transform.localRotation = Quaternion.Euler(90, 0, 0);
						go.transform.localPosition = Vector3.zero;

						ABInfo texAbInfo = TableManager.Inst.GetSharedTextureABInfo(info.AssetName + "_1");
						int textureID = AssetBundleLoader.Inst.ID;
						AssetBundleLoader.Inst.LoadSharedTexture(texAbInfo, textureID, null, go.name, (Material mat, Texture _tex, int _id, string _objectName) =>
						{
							tableObj.GetComponentInChildren<MeshRenderer>().material.SetTexture("_MainTex", _tex);
							m_AssetLoadData.Add(texAbInfo);
							isLoaded = true;
						});

					});

					while (isLoaded == false)
					{
						yield return null;
					}
				}
				else
				{
					// Later teammates link to the desk already built for their team.
					m_QuizTable = m_Table[teamType].GetComponentInChildren<QuizTableUI>();
				}

			}

			AddChar(userInfos[i], m_CharPos, m_QuizTable);
		}

		// PosIndex numbers characters from 1 in m_CharData enumeration order. The coroutine then
		// waits frame by frame until each character's NowLoading clears.
		List<CharData> checkLoad = new List<CharData>(m_CharData.Values);
		for (int i = 0; i < checkLoad.Count; ++i)
		{
			checkLoad[i].charInfo.PosIndex = i + 1;

			while (checkLoad[i].charInfo.NowLoading)
			{
				yield return Yielders.EndOfFrame;
			}
		}

		Loading = false;
	}

	/// <summary>
	/// Orders users by team first and then by slot within a team, so teammates are adjacent. The
	/// desk code depends on this adjacency when it reads userInfos[i + 1] as the partner.
	/// </summary>
	int TeamSlotSort(UserInfo a, UserInfo b)
	{
		if (a.m_Team != b.m_Team)
		{
			return a.m_Team.CompareTo(b.m_Team);
		}
		else
		{
			return a.m_SlotNum.CompareTo(b.m_SlotNum);
		}
	}

	/// <summary>
	/// Each side starts at the default team desk ID and takes its TeamTable accessory when it has
	/// one. If neither ID is 2613 or 2614, the higher-IQ owner's ID wins, and ties go to A. If only
	/// one side avoids those two values, that side wins; if both hold them, the default is
	/// returned. For example, A=2613 and B=3002 gives 3002.
	/// </summary>
	int GetTeamTableID(UserInfo ui_a, UserInfo ui_b)
    {
		FigureChar a = ui_a.GetFigureChar();
		FigureChar b = ui_b.GetFigureChar();
		int TableA, TableB;

		//잘못된 데이터 들어온 경우를 대비. ex. userInfo에서 table을 등록할때는 0이 들어갔어도, 게임에서 사용하는 accNum은 0이 essential로 할당 되지 않음.
		TableA = TableB = GameDefine.QuizTeabTable_DefaultID; 
		if (a.m_Acc.ContainsKey(ACCESSORY_TYPE.TeamTable))
		{
			TableA = a.m_Acc[ACCESSORY_TYPE.TeamTable].ID;
		}
		if (b.m_Acc.ContainsKey(ACCESSORY_TYPE.TeamTable))
		{
			TableB = b.m_Acc[ACCESSORY_TYPE.TeamTable].ID;
		}

        if (TableA != 2613 && TableA != 2614 && TableB != 2613 && TableB != 2614)
        {
			//수도권 테이블 아닌 경우 iq높은 게 탁월함.
			return ui_a.IQ < ui_b.IQ ? TableB : TableA;
        }
        else
        {
            if(TableA != 2613 && TableA != 2614)
            {
				return TableA;
            }
            else
            {
				if(TableB != 2613 && TableB != 2614)
                {
					return TableB;
                }
            }
        }

		//기본테이블로 리턴.
		return GameDefine.QuizTeabTable_DefaultID;
    }

	/// <summary>
	/// Builds a parent object named after the nickname, with a child "Character" that holds
	/// CharInfo and CharCtrl. It registers the result in m_CharData, scoreSort and the desk, then
	/// places the character on its seat.
	/// </summary>
	void AddChar(UserInfo _info, Transform tfTargetFloor, QuizTableUI tableUI)
	{
		//바론 기본 정보 셋팅.
		int slot = _info.m_SlotNum;

		GameObject charParentObj = new GameObject(_info.NickName);
		GameObject charObj = new GameObject("Character");
		charObj.transform.SetParent(charParentObj.transform, false);

		CharInfo charInfo = charObj.AddComponent<CharInfo>();
		CharCtrl charCtrl = charObj.AddComponent<CharCtrl>();

		charInfo.GetComponent<CharRnd>().SetSlotNumber(slot);
		charInfo.m_SlotNum = slot;

		charInfo.SetCollder(true);
		CustomFunction.InputCharInfo(charInfo, _info, true, false);

		CharData charData = new CharData();
		charData.charObj = charParentObj;
		charData.userInfo = _info;
		charData.charCtrl = charCtrl;
		charData.charInfo = charInfo;
		charData.slotNum = slot;
		charData.character = charParentObj.AddComponent<QuizCharacter>();

		// Dictionary.Add throws if two users share a slot number, so slots must be unique.
		m_CharData.Add(slot, charData);

		scoreSort.Add(charData);

		tableUI.AddLinkCharacter(_info.m_UID, charParentObj.transform);

		m_CharData[slot].tableUI = tableUI;



		CharNameTag nameTag = charObj.GetComponentInChildren<CharNameTag>();
		m_CharData[slot].nameTag = nameTag;

		//NameTag Depth Bonus
		var uipanel = charObj.GetComponentInChildren<SpeechBalloon>().GetComponent<UIPanel>();
		// The desk's right-answer panel takes the balloon panel's current depth, and the balloon
		// is then raised one above it so it draws on top.
		tableUI.SetRightanswerPanelDepth(uipanel.depth);
		uipanel.depth += 1;

		charParentObj.transform.position = tfTargetFloor.position;
		charParentObj.transform.rotation = tfTargetFloor.rotation;
		// The F3 and M3 figures have their inner object lifted by 0.65 units while the parent
		// stays on the seat.
		if (charInfo.Figure == FIGURE.F3
			|| charInfo.Figure == FIGURE.M3)
		{
			Transform t = charObj.transform;
			t.position += Vector3.up * 0.65f;
		}


		charData.character.SetData(charData);
		//결과창 세팅
		charParentObj.transform.SetParent(tableUI.mainObj.transform);
	}

	void Emotion(int _emotionID, uint _PlayUser, uint _targetUser)
    {
		// Emotions from users not in this match are ignored.
		if (m_User.ContainsKey(_PlayUser) == false)
		{
			return;
		}

		int slot = m_User[_PlayUser].m_SlotNum;
		CharData charData = m_CharData[slot];

		CharData targetCharData = null;
		// A target is resolved only when it is nonzero, differs from the player and is known;
		// otherwise the emotion plays with a null target.
		if (_targetUser != 0 && _PlayUser != _targetUser)
		{
			if (m_User.ContainsKey(_targetUser))
			{
				targetCharData = m_CharData[m_User[_targetUser].m_SlotNum];
			}
		}
		
		charData.character.PlayEmotion(_emotionID, targetCharData);
	}

	//Emotion 애니메이션 추가/제거
	public void SetEmotionEnable(bool isEnable, uint uid = 0)
    {
		// A uid of 0 applies the change to every character; any other uid applies it only to the
		// matching character.
		for(int i = 0; i < scoreSort.Count; ++i)
        {
			if(uid != 0 && scoreSort[i].charInfo.m_UID != uid)
            {
				continue;
            }
			scoreSort[i].character.SetEmotionActive(isEnable);
		}
    }

	/// <summary>
	/// When the chance succeeds, Target 1 collects everyone tied for the top gold and Target 2
	/// collects everyone tied for the bottom. Both rely on scoreSort being sorted descending. For
	/// example, golds 300, 300, 200 give the first two for Target 1 and the last one for Target 2.
	/// Target 3 takes everyone. The chance user is always included, and is the only entry on
	/// failure or for any other Target value.
	/// </summary>
	List<uint> FindChanceInclusionUser(QUIZ_CHANCE_DATA chanceData, uint chanceUID, bool isChnaceQuizSuccess)
    {
		List<uint> target = new List<uint>();

		if (isChnaceQuizSuccess)
        {
			uint bound;
			switch (chanceData.Target)
			{
				//1등 모두 칸스 타겟.
				case 1:
					bound = scoreSort[0].amountGold;

					for (int i = 0; i < scoreSort.Count; ++i)
					{
						CharData charData = scoreSort[i];

						if (bound > charData.amountGold)
							break;

						target.Add(charData.charInfo.m_UID);
					}
					break;
				//꼴등 모두 찬스 타겟.
				case 2:
					bound = scoreSort[scoreSort.Count - 1].amountGold;

					for (int i = scoreSort.Count - 1; i >= 0; --i)
					{
						CharData charData = scoreSort[i];

						if (bound < charData.amountGold)
							break;

						target.Add(charData.charInfo.m_UID);
					}
					break;
				//전체 유저
				case 3:
					for (int i = 0; i < scoreSort.Count; ++i)
					{
						target.Add(scoreSort[i].charInfo.m_UID);
					}
					break;
			}

		}

		if (!target.Contains(chanceUID))
		{
			target.Add(chanceUID);
		}


		return target;
    }

	void ResultEmotion(CharAni charAni, bool isSuccess)
    {
		// The integer Random.Range excludes its max, so the key is Success2, Success3, Fail2 or
		// Fail3.
		int randAni = UnityEngine.Random.Range(2, 4);
		string key = (isSuccess == false ? "Fail" : "Success") + randAni;
		charAni.PlayEmotion(key, -1);			
    }

	public void SettingSlotUserInfo(ResultSlot[] resultSlot)
	{
		// Matches each result slot to a character by slot number; slots with no match keep their
		// existing fields.
		for (int i = 0; i < resultSlot.Length; ++i)
		{
			ResultSlot slot = resultSlot[i];
			for (int k = 0; k < scoreSort.Count; ++k)
			{
				if (scoreSort[k].userInfo.m_SlotNum == slot.Slot)
				{
					slot.Name = scoreSort[k].userInfo.NickName;
					slot.Level = scoreSort[k].userInfo.IQ;
					slot.IsPlayer = scoreSort[k].userInfo.IsPlayer;
					break;
				}
			}
		}
	}

	public void SettingResult(string answer, QuizUserData[] userDatas, EQuizType type, EQuizCategory category, uint chanceID, uint chanceUID, bool isChnaceQuizSuccess, QuizRightAnswerPanel rightAnswer)
    {
		InGameManager_Quiz.instance.charManager.SettingTableHide();

		QUIZ_CHANCE_DATA chanceData = null;
		List<uint> target = null;
		// An unknown chance ID shows an error popup and returns before any desk or score is
		// updated. A chance that is not a question is treated as successful when picking targets.
		if (chanceID != 0)
		{
			if (TableManager.Inst.m_QuizChanceTable.ContainsKey((int)chanceID))
			{
				chanceData = TableManager.Inst.m_QuizChanceTable[(int)chanceID];
			}
			else
			{
				ErrorPopup.Popup("SettingResult QuizChanceTable Not ID : " + chanceID);
				return;
			}

			target = FindChanceInclusionUser(chanceData, chanceUID, (isChnaceQuizSuccess || !chanceData.isQuestion));
			
		}

		bool isPlayerChance = true;
		string ChanceResultSoundKey = string.Empty;

		for (int i = 0; i < userDatas.Length; ++i)
		{
			QuizUserData data = userDatas[i];		
			if (m_User.ContainsKey(data.UID) == false)
			{
				continue;
			}

			int slot = m_User[data.UID].m_SlotNum;
			CharData charData = m_CharData[slot];
			// Gold is stored before the final sort, so the ordering below uses this round's
			// totals.
			charData.amountGold = data.amountGold;

			//정답
			//------------------------------------------------------------------
			string rightAnswerIndex = data.rightAnswer;

			// Underscores are stripped from both strings. For objective quizzes, the user's answer
			// is converted into an index string against the correct answer.
			if (type != EQuizType.OX)			
			{
				answer = answer.Replace("_", string.Empty);
				rightAnswerIndex = rightAnswerIndex.Replace("_", string.Empty);

				if (type == EQuizType.OBJECTIVE && rightAnswerIndex != string.Empty)
				{
					rightAnswerIndex = CustomFunction.GetQuizIndexToString(rightAnswer.GetObjectiveIndex(answer, rightAnswerIndex));
				}
			}
			else
			{
				//기권자 X로.
				rightAnswerIndex = rightAnswerIndex == string.Empty ? (answer == "O" ? "X" : "O") : rightAnswerIndex;
			}


			charData.tableUI.SetAccumulateScore(charData.amountGold);
			// A chanceUID of 0 is an ordinary round: every user gets the answer, result, emotion,
			// and the correct or wrong sound for the local player only.
			if (chanceUID == 0)
			{
				charData.tableUI.RightanswerShow(data.UID, type, rightAnswerIndex, data.rank > 0, false);
				charData.tableUI.SetResult(data.rank, data.increaseGold, string.Empty);

				ResultEmotion(charData.charCtrl.m_AniCtrl, data.rank > 0);

				if (charData.userInfo.m_UID == PlayerInfo.Inst.m_UID)
				{
					InGameManager_Quiz.instance.ingameUI.PlaySound((data.rank <= 0 ? "QZ_Result_Wrong" : "QZ_Result_Correct"));
				}
			}
			else
			{
				if (chanceUID == charData.charInfo.m_UID)
				{
					if (type != EQuizType.OX)
					{
						charData.tableUI.RightanswerShow(data.UID, type, rightAnswerIndex, data.rank > 0, true);
					}
				}
				
				if (chanceData != null)
                {
					if (target.Contains(charData.charInfo.m_UID))
					{
						string icon = chanceData.IconName;
						// For Type 1 chances the icon name is cut at its last underscore, so
						// "a_b_c" becomes "a_b".
						if (chanceData.Type == 1)
						{
							icon = icon.Remove(icon.LastIndexOf("_"));
						}
						charData.tableUI.SetResult(0, data.increaseGold, icon);
					}
				}
                else if (chanceUID == charData.charInfo.m_UID)
                {
					charData.tableUI.SetResult(0, data.increaseGold, "chance_icon_fail");
				}

				// The chance owner's success needs a positive rank, a chance entry and a
				// question-type chance. The matching sound key is saved and played once after the
				// loop.
				if (chanceUID == charData.charInfo.m_UID)
				{
					bool isSuccess = (data.rank > 0 && chanceData != null && chanceData.isQuestion);
					ResultEmotion(charData.charCtrl.m_AniCtrl, isSuccess);
					ChanceResultSoundKey = isSuccess ? "QZ_Result_Correct" : "QZ_Result_Wrong";
				}
				else
				{
					if(data.increaseGold != 0)
                    {
						// A bystander whose gold changed reacts by the sign of the change. If that
						// bystander is the local player, their own sound plays and isPlayerChance
						// turns false so the chance sound is not also played.
						bool isGain = data.increaseGold > 0;
						ResultEmotion(charData.charCtrl.m_AniCtrl, isGain);
						if (charData.userInfo.m_UID == PlayerInfo.Inst.m_UID)
						{
							InGameManager_Quiz.instance.ingameUI.PlaySound((isGain == false ? "QZ_Result_Wrong" : "QZ_Result_Correct"));
							isPlayerChance = false;
						}
					}
                    else
                    {
						// In the team scene, a teammate with no gold change mirrors the chance
						// owner's outcome and overwrites the saved sound key with the same result.
						if(SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
                        {
							//팀원이면..
							if (charData.tableUI.isTeamUser(chanceUID))
							{
								bool isSuccess = (data.rank > 0 && chanceData != null && chanceData.isQuestion);
								ResultEmotion(charData.charCtrl.m_AniCtrl, isSuccess);
								ChanceResultSoundKey = isSuccess ? "QZ_Result_Correct" : "QZ_Result_Wrong";
							}
						}
					}
				}
			}
		}



		//ChanceResultSound.
		if (chanceUID != 0)
		{
			if (isPlayerChance)
			{
				InGameManager_Quiz.instance.ingameUI.PlaySound(ChanceResultSoundKey);
			}
		}


		// Sorts by gold descending with ties by ascending slot. For example, slot 2 at 100, slot 1
		// at 100 and slot 3 at 50 become slot 1, slot 2, slot 3.
		scoreSort.Sort((CharData x, CharData y) => 
        {
			return x.amountGold == y.amountGold ? x.userInfo.m_SlotNum.CompareTo(y.userInfo.m_SlotNum) : y.amountGold.CompareTo(x.amountGold);
		});

		var leftUser = scoreSort[0];
		var leftGold = leftUser.amountGold;

		//최소한 2명 이상이면 해야함. 또 최소한 한명은 골드를 벌어야 함.
		if(scoreSort.Count > 1 && leftGold > 0)
        {
			for (int i = 0; i < scoreSort.Count; ++i)
			{
				var user = scoreSort[i];
				user.tableUI.FirstLight(user.amountGold >= leftGold);
			}
		}
	}

	public Transform SetChanceFocusUser(uint UID, bool isChance)
	{
		if (m_User.ContainsKey(UID) == false)
		{
			Debug.LogError("Quiz Remove Not UserID : " + UID);
			return null;
		}

		int slot = m_User[UID].m_SlotNum;
		GameObject charObj = m_CharData[slot].charObj;
		Transform tf = charObj.transform;

		// Moving the desk to the TargetCamera layer and spotlighting the character marks the
		// chance focus. The false branch restores the Default layer and hides the spotlight.
		if (isChance)
		{
			NGUITools.SetLayer(m_CharData[slot].tableUI.mainObj, LayerMask.NameToLayer("TargetCamera"));
			quizSpotlightCtrl.ShowSpotlight(tf);

		}
		else
		{
			NGUITools.SetLayer(m_CharData[slot].tableUI.mainObj, LayerMask.NameToLayer("Default"));
			quizSpotlightCtrl.HideSpotlight();
		}

		return tf;
	}

	public void SettingDefaultCharacterAll()
    {
		// Undoes chance focus for every character, showing name tags and hiding the result desks.
		for (int i = 0; i < scoreSort.Count; ++i)
		{
			NGUITools.SetLayer(scoreSort[i].tableUI.mainObj, LayerMask.NameToLayer("Default"));
			quizSpotlightCtrl.HideSpotlight();

			scoreSort[i].nameTag.Hide(false);
			scoreSort[i].tableUI.Hide();
		}
    }

	/// <summary>
	/// The loop runs from last to first. Entry 0 has its desk moved to the origin with a fixed
	/// rotation, spotlighted and set to play "Fun", and optionally marked as winner. Every other
	/// desk is hidden.
	/// </summary>
	public void FirstUserCenterFocusUser(bool isWinner = false)
    {
		for (int i = scoreSort.Count - 1; i >= 0; --i)
		{
			if (i == 0)
            {
				var tableTransform = scoreSort[i].tableUI.mainObj.transform;
				tableTransform.position = Vector3.zero;
				tableTransform.localEulerAngles = new Vector3(-90, -180, 0);

				quizSpotlightCtrl.ShowSpotlight(tableTransform); ;
				NGUITools.SetLayer(scoreSort[i].tableUI.mainObj, LayerMask.NameToLayer("TargetCamera"));
				scoreSort[i].charCtrl.m_AniCtrl.PlayEmotion("Fun", -1);
				if (isWinner)
                {
					scoreSort[i].tableUI.SetWinner();
				}

				// In the team scene, the entry at index 1 also plays "Fun".
				if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
				{
					scoreSort[i + 1].charCtrl.m_AniCtrl.PlayEmotion("Fun", -1);
				}
            }
			else
            {
				scoreSort[i].tableUI.ObjectHide();
            }
		}
    }

	/// <summary>
	/// Reverses FirstUserCenterFocusUser and chance focus: every desk returns to the Default layer
	/// and is shown again, and the spotlight is hidden.
	/// </summary>
	public void ReturnUser()
    {
		for (int i = 0; i < scoreSort.Count; ++i)
		{
			NGUITools.SetLayer(scoreSort[i].tableUI.mainObj, LayerMask.NameToLayer("Default"));
			scoreSort[i].charObj.SetActive(true);
			scoreSort[i].tableUI.ObjectShow();
		}
		quizSpotlightCtrl.HideSpotlight();
	}

	//집중할 대상 설정.
	public void SettingSetOrder(uint UID, int order)
	{
		if (m_User.ContainsKey(UID) == false)
		{
			Debug.LogError("Quiz Remove Not UserID : " + UID);
			return;
		}

		int slot = m_User[UID].m_SlotNum;
		// SetOrder's return value, together with the local uid and the non-observer check, decides
		// whether the local quiz result timer is stopped.
		bool isMine = m_CharData[slot].tableUI.SetOrder(order);
		if (isMine && UID == PlayerInfo.Inst.m_UID && PlayerInfo.Inst.IsObserver == false)
		{
			InGameManager_Quiz.instance.MyQuizResultData.EndTime();
		}
	}
	//결과 테이블 찬스 설정 - 주목
	public void SettingChance(uint UID)
	{
		if (m_User.ContainsKey(UID) == false)
		{
			Debug.LogError("Quiz Remove Not UserID : " + UID);
			return;
		}

		int slot = m_User[UID].m_SlotNum;
		// Marks the user's desk for the chance display; unknown uids only log an error.
		m_CharData[slot].tableUI.SetChance();
	}

	//결과 테이블 모두 숨김
	public void SettingTableHide()
	{
		List<CharData> dataList = new List<CharData>(m_CharData.Values);
		for (int i = 0; i < dataList.Count; ++i)
		{
			dataList[i].tableUI.Hide();
		}
	}

	//캐릭터 스탠드 좌우 설정.
	public void SetStandAnimation(uint uid, EStandType type, bool isImmediately = true)
	{
		// A uid of 0 targets everyone. isImmediately chooses between the immediate stand switch
		// and the ordinary transition.
		List<CharData> dataList = new List<CharData>(m_CharData.Values);
		for (int i = 0; i < dataList.Count; ++i)
        {
			if (uid != 0 && dataList[i].charInfo.m_UID != uid)
            {
				continue;
            }

			if(isImmediately)
				dataList[i].charCtrl.m_AniCtrl.SetImmediatelyStandAnimation(type);
			else
				dataList[i].charCtrl.m_AniCtrl.SetStandAnimation(type);
		}
    }

	//특정 이모션 재생
	public void PlayerEmotion(string key, uint uid = 0)
	{
		// Plays the emotion with -1 as the second argument on every character, or only on the
		// matching uid when uid is nonzero.
		List<CharData> dataList = new List<CharData>(m_CharData.Values);
		for (int i = 0; i < dataList.Count; ++i)
		{
			if (uid != 0 && dataList[i].charInfo.m_UID != uid)
            {
				continue;
            }

			//개인 감정표현 적용
			dataList[i].charCtrl.m_AniCtrl.PlayEmotion(key, -1 );
		}
	}
}
