/*
 * Fills three result-screen gauges that compare this play's score with the player's best and the
 * top record, and plays the star and lucky-coin reveals. SetTotalScore writes the score labels,
 * scales the three scores against a shared maximum and starts Process, which grows each gauge in
 * 0.02 steps. When the score beats the stored best, it also clears the cached ranking data and
 * writes the score into the music info table for the current classic or bubble track. NewRecord
 * turns scores into star counts through level cutlines and passes the count to Co_AnimateRecord.
 * Process and SetTotalScore share the three fill fields, which Process counts down to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecordGauge : MonoBehaviour
{
    public UISprite CurrentGauge;
    public UISprite MyBestGauge;
    public UISprite TopRecordGauge;
    public UILabel CurrentScore;
    public UILabel MyBestScore;
    public UILabel TopRecordScore;
    public Result_Player Player;
    public SOLROVIO_ScaleSprite[] ScaleSprites;
    public SOLROVIO_SpineJumpSprite[] SpineJumpSprites;
    public float DelayAnimation;

    private float CurrentFillAmount;
    private float MyBestFillAmount;
    private float TopRecordFillAmount;
    /// <summary>
    /// Set to true when Process starts and back to false when it finishes.
    /// </summary>
    private bool m_scoreGaugeLoading = false;

    public void SetTotalScore(uint _score)
    {
        // Without either manager, all three gauges are hidden and no labels or fills are set.
        if (RankingManager.Inst == null || SceneManager.Inst == null)
        {
            CurrentGauge.alpha = 0;
            MyBestGauge.alpha = 0;
            TopRecordGauge.alpha = 0;
            return;
        }
        CurrentScore.text = CustomFunction.ConvertToStringWithComma(_score);
        // With no personal record, the best and top labels keep their previous text.
        if(RankingManager.Inst.YourRecord != null)
        {
            MyBestScore.text = CustomFunction.ConvertToStringWithComma(RankingManager.Inst.YourRecord.TotalScore);
            TopRecordScore.text = CustomFunction.ConvertToStringWithComma(RankingManager.Inst.TopRecord.TotalScore);
        }

        // MaxScore starts at the current score and is replaced by the best score, then by the top
        // score, each time the current score is below it. With score 800, best 1000 and top 1200,
        // it ends at 1200, so the fills are 0.667, 0.833 and 1.0.
        uint MaxScore = _score;
        if (RankingManager.Inst.YourRecord == null)
        {
            // No personal record means no fill animation and no record write.
            return;
        }
        if (_score < RankingManager.Inst.YourRecord.TotalScore)
        {
            MaxScore = RankingManager.Inst.YourRecord.TotalScore;
        }
        if (_score < RankingManager.Inst.TopRecord.TotalScore)
        {
            MaxScore = RankingManager.Inst.TopRecord.TotalScore;
        }
        // This avoids dividing by zero when every score is 0; all fills are then 0 and Process
        // ends on its first check.
        if (MaxScore == 0)
            MaxScore = 1;

        CurrentFillAmount = (float)_score / (float)MaxScore;
        MyBestFillAmount = (float)RankingManager.Inst.YourRecord.TotalScore / (float)MaxScore;
        TopRecordFillAmount = (float)RankingManager.Inst.TopRecord.TotalScore / (float)MaxScore;
        StartCoroutine(Process());

        // Only a strictly higher score is written, so a tie keeps the stored entry.
        if (_score > RankingManager.Inst.YourRecord.TotalScore)
        {
            // This runs after the fill ratios above have read YourRecord, so the gauges still use
            // the old best.
            RankingManager.Inst.ClearYourData();

            GAMEMODE _mode = SceneManager.GameMode;
            bool bRankingRecordMode = CustomFunction.IsRegistableRecord(_mode);

            if (bRankingRecordMode)
            {
                bool isBubbleMode = CustomFunction.IsBubbleMode(_mode);
                int _idx = 0;
                if (isBubbleMode)
                {
                    _idx = PlayerPrefs.GetInt("MusicID_Bubble");
                    // The table row comes from the music ID last saved in PlayerPrefs for the
                    // mode, and the uint score is cast to int.
                    SoundManager.MusicInfoTable.SetMusicInfo(GAMEMODE.INDIVIDUAL_BUBBLE, _idx, (int)_score);
                }
                else
                {
                    _idx = PlayerPrefs.GetInt("MusicID");
                    SoundManager.MusicInfoTable.SetMusicInfo(GAMEMODE.INDIVIDUAL_CLASSIC, _idx, (int)_score);
                }
            }
        }
    }

    /// <summary>
    /// Each pass moves every unfinished gauge forward by 0.02, or by whatever is left if that is
    /// smaller, then waits 0.01 s. A target of 0.05 fills as 0.02, 0.02, then 0.01, and a full
    /// gauge takes 50 passes.
    /// </summary>
    IEnumerator Process()
    {
        m_scoreGaugeLoading = true;
        CurrentGauge.fillAmount = 0;
        MyBestGauge.fillAmount = 0;
        TopRecordGauge.fillAmount = 0;

        // The loop runs until all three remaining amounts reach zero, so gauges with smaller
        // targets stop while the others keep growing.
        while (CurrentFillAmount > 0 || MyBestFillAmount > 0 || TopRecordFillAmount > 0)
        {
            if (CurrentFillAmount > 0)
            {
                if (CurrentFillAmount > 0.02f)
                {
                    CurrentGauge.fillAmount += 0.02f;
                    CurrentFillAmount -= 0.02f;
                }
                else
                {
                    CurrentGauge.fillAmount += CurrentFillAmount;
                    CurrentFillAmount = 0f;
                }
            }

            if (MyBestFillAmount > 0)
            {
                if (MyBestFillAmount > 0.02f)
                {
                    MyBestGauge.fillAmount += 0.02f;
                    MyBestFillAmount -= 0.02f;
                }
                else
                {
                    MyBestGauge.fillAmount += MyBestFillAmount;
                    MyBestFillAmount = 0f;
                }
            }

            if (TopRecordFillAmount > 0)
            {
                if (TopRecordFillAmount > 0.02f)
                {
                    TopRecordGauge.fillAmount += 0.02f;
                    TopRecordFillAmount -= 0.02f;
                }
                else
                {
                    TopRecordGauge.fillAmount += TopRecordFillAmount;
                    TopRecordFillAmount = 0f;
                }
            }
            yield return new WaitForSeconds(0.01f);
        }
        m_scoreGaugeLoading = false;
    }

    /// <summary>
    /// Both this result and the stored best are turned into star counts by GetRecordByScore, using
    /// the track's max score and the cutline for its level. A strictly higher count in a
    /// record-registering mode is animated as new; otherwise the old count is shown at once.
    /// </summary>
    public void NewRecord(ResultSlot result)
    {
        GAMEMODE _mode = SceneManager.GameMode;
        bool bRankingRecordMode = CustomFunction.IsRegistableRecord(_mode);

        bool isBubble = CustomFunction.IsBubbleMode(_mode);
        int index = 0;
        if (isBubble)
        {
            index = PlayerPrefs.GetInt("MusicID_Bubble");
        }
        else
        {
            index = PlayerPrefs.GetInt("MusicID");
        }

        MusicInfo info = SoundManager.MusicInfoTable.GetMusicInfo(index, _mode);
        int[] cutline = SoundManager.MusicInfoTable.GetCutline(isBubble, info.Level);
        int score = CustomFunction.GetRecordByScore((int)result.Score, info.MaxScore, cutline);
        // Stays 0 when there is no personal best, so any positive star count from this result is
        // treated as new.
        int record = 0;

        if (RankingManager.Inst.YourRecord != null)
        {
            record = CustomFunction.GetRecordByScore((int)RankingManager.Inst.YourRecord.TotalScore, info.MaxScore, cutline);
        }
        bool getFlag = result.Flag[(int)Result_SlotFlag.IsGetLuckStar];

        if (record < score && bRankingRecordMode != false)
        {
            StartCoroutine(Co_AnimateRecord(score, true, getFlag, info.Title));
        }
        else
        {
            StartCoroutine(Co_AnimateRecord(record, false, getFlag, info.Title));
        }
    }

    /// <summary>
    /// For a new record, this waits until Player.m_Wait clears, then reveals each star in turn with
    /// a sound, pausing its Delay plus Duration before the next. Otherwise the first record stars
    /// go straight to their end state. record cannot exceed ScaleSprites.Length, or the indexing
    /// throws.
    /// </summary>
    IEnumerator Co_AnimateRecord(int record, bool isNewRecord, bool getLuckCoin, string musicTitle)
    {
        if (isNewRecord)
        {
            while (Player.m_Wait == true)
                yield return Yielders.EndOfFrame;

            for (int i = 0; i < record; i++)
            {
                float time = ScaleSprites[i].Delay + ScaleSprites[i].Duration;
                ScaleSprites[i].OnScaleSprite();
                SoundManager.Inst.PlaySE(eSoundEffect.Gain_Star);
                yield return Yielders.GetSecond(time);
            }
        }
        else
        {
            for (int i = 0; i < record; i++)
            {
                ScaleSprites[i].EndScaleSprite();
            }
        }

        // The coin reveal waits DelayAnimation after the stars, starts every jump sprite together,
        // plays one coin sound and posts a message with the track title.
        if (getLuckCoin)
        {
            yield return Yielders.GetSecond(DelayAnimation);
            for (int i = 0; i < SpineJumpSprites.Length; i++)
            {
                SpineJumpSprites[i].OnSpineJumpSprite();
            }
            SoundManager.Inst.PlaySE(eSoundEffect.Gain_Coin);
            EventHub.SystemMessage(TextManager.Inst.GetText(TextEnum.SystemMessage_GainLuckyCoin, new string[]{ musicTitle }));
        }
    }
}
