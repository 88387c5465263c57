/*
 * Drives the tower quiz screen, which switches between a lobby panel and a challenge panel. The
 * lobby panel shows the current and best floor and the challenge price. The challenge panel shows
 * one question with a ten-second countdown. A challenge request goes through the manager's network
 * object, and on success the returned quiz id is stored, any quiz image is loaded and cash info is
 * refreshed before the manager starts the challenge. SetChallenge and QuizPlay then display that
 * stored quiz, and the timer answers at random if it runs out. Both answer paths hide the panels
 * and pass the choice to the manager. Initialize must run first because it sets the manager that
 * these paths call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class IQTowerUI : QuizUIBase
{
    /// <summary>
    /// GetDifficutName appends either "star" plus a two-digit level or "random" to this prefix.
    /// </summary>
    private const string strDifficultSprite = "iq_dialogue_difficulty_";

    private const string strQuizDefualtBackground = "iq_dialogue_type1";
    private const string strQuizRandomBackground = "iq_dialogue_type2";
    /// <summary>
    /// The count prefixes get the displayed second appended in QuizTimer, once per whole second.
    /// </summary>
    private const string strQuizDefulatCount = "iq_dialogue_num";
    private const string strQuizRandomCount = "iq_dialogue2_num";
    
    //대사 레벨
    private const string strQuizLevel = "popup_question_lv";


    #region public
    public GameObject goMainLobby;
    public GameObject goChallenge;

    /// <summary>
    /// SetLobby moves this marker between tfFloorStart and tfFloorEnd in proportion to the current
    /// floor.
    /// </summary>
    public Transform tfFloor;

    public Transform tfFloorStart;
    public Transform tfFloorEnd;

    public UISprite spMap;
    public UISprite spQuizBackground;
    public UISprite spDifficulty;
    public UISprite spBulb;
    public UISprite spCount;

    public UILabel lbChallengeGold;

    public UILabel lbCurrntFloor;
    public UILabel lbMaxFloor;

    public UILabel lbCategory;

    public UILabel lbQuestion;
    public UILabel lbNo;
    public UILabel lbExaminer;

    public UIButton btChallenge;

    /// <summary>
    /// Texture를 담을 UITexture
    /// </summary>
    public UITexture texQuizImage;

    public UITable quizTable;

    public BlindAnimation blindAnimation;

    public IQTowerResurrection resurrection;
    #endregion

    #region private
    private IQTowerManager manager;

    private StringBuilder sbTimer = new StringBuilder(2);

    /// <summary>
    /// Holds the running countdown so that QuizPlay and Hide can stop it before starting another
    /// one or leaving.
    /// </summary>
    private IEnumerator TimerCoroutine;

    /// <summary>
    /// OnClickChallenge sets this from the server reply. Until then it is -1, and QuizPlay returns
    /// to the lobby with an error if the quiz table has no such key.
    /// </summary>
    private int quizID = -1;

    /// <summary>
    /// The loader callback in ChallengeProcess fills this texture, and QuizPlay shows it only when
    /// the quiz names an image.
    /// </summary>
    private Texture quizImage;

    /// <summary>
    /// Holds the last show/hide coroutine so that ShowResurrection can cancel it.
    /// </summary>
    private IEnumerator iShowResurrection;

    #endregion

    #region Monobehaviour
    protected override void Awake()
    {
        base.Awake();
    }


    #endregion

    private Dictionary<string, AudioClip> dicAudioClips = new Dictionary<string, AudioClip>();

    public void Initialize(IQTowerManager mgr)
    {
        manager = mgr;

        SetLobby();

        // Converts the name tag's world position into UI space through the main and UI cameras,
        // then zeroes x and z so the bulb keeps only the tag's height.
        Transform charNamePlate = mgr.userCharCtrl.GetComponentInChildren<CharNameTag>().transform;
        Vector3 pos = NGUIMath.WorldToLocalPoint(charNamePlate.position, UnityEngine.Camera.main, UICamera.currentCamera, charNamePlate);
        pos.x = pos.z = 0;

        spBulb.transform.position = pos;
        spBulb.alpha = 0f;

        resurrection.IsShow = false;
    }

    #region Lobby
    public void SetLobby()
    {
        goMainLobby.SetActive(true);
        goChallenge.SetActive(false);

        string strTail = TextManager.Inst.GetText(TextEnum.Tower_Floor);

        lbMaxFloor.text = PlayerInfo.Inst.MaxIQ + strTail;
        lbCurrntFloor.text = PlayerInfo.Inst.CurrentIQ + strTail;

        int maxFloor = TableManager.Inst.m_IQTowerRewardTable.Count;

        // This is the fraction of the way from floor 1 to the top floor. For example, with 100
        // table rows and CurrentIQ 50, f = 49/99 ≈ 0.49, and CurrentIQ 1 gives 0.
        float f = ((float)PlayerInfo.Inst.CurrentIQ - 1) / (maxFloor - 1f);
        tfFloor.position = Vector3.Lerp(tfFloorStart.position, tfFloorEnd.position, f);

        // The price shown is for the next floor, or for the last floor once CurrentIQ has reached
        // the table count, and the reward table is looked up by floor number.
        bool isComplete = TableManager.Inst.m_IQTowerRewardTable.Count <= PlayerInfo.Inst.CurrentIQ;
        int floor = isComplete ? TableManager.Inst.m_IQTowerRewardTable.Count : PlayerInfo.Inst.CurrentIQ + 1;
        int reqGold = TableManager.Inst.m_IQTowerRewardTable[floor].Gold;

        // Below the best floor reached, the button turns into a retry and the price is halved and
        // rounded up, so 15 gold becomes 8.
        if (isComplete == false && PlayerInfo.Inst.CurrentIQ < PlayerInfo.Inst.MaxIQ)
        {
            btChallenge.normalSprite = "iq_btn_retry";
            btChallenge.pressedSprite = "iq_btn_retry_click";

            reqGold = Mathf.CeilToInt(reqGold * 0.5f);
        }
        else
        {
            btChallenge.normalSprite = "iq_btn_challenge";
            btChallenge.pressedSprite = "iq_btn_challenge_click";
        }
        lbChallengeGold.text = reqGold.ToString("N0");
    }

    public void StartBlind()
    {
        blindAnimation.PlayAnim();
    }

    public void StopBlind()
    {
        blindAnimation.StopAnim();
    }
    #endregion

    #region Challenge
    public void SetChallenge()
    {
        goMainLobby.SetActive(false);
        goChallenge.SetActive(true);

        QuizPlay();
    }
          
    public void QuizPlay()
    {
        Dictionary<int, QUIZDATA> dic = TableManager.Inst.m_QuizTable;
        if (dic.ContainsKey(quizID) == false)
        {
            ErrorPopup.Popup("QuizTable Not ID : " + quizID);
            SetLobby();
            return;
        }

        QUIZDATA info = dic[quizID];

        // The image is hidden first so that a text-only quiz never shows the previous quiz's
        // texture.
        texQuizImage.gameObject.SetActive(false);

        // If the quiz needs an image that has not loaded, this logs and returns before the texts
        // and timer are set.
        if (info.Image != null)
        {
            if (quizImage == null)
            {
                Debug.LogError("Not Quiz Image!!");
                return;
            }
            else
            {
                texQuizImage.gameObject.SetActive(true);
                texQuizImage.mainTexture = quizImage;
            }
        }

        // Relays out the table rows after the image has been toggled on or off.
        quizTable.Reposition();

        lbQuestion.pivot = UIWidget.Pivot.Left;

        lbQuestion.text = info.Question;
        lbNo.text = "IQ. " + PlayerInfo.Inst.CurrentIQ;
        lbExaminer.text = info.Examiner;
        lbCategory.text = CustomFunction.GetQuizCategoryName(info.category);

        bool isRandomQuiz = info.Type == EQuizType.IQTOWER_Random;

        // Non-random quizzes must be OX type, and any other type sends the player back to the
        // lobby. Random quizzes pass 0, which is outside 1..99, so they get the "random"
        // difficulty sprite.
        if (isRandomQuiz == false)
        {
            if (info.Type != EQuizType.OX)
            {
                ErrorPopup.Popup("Not OX Quiz! : " + quizID);
                SetLobby();
                return;
            }
            spQuizBackground.spriteName = strQuizDefualtBackground;
            spDifficulty.spriteName = GetDifficutName(info.Difficulty);
            spDifficulty.MakePixelPerfect();
        }
        else
        {
            spQuizBackground.spriteName = strQuizRandomBackground;
            spDifficulty.spriteName = GetDifficutName(0);
            spDifficulty.MakePixelPerfect();
        }


        // Stops any earlier countdown so that only one timer can answer.
        if (TimerCoroutine != null)
        {
            StopCoroutine(TimerCoroutine);
            TimerCoroutine = null;
        }

        TimerCoroutine = QuizTimer(10, isRandomQuiz);
        StartCoroutine(TimerCoroutine);
    }

    private string GetDifficutName(int level)
    {
        // Levels 1 to 99 map to, for example, 3 → "iq_dialogue_difficulty_star03", and every other
        // value maps to the "random" sprite.
        if (level > 0 && level < 100)
        {
            return strDifficultSprite + "star" + level.ToString("00");
        }
        else
        {
            return strDifficultSprite + "random";
        }
    }

    private IEnumerator QuizTimer(int count, bool isRandom)
    {
        StopSound(true);
        PlaySound("QZ_Timer", false, true, true);

        string strCount = isRandom ? strQuizRandomCount : strQuizDefulatCount;

        // The deadline is measured against TimeManager's clock, not frame time.
        DateTime nextCount = TimeManager.GetDateTime().AddSeconds(count);

        int currntCount = -1;

        while (true)
        {
            TimeSpan t = nextCount - TimeManager.GetDateTime();
            // When time runs out, this picks Yes or No with equal chance, since Range(0, 2)
            // returns 0 or 1, and then ends. The answer handler's Hide also clears TimerCoroutine.
            if (t.Ticks < 0)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    OnClick_Yes();
                }
                else
                {
                    OnClick_No();
                }
                yield break;
            }

            // The sprite changes only when the whole second changes, and adding one makes the
            // display run from 10 down to 1. With 9.4 s left it shows 10, and with 0.3 s left it
            // shows 1.
            if ((int)t.TotalSeconds != currntCount)
            {
                currntCount = (int)t.TotalSeconds;
                sbTimer.Length = 0;
                sbTimer.Append(currntCount + 1);
                spCount.spriteName = strCount + sbTimer.ToString();
            }

            yield return null;
        }
    }

    /// <summary>
    /// 전구 표시 코루틴
    /// </summary>
    /// <returns></returns>
    private IEnumerator BulbProcess()
    {
        // The bulb stays hidden for 0.6 s, fades in over 0.1 s, holds for 0.5 s, then fades out
        // over 0.1 s. Alpha is set directly after each fade to pin the end value.
        spBulb.alpha = 0;
        yield return new WaitForSeconds(0.6f);
        TweenAlpha.Begin(spBulb.gameObject, 0.1f, 1f);
        yield return new WaitForSeconds(0.1f);
        spBulb.alpha = 1;
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(spBulb.gameObject, 0.1f, 0f);
        yield return new WaitForSeconds(0.1f);
        spBulb.alpha = 0;
    }

    /// <summary>
    /// 전구 등장 코루틴 실행
    /// </summary>
    public void BulbStart()
    {
        StartCoroutine(BulbProcess());
    }
    #endregion

    public void Hide()
    {
        // Sound is stopped only when a countdown was running.
        if (TimerCoroutine != null)
        {
            StopCoroutine(TimerCoroutine);
            TimerCoroutine = null;
            StopSound(true);
        }

        goMainLobby.SetActive(false);
        goChallenge.SetActive(false);
    }

    /// <summary>
    /// Keeps the loading indicator up until any quiz image has arrived and the cash refresh has
    /// finished. The image wait ends only when the loader callback runs. Only after both waits does
    /// it call manager.StartChallenge.
    /// </summary>
    private IEnumerator ChallengeProcess()
    {
        NetLoading.Inst.StartLoading();

        if (TableManager.Inst.m_QuizTable.ContainsKey(quizID) == true)
        {
            bool isDownloadSuccess = false;
            QUIZDATA quizInfo = TableManager.Inst.m_QuizTable[quizID];
            if(quizInfo.Image != null)
            {
                AssetBundleLoader.Inst.LoadTexture(quizInfo.Image, string.Empty , quizID , (_tex , _name) => 
                {
                    quizImage = _tex;
                    isDownloadSuccess = true;
                });

                while(isDownloadSuccess == false)
                {
                    yield return null;
                }
            }
        }


        ItemManager.UpdateUserInfo(USERINFO_TYPE.CASH_INFO , true);
        while(ItemManager.m_isNowUpdating == true)
        {
            yield return Yielders.EndOfFrame;
        }

        NetLoading.Inst.EndLoadingImmediately(false);

        manager.StartChallenge();
    }

    public void OnClickChallenge()
    {
        // At or beyond the top floor, this shows a message and sends no request.
        if(TableManager.Inst.m_IQTowerRewardTable.Count <= PlayerInfo.Inst.CurrentIQ)
        {
            UIManager.Inst.Popup_Message(TextEnum.Tower_BestFloor);
            return;
        }


        SoundManager.Inst.PlaySE(eSoundEffect.SE_ButtonType1);

        NetLoading.Inst.StartLoading();

        // Reply code 1 stores the quiz id and continues, code 3 means not enough gold, and any
        // other code shows an error. The loading indicator is closed before any of these branches.
        manager.NetIQTower.ReqChallenge((_type, _quizId) =>
        {
            NetLoading.Inst.EndLoadingImmediately(false);

            if (_type == 1)
            {
                 quizID = _quizId;

                 StartCoroutine(ChallengeProcess());
            }
            else if (_type == 3)
            {
                UIManager.Inst.Popup_Message(TextEnum.Tower_NoGold);
            }
            else
            {
                ErrorPopup.Popup("Error : " + _type);
            }
        });
    }

    public void ShowResurrection(bool isShow , float duration)
    {
        // Cancels an earlier show/hide, and the volume fade it started on the resurrection, so two
        // animations don't fight over the character or the volumes.
        if (iShowResurrection != null)
        {
            StopCoroutine(iShowResurrection);
            resurrection.StopAllCoroutines();
        }

        iShowResurrection = resurrection.CharacterShow(isShow, duration);
        StartCoroutine(iShowResurrection);
    }

    #region 버튼 이벤트
    /// <summary>
    /// YES(1)버튼 이벤트
    /// </summary>
    public void OnClick_Yes()
    {
        Hide();
        manager.SelectionYesOrNo(true);
    }

    /// <summary>
    /// No(2)버튼 이벤트
    /// </summary>
    public void OnClick_No()
    {
        Hide();
        manager.SelectionYesOrNo(false);
    }

    public void OnClickExit()
    {
        // Exit removes itself when the popup answers, so each subscription handles exactly one
        // answer.
        EventHub.Inst.OnYesOrNoSquence += Exit;
        UIManager.Inst.Popup_YesOrNo(TextEnum.Scene_GotoLobby, null, YesNoPopup_ButtonType.Normal);
    }

    private void Exit(bool _isYes)
    {
        EventHub.Inst.OnYesOrNoSquence -= Exit;

        if (_isYes)
        {
            SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
        }
    }

    #endregion
}
