/*
 * Starts an in-game session from the waiting room. GameStart reorders the shared user dictionary
 * by slot, sets up the touch UI and loading screen, then hands off to one coroutine per game-mode
 * family. Most coroutines first wait for ranking data. The classic and bubble individual modes
 * with a shadow player instead wait on the wait flag until a ranking callback has added the shadow
 * to the user dictionary. Each coroutine then creates a GameObject with a character manager built
 * from m_State.m_UserDic and tells it whether this client is master, either through a
 * NetScenario_Ingame component or, in quiz modes, through the manager itself. It then ends
 * loading, sets the loading background and loads the mode's scene. m_State is cached in Awake, so
 * Awake has to run before GameStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IngameStarter_WaitingRoom : IngameStarter
{
    /// <summary>
    /// Handshake between a shadow-player coroutine and its ranking callback. The coroutine sets it
    /// true before requesting data and polls it every frame, and LoadShadowPlayer_Classic or
    /// LoadShadowPlayer_Bubble clears it on every path.
    /// </summary>
    bool wait;
    /// <summary>
    /// Cached waiting-room state. Its m_UserDic is replaced in GameStart and can gain a
    /// shadow-player entry before any character manager reads it.
    /// </summary>
    Waitingroom_State m_State;

    void Awake()
    {
        m_State = Waitingroom_State.Inst;
    }

    /// <summary>
    /// Does synchronous setup first and only then starts a coroutine, so the loading screen is
    /// already up while ranking data is fetched.
    /// </summary>
    public override void GameStart(GAMEMODE _mode)
    {
        BundleLoader.Inst.IsBundleUnload = false;

        TouchCtrl.setTouchUI(true);
        UIManager.IngamePlaying = true;
        NetLoading.Inst.StartLoading();
        EventHub.HideShoutPopup();

        // Builds a new dictionary from the users sorted by m_SlotNum, so users in slots 3, 0, 1
        // are inserted as 0, 1, 3. The keys come from the existing dictionary and are unique, so
        // ToDictionary cannot hit a duplicate key here.
        m_State.m_UserDic = m_State.m_UserDic.OrderBy(x => x.Value.m_SlotNum).ToDictionary(x => x.Key, x => x.Value);

        // Rotation and rank variants share the coroutine of their base mode. A GAMEMODE not listed
        // here starts no coroutine, so only the setup above takes effect.
        switch (_mode)
        {
            case GAMEMODE.INDIVIDUAL_CLASSIC: // 개인 클래식
            case GAMEMODE.ROTATION_INDIVIDUAL_CLASSIC:
            case GAMEMODE.RANK_INDIVIDUAL_CLASSIC:
                StartCoroutine(StartClassicMode());
                break;
            case GAMEMODE.INDIVIDUAL_BUBBLE: // 개인 버블
            case GAMEMODE.ROTATION_INDIVIDUAL_BUBBLE:
            case GAMEMODE.RANK_INDIVIDUAL_BUBBLE:
                StartCoroutine(StartBubbleMode());
                break;
            case GAMEMODE.TEAM_CLASSIC: // 팀 클래식
            case GAMEMODE.ROTATION_TEAM_CLASSIC:
                StartCoroutine(Start_TS_ClassicMode());
                break;
            case GAMEMODE.TEAM_BUBBLE: // 팀 버블
            case GAMEMODE.ROTATION_TEAM_BUBBLE:
                StartCoroutine(StartBubbleTSMode());
                break;
            case GAMEMODE.TITLE_CLASSIC: // 타이틀 클래식
                StartCoroutine(StartClassicTitleMode());
                break;
            case GAMEMODE.TITLE_BUBBLE: // 타이틀 버블
                StartCoroutine(StartBubbleTitleMode());
                break;
            case GAMEMODE.SHOWMETHEBEAT_CLASSIC: // Show me the beat classic
            case GAMEMODE.ROTATION_SMTB_CLASSIC:
                StartCoroutine(StartClassicSMTMMode());
                break;
            case GAMEMODE.SHOWMETHEBEAT_BUBBLE: // Show me the beat Bubble
            case GAMEMODE.ROTATION_SMTB_BUBBLE:
                StartCoroutine(StartBubbleSMTMMode());
                break;
            case GAMEMODE.BOMB_CLASSIC: // 폭탄게임 classic
            case GAMEMODE.ROTATION_BOMB_CLASSIC:
                // Plain bomb modes write empty team family names, so values stored by an earlier
                // family bomb game are not read by the bomb scene.
                PlayerPrefs.SetString("FamName_TeamA", string.Empty);
                PlayerPrefs.SetString("FamName_TeamB", string.Empty);
                StartCoroutine(StartClassicBombMode());
                break;
            case GAMEMODE.FAMBOMB_CLASSIC: // 초특급폭탄게임 classic
                // Family bomb modes store both teams' family names from the waiting-room state
                // before the scene loads.
                PlayerPrefs.SetString("FamName_TeamA", Waitingroom_State.Inst.GetFamName(TEAM.TEAM_A));
                PlayerPrefs.SetString("FamName_TeamB", Waitingroom_State.Inst.GetFamName(TEAM.TEAM_B));
                StartCoroutine(StartClassicBombMode_Fam());
                break;
            case GAMEMODE.BOMB_BUBBLE: // 폭탄게임 bubble
            case GAMEMODE.ROTATION_BOMB_BUBBLE:
                PlayerPrefs.SetString("FamName_TeamA", string.Empty);
                PlayerPrefs.SetString("FamName_TeamB", string.Empty);
                StartCoroutine(StartBubbleBombMode());
                break;
            case GAMEMODE.FAMBOMB_BUBBLE: // 초특급폭탄게임 bubble
                PlayerPrefs.SetString("FamName_TeamA", Waitingroom_State.Inst.GetFamName(TEAM.TEAM_A));
                PlayerPrefs.SetString("FamName_TeamB", Waitingroom_State.Inst.GetFamName(TEAM.TEAM_B));
                StartCoroutine(StartBubbleBombMode_Fam());
                break;
            case GAMEMODE.MEETING_CLASSIC:  // 개인 클래식 (능력미팅)
                StartCoroutine(StartClassicMeetingMode());
                break;
            case GAMEMODE.MEETING_BUBBLE:  // 개인 버블 (소개미팅)
                StartCoroutine(StartBubbleMeetingMode());
                break;
            case GAMEMODE.ZOMBIE_BUBBLE: // 좀비게임 bubble
                StartCoroutine(StartBubbleZombieMode());
                break;
            case GAMEMODE.ZOMBIE_CLASSIC: // 좀비게임 classic
                StartCoroutine(StartClassicZombieMode());
                break;
            case GAMEMODE.QUIZ_KING: // 퀴즈킹
                StartCoroutine(StartQuizKingMode());
                break;
            case GAMEMODE.QUIZ_TEAM: // 퀴즈팀
                StartCoroutine(StartQuizTeamMode());
                break;
        }
    }

    #region Shadow Player

    /// <summary>
    /// Callback given to RankingManager.GetRankingData by StartClassicMode, receiving the top
    /// record and the local player's record. It acts only while the ShadowPlayer preference is 1,
    /// and it ends by clearing wait so the coroutine can continue.
    /// </summary>
    void LoadShadowPlayer_Classic(int _musicID, PlayData _topRecord, PlayData _yourRecord)
    {
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            // CheckShadow may return null or an unavailable record when there is no top record to
            // fall back on; the else branch below handles both.
            var data = CheckShadow(_topRecord, _yourRecord);
            if (data != null && data.IsAvailable)
            {
                var userInfo = CustomFunction.PlayDataToUserInfo(data);
                // When the chosen record is the local player's own, its UID equals the player's.
                // The UID is bumped by one, for example 1000 to 1001, so the Add below does not
                // throw on a duplicate key.
                if (userInfo.m_UID == PlayerInfo.Inst.m_UID)
                {
                    userInfo.m_UID++;
                }

                // Adding the shadow before the coroutine calls SetInfo is what makes it part of
                // the user list that the character manager receives.
                m_State.m_UserDic.Add(userInfo.m_UID, userInfo);

                // The local player's UID has to be in m_UserDic, because the indexer throws
                // otherwise. The shadow takes the slot after the player and wraps to 0 from slot 5
                // up: slot 2 gives 3, and slot 5 gives 0.
                if (m_State.m_UserDic[PlayerInfo.Inst.m_UID].m_SlotNum < 5)
                {
                    userInfo.m_SlotNum = m_State.m_UserDic[PlayerInfo.Inst.m_UID].m_SlotNum + 1;
                }
                else
                {
                    userInfo.m_SlotNum = 0;
                }
                
                GameObject go = new GameObject("ShadowPlayer");
                SceneManager.Inst.AddObject = go;
                var sp = go.AddComponent<ShadowPlayer_Classic>();
                // The as cast gives null if the chosen record is not a PlayData_Classic.
                sp.SetData(data as PlayData_Classic);
                sp.Slot = userInfo.m_SlotNum;
            }
            else
            {
                // Turning the preference off means later code sees this game as having no shadow
                // player.
                PlayerPrefs.SetInt("ShadowPlayer", 0);
            }
        }

        wait = false;
    }

    /// <summary>
    /// Bubble counterpart of LoadShadowPlayer_Classic, called back from StartBubbleMode. It uses
    /// the same UID bump and slot rule, but attaches a ShadowPlayer_Bubble.
    /// </summary>
    void LoadShadowPlayer_Bubble(int _musicID, PlayData _topRecord, PlayData _yourRecord)
    {
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            var data = CheckShadow(_topRecord, _yourRecord);
            if (data != null && data.IsAvailable)
            {
                var userInfo = CustomFunction.PlayDataToUserInfo(data);
                if (userInfo.m_UID == PlayerInfo.Inst.m_UID)
                {
                    userInfo.m_UID++;
                }

                m_State.m_UserDic.Add(userInfo.m_UID, userInfo);

                if (m_State.m_UserDic[PlayerInfo.Inst.m_UID].m_SlotNum < 5)
                {
                    userInfo.m_SlotNum = m_State.m_UserDic[PlayerInfo.Inst.m_UID].m_SlotNum + 1;
                }
                else
                {
                    userInfo.m_SlotNum = 0;
                }
                
                GameObject go = new GameObject("ShadowPlayer");
                SceneManager.Inst.AddObject = go;
                var sp = go.AddComponent<ShadowPlayer_Bubble>();
                // The as cast gives null if the chosen record is not a PlayData_Bubble.
                sp.SetData(data as PlayData_Bubble);
                sp.Slot = userInfo.m_SlotNum;
            }
            else
            {
                PlayerPrefs.SetInt("ShadowPlayer", 0);
            }
        }

        wait = false;
    }

    /// <summary>
    /// Picks the record the shadow replays. With no usable own record the top record is used.
    /// Otherwise the own record wins only when it is below 90% of the top score. With top 1000 the
    /// threshold is 900: own 850 returns own, and own 950 returns top.
    /// </summary>
    PlayData CheckShadow(PlayData _topRecord, PlayData _yourRecord)
    {
        if (_yourRecord == null || !_yourRecord.IsAvailable)
        {
            return _topRecord;
        }

        // _topRecord must be non-null whenever _yourRecord is available, since TotalScore is read
        // without a check.
        if (_topRecord.TotalScore * 0.9f > _yourRecord.TotalScore)
        {
            return _yourRecord;
        }
        else
        {
            return _topRecord;
        }
    }

    #endregion

    /// <summary>
    /// Individual classic start. With the shadow option on, it requests ranking for the room's
    /// selected music and waits on the wait flag at each end of frame. Otherwise it loads ranking
    /// for the stored MusicID and polls m_isIngameLoading every frame.
    /// </summary>
    IEnumerator StartClassicMode()
    {
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            wait = true;
            RankingManager.Inst.GetRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, m_State.m_SelectMusic.ID, LoadShadowPlayer_Classic);

            while (wait)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        else
        {
            RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

            while (RankingManager.Inst.m_isIngameLoading)
            {
                yield return null;
            }
        }

        // The MusicID preference is overwritten with the room's music only after the ranking wait,
        // so the non-shadow branch above reads the value stored earlier.
        PlayerPrefs.SetInt("MusicID", m_State.m_RoomOption.m_MusicID);

        // The manager object is registered through SceneManager.Inst.AddObject. SetInfo receives
        // the dictionary after any shadow entry was added.
        GameObject temp = new GameObject("CharManager_Classic");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Classic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        // NetScenario_Ingame shares the manager's GameObject and is told whether this client is
        // the room master.
        net.Master(m_State.IsMaster);

        // Closing sequence shared by the starters: stop background music, close the loading
        // overlay, pick the mode's loading background, then load the scene.
        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Individual);
        SceneManager.Inst.LoadScene(SCENE.INGAME_CLASSIC, true, false);
    }

    /// <summary>
    /// Title classic start. There is never a shadow player; ranking loads for the stored MusicID,
    /// and then the ShadowPlayer and SingleGame preferences are reset to 0.
    /// </summary>
    IEnumerator StartClassicTitleMode()
    {
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        PlayerPrefs.SetInt("ShadowPlayer", 0);
        PlayerPrefs.SetInt("SingleGame", 0);
        // Written after the ranking load, so the load above used the previously stored MusicID.
        PlayerPrefs.SetInt("MusicID", m_State.m_RoomOption.m_MusicID);

        GameObject temp = new GameObject("CharManager_Classic");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Classic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Title);
        SceneManager.Inst.LoadScene(SCENE.INGAME_TITLE_CLASSIC, true, false);
    }

    /// <summary>
    /// Bubble version of StartClassicMode. It reads and writes no MusicID preference; the
    /// non-shadow branch uses MusicID_Bubble.
    /// </summary>
    IEnumerator StartBubbleMode()
    {
        if (PlayerPrefs.GetInt("ShadowPlayer") == 1)
        {
            wait = true;
            RankingManager.Inst.GetRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, m_State.m_SelectMusic.ID, LoadShadowPlayer_Bubble);

            while (wait)
            {
                yield return Yielders.EndOfFrame;
            }
        }
        else
        {
            RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));

            while (RankingManager.Inst.m_isIngameLoading)
            {
                yield return null;
            }
        }

        // The dictionary passed here includes the shadow entry if LoadShadowPlayer_Bubble added
        // one.
        GameObject temp = new GameObject("CharManager_Bubble");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Bubble>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Individual);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BUBBLE, true, false);
    }

    /// <summary>
    /// Title bubble start. It waits for ranking on MusicID_Bubble and changes no preferences before
    /// loading the title bubble scene.
    /// </summary>
    IEnumerator StartBubbleTitleMode()
    {
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bubble");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Bubble>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Title);
        SceneManager.Inst.LoadScene(SCENE.INGAME_TITLE_BUBBLE, true, false);
    }

    // SHOW ME THE BEAT CLASSIC
    IEnumerator StartClassicSMTMMode()
    {
        // Ranking is loaded under INDIVIDUAL_CLASSIC even though the scene is the Show Me The Beat
        // one.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        // This object is not passed to SceneManager.Inst.AddObject.
        GameObject temp = new GameObject("CharManager_SMTB_Classic");

        temp.AddComponent<CharManager_SMTBClassic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.ShowMeTheBeat_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_SMTB_CLASSIC, true, false);
    }

    /// <summary>
    /// Bubble Show Me The Beat start. It loads ranking under INDIVIDUAL_BUBBLE for MusicID_Bubble.
    /// </summary>
    IEnumerator StartBubbleSMTMMode()
    {
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        // Like the classic variant, this object is not passed to SceneManager.Inst.AddObject.
        GameObject temp = new GameObject("CharManager_Bubble_SMTB");
        temp.AddComponent<CharManager_Bubble_SMTB>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.ShowMeTheBeat_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_SMTB_BUBBLE, true, false);
    }

    // 폭탄게임 클래식
    IEnumerator StartClassicBombMode()
    {
        // The bomb scene reads the team family names that GameStart stored, which are empty for
        // this mode.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bomb_Classic");
        temp.AddComponent<CharManager_Bomb_Classic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Bomb_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BOMB_CLASSIC, true, false);
    }

    /// <summary>
    /// Differs from StartClassicBombMode only in the loading background. The manager and the scene
    /// are the same, and the family names stored in GameStart set the two apart.
    /// </summary>
    IEnumerator StartClassicBombMode_Fam()
    {
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bomb_Classic");
        temp.AddComponent<CharManager_Bomb_Classic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.FamBomb_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BOMB_CLASSIC, true, false);
    }

    // 폭탄게임 버블
    IEnumerator StartBubbleBombMode()
    {
        // Bubble bomb start. It waits for ranking on MusicID_Bubble, then uses the bubble bomb
        // manager and scene.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));
        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bubble_Bomb");
        temp.AddComponent<CharManager_Bubble_Bomb>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Bomb_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BOMB_BUBBLE, true, false);
    }

    /// <summary>
    /// Same as StartBubbleBombMode except for the family-bomb loading background; team names come
    /// from the preferences set in GameStart.
    /// </summary>
    IEnumerator StartBubbleBombMode_Fam()
    {
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));
        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bubble_Bomb");
        temp.AddComponent<CharManager_Bubble_Bomb>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.FamBomb_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_BOMB_BUBBLE, true, false);
    }

    // 팀 클래식
    IEnumerator Start_TS_ClassicMode()
    {
        // Team classic start. Ranking uses INDIVIDUAL_CLASSIC and the stored MusicID, then a team
        // character manager is created.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        // This object is not passed to SceneManager.Inst.AddObject.
        GameObject temp = new GameObject("CharManager_TS_Classic");
        temp.AddComponent<CharManager_Classic_TS>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Team_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_TS_CLASSIC, true, false);
    }

    // 팀 버블
    IEnumerator StartBubbleTSMode()
    {
        // Team bubble start. Ranking uses INDIVIDUAL_BUBBLE and MusicID_Bubble; this manager
        // object is registered with SceneManager.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_Bubble_TS");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Bubble_TS>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Team_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_TS_BUBBLE, true, false);
    }

    // 미팅 클래식
    IEnumerator StartClassicMeetingMode()
    {
        // Meeting classic start. After ranking loads it clears the ShadowPlayer and SingleGame
        // preferences and stores the room's music as MusicID, like the title classic start.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        PlayerPrefs.SetInt("ShadowPlayer", 0);
        PlayerPrefs.SetInt("SingleGame", 0);
        PlayerPrefs.SetInt("MusicID", m_State.m_RoomOption.m_MusicID);

        GameObject temp = new GameObject("CharManager_MeetingClassic");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_MeetingClassic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Meeting_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_MEETING_CLASSIC, true, false);
    }

    IEnumerator StartBubbleMeetingMode()
    {
        // Meeting bubble start. It resets ShadowPlayer and SingleGame after the ranking wait but
        // does not touch MusicID_Bubble.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        PlayerPrefs.SetInt("ShadowPlayer", 0);
        PlayerPrefs.SetInt("SingleGame", 0);

        GameObject temp = new GameObject("CharManager_MeetingBubble");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_MeetingBubble>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Meeting_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_MEETING_BUBBLE, true, false);
    }

    // 좀비게임 버블
    IEnumerator StartBubbleZombieMode()
    {
        // Zombie bubble start. It waits for ranking on MusicID_Bubble, then creates and registers
        // the zombie bubble manager.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_BUBBLE, PlayerPrefs.GetInt("MusicID_Bubble"));
        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_ZombieBubble");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Zombie_Bubble>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Zombie_Bubble);
        SceneManager.Inst.LoadScene(SCENE.INGAME_ZOMBIE_BUBBLE, true, false);
    }

    // 좀비게임 클래식
    IEnumerator StartClassicZombieMode()
    {
        // Zombie classic start. It waits for ranking on MusicID, then creates and registers the
        // zombie classic manager.
        RankingManager.Inst.LoadRankingData(GAMEMODE.INDIVIDUAL_CLASSIC, PlayerPrefs.GetInt("MusicID"));

        while (RankingManager.Inst.m_isIngameLoading)
        {
            yield return null;
        }

        GameObject temp = new GameObject("CharManager_ZombieClassic");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Zombie_Classic>().SetInfo(m_State.m_UserDic);

        NetScenario_Ingame net = temp.AddComponent<NetScenario_Ingame>();
        net.Master(m_State.IsMaster);

        SoundManager.Inst.StopBGM();
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.Zombie_Classic);
        SceneManager.Inst.LoadScene(SCENE.INGAME_ZOMBIE_CLASSIC, true, false);
    }

    // 퀴즈킹
    IEnumerator StartQuizKingMode()
    {
        // Waits one frame instead of loading ranking data; quiz modes load none.
        yield return null;

        // Clears the shadow and single-game preferences before the quiz scene starts.
        PlayerPrefs.SetInt("ShadowPlayer", 0);
        PlayerPrefs.SetInt("SingleGame", 0);

        GameObject temp = new GameObject("CharManager_Quiz");
        SceneManager.Inst.AddObject = temp;
        // No NetScenario_Ingame is added; CharManager_Quiz receives the master flag directly
        // together with the users.
        temp.AddComponent<CharManager_Quiz>().SetInfo(m_State.IsMaster, m_State.m_UserDic);

        // Unlike the rhythm-mode starters, this does not call SoundManager.StopBGM before loading.
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.QUIZ_KING);
        SceneManager.Inst.LoadScene(SCENE.INGAME_QUIZ_KING, true, false);
    }

    // 퀴즈팀
    IEnumerator StartQuizTeamMode()
    {
        // Same flow as StartQuizKingMode, but it leaves the ShadowPlayer and SingleGame
        // preferences unchanged.
        yield return null;

        GameObject temp = new GameObject("CharManager_Quiz");
        SceneManager.Inst.AddObject = temp;
        temp.AddComponent<CharManager_Quiz>().SetInfo(m_State.IsMaster, m_State.m_UserDic);

        // The quiz team scene shares CharManager_Quiz with quiz king; only the background and
        // scene differ.
        NetLoading.Inst.EndLoadingImmediately(false);
        UIManager.Inst.SetLoadingBg(BGType.QUIZ_TEAM);
        SceneManager.Inst.LoadScene(SCENE.INGAME_QUIZ_TEAM, true, false);
    }
}
