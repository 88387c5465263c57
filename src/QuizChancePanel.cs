/*
 * Drives the chance roulette panel. SettingChance builds one wheel item per chance ID, places
 * icons around the wheel, and adds guide entries for types above 1, then hides the panel. Show
 * marks the previously shown pick as failed, sets the icon and sound for the new target, and
 * starts the countdown coroutine. StartSpin stops the countdown and spins the wheel; EffectProcess
 * reveals the selection once the wheel stops. Callers poll isEndCount and isEndEffect to follow
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class QuizChancePanel : MonoBehaviour
{
    public RouletteController rouletteController;
    public GameObject goRouletteItem, goSelectItem, goRotationGuide;
    public Transform tfChanceGuideList;
    public Color coloerChanceGuideName_Good = Color.white;
    public Color coloerChanceGuideName_Bad = Color.white;

    public UISprite spRoulette, spCount, spSelect;
    public UILabel lbUserName;

    /// <summary>
    /// Keyed by chance ID and filled in SettingItem. Dictionary.Add throws on a duplicate key, so
    /// running SettingChance twice with the same IDs would throw.
    /// </summary>
    private Dictionary<int, UISprite> dicChanceIcons = new Dictionary<int, UISprite>();

    /// <summary>
    /// Remembers the last target so the next Show can mark it failed; 0 means there was none.
    /// </summary>
    private int prevChanceID = 0;
    private StringBuilder sbTimer = new StringBuilder(2);
    private string strCurrentSound = string.Empty;

    private const string strRouletteCount = "chance_roulette_count";
    private const string strChanceGuideBack_Good = "chance_popup_help_good";
    private const string strChanceGuideBack_Bad = "chance_popup_help_bad";

    public bool isEndCount { get; private set; }
    public bool isEndEffect { get; private set; }

    public void Show(string userName, uint targetID, bool isTouchState, float time)
    {
        // Gives the previous target's wheel icon the fail sprite, so a used chance stays marked.
        if (prevChanceID != 0 && dicChanceIcons.ContainsKey(prevChanceID))
        {
            dicChanceIcons[prevChanceID].spriteName = "chance_icon_fail";
            dicChanceIcons[prevChanceID].MakePixelPerfect();
        }

        QUIZ_CHANCE_DATA currentData = null;
        // A targetID of 0 shows the fail icon and the bad sound. A nonzero ID missing from the
        // table raises an error popup and returns without showing the panel.
        if (0 < targetID)
        {
            if (TableManager.Inst.m_QuizChanceTable.ContainsKey((int)targetID))
            {
                currentData = TableManager.Inst.m_QuizChanceTable[(int)targetID];
            }
            else
            {
                ErrorPopup.Popup("QuizChancePanel Show QuizChanceTable Not ID : " + targetID);
                return;
            }
        }

        isEndCount = false;
        isEndEffect = false;
        gameObject.SetActive(true);

        strCurrentSound = "QZ_Chance_Bad";
        if (currentData != null && currentData.isQuestion)
        {
            // Only question entries get a positive sound: Type 1 plays the gold sound, and any
            // other type plays the good sound.
            strCurrentSound = (currentData.Type == 1 ? "QZ_Chance_Gold" : "QZ_Chance_Good");
        }
        spSelect.spriteName = (currentData == null ? "chance_icon_fail" : currentData.IconName);
        spSelect.MakePixelPerfect();

        lbUserName.text = userName;
        // Stored even when it is 0, so the next Show skips the fail marking.
        prevChanceID = (int)targetID;

        rouletteController.SetTouchState(isTouchState);
        goRotationGuide.SetActive(isTouchState);

        SetRouletteCount(time);
    }

    private IEnumerator iTimer = null;
    public void SetRouletteCount(float time)
    {
        gameObject.SetActive(true);
        // Stops any running countdown first, so two timers never write to spCount.
        if (iTimer != null)
        {
            StopCoroutine(iTimer);
        }
        iTimer = Timer(time);
        StartCoroutine(iTimer);
    }

    private IEnumerator Timer(float count)
    {
        spCount.enabled = true;
        // The sprite name is the base name plus a number; for example, time 3 gives
        // "chance_roulette_count3".
        spCount.spriteName = strRouletteCount + count;
        System.DateTime nextCount = TimeManager.GetDateTime().AddSeconds(count);
        int currntCount = -1;
        while (true)
        {
            System.TimeSpan span = nextCount - TimeManager.GetDateTime();
            if (span.Ticks < 0)
            {
                spCount.spriteName = strRouletteCount + 0;
                isEndCount = true;
                yield break;
            }

            // The sprite changes only when the whole-second value changes, and it shows that value
            // plus one. With 2.4 s left it shows 3; with 0.3 s left it shows 1. Once the span goes
            // negative, it shows 0 and sets isEndCount.
            if ((int)span.TotalSeconds != currntCount)
            {
                currntCount = (int)span.TotalSeconds;
                sbTimer.Length = 0;
                sbTimer.Append(currntCount + 1);
                spCount.spriteName = strRouletteCount + sbTimer;
            }

            yield return null;
        }
    }

    public void Hide()
    {
        // Stops both the countdown and EffectProcess, so isEndCount and isEndEffect keep whatever
        // values they had.
        StopAllCoroutines();
        goSelectItem.SetActive(false);
        gameObject.SetActive(false);
    }

    public void SettingChance(uint[] ids)
    {
        GameObject baseGuide = null;
        for (int i = 0; i < ids.Length; i++)
        {
            QUIZ_CHANCE_DATA data;
            if (TableManager.Inst.m_QuizChanceTable.ContainsKey((int)ids[i]))
            {
                data = TableManager.Inst.m_QuizChanceTable[(int)ids[i]];
            }
            else
            {
                ErrorPopup.Popup("SettingChance QuizChanceTable Not ID : " + ids[i]);
                continue;
            }

            // Wheel slot i is paired with ids[i], so ids must not be longer than rouletInofs. If
            // an ID is missing from the table, slot i keeps its old ID and gets no icon.
            RouletteItem item = rouletteController.roulette.rouletInofs[i];
            item.ID = ids[i];
            Transform tf = null;
            // The first ID reuses the goRouletteItem template itself; later IDs clone it under
            // spRoulette.
            if (i == 0)
            {
                tf = goRouletteItem.transform;
            }
            else
            {
                tf = GameObject.Instantiate(goRouletteItem).transform;
                tf.SetParent(spRoulette.transform, false);
            }
            SettingItem(tf, data, item);

            // Types above 1 get a guide entry. The first reuses the list's first child, and later
            // entries are cloned from it.
            if (1 < data.Type)
            {
                if (baseGuide == null)
                {
                    tf = tfChanceGuideList.GetChild(0);
                    baseGuide = tf.gameObject;
                }
                else
                {
                    tf = GameObject.Instantiate(baseGuide).transform;
                    tf.SetParent(tfChanceGuideList.transform, false);
                }

                SettingChanceGuide(tf, data);
            }
        }

        // Lays out the grid again after guide entries are added.
        tfChanceGuideList.GetComponent<UIGrid>().Reposition();

        goSelectItem.SetActive(false);
        // The panel ends setup hidden; Show reveals it.
        Hide();
    }

    private void SettingItem(Transform tf, QUIZ_CHANCE_DATA data, RouletteItem rouletteItem)
    {
        UISprite icon = tf.Find("Icon").GetComponentInChildren<UISprite>();
        icon.spriteName = data.IconName;
        icon.MakePixelPerfect();
        dicChanceIcons.Add(data.ID, icon);

        tf.gameObject.name = data.ID.ToString();

        // Places the icon at the middle of its slice; a slice from 0 to 60 degrees gives 30. Using
        // sin for x and cos for y measures the angle clockwise from up. The icon sits at radius
        // 150, and tf.up points it outward from the centre.
        float angle = rouletteItem.angleStart + (rouletteItem.angleEnd - rouletteItem.angleStart) / 2f;
        Vector3 v = new Vector3(Mathf.Sin(angle * (Mathf.PI / 180)), Mathf.Cos(angle * (Mathf.PI / 180)), 0);

        tf.localPosition = v.normalized * 150f;
        tf.up = v.normalized;
    }

    private void SettingChanceGuide(Transform tf, QUIZ_CHANCE_DATA data)
    {
        // Type 2 uses the good look; any other type above 1 uses the bad look.
        bool isGood = data.Type == 2;
        tf.Find("Back").GetComponent<UISprite>().spriteName = (isGood ? strChanceGuideBack_Good : strChanceGuideBack_Bad);

        UISprite icon = tf.Find("Icon").GetComponentInChildren<UISprite>();
        icon.spriteName = data.IconName;
        icon.MakePixelPerfect();

        tf.Find("Content").GetComponent<UILabel>().text = data.Content;

        Color col = (isGood ? coloerChanceGuideName_Good : coloerChanceGuideName_Bad);
        Transform tfName = tf.Find("Name");
        UILabel labelFront = tfName.GetComponent<UILabel>();
        labelFront.text = data.Title;
        labelFront.effectColor = col;

        // The Name label and its labelBack child both get the title and the colour.
        UILabel labelBack = tfName.Find("labelBack").GetComponent<UILabel>();
        labelBack.text = data.Title;
        labelBack.color = col;
        labelBack.effectColor = col;
    }

    public void StartSpin()
    {
        if (iTimer != null)
        {
            StopCoroutine(iTimer);
            iTimer = null;
        }
        // Set to true so callers waiting on the countdown can proceed even when the spin starts
        // early.
        isEndCount = true;
        spCount.enabled = false;
        goRotationGuide.SetActive(false);
        rouletteController.StartSpin();

        StartCoroutine(EffectProcess());
    }

    public void ShowEffecEnding()
    {
        gameObject.SetActive(true);
        goSelectItem.SetActive(true);
        rouletteController.SetEnding();
    }

    private IEnumerator EffectProcess()
    {
        float time = Time.time;

        // Polls each frame until the wheel stops.
        while (rouletteController.isRun)
        {
            yield return null;
        }

        // Plays the sound chosen in the last Show.
        InGameManager_Quiz.instance.ingameUI.PlaySound(strCurrentSound, false, false, true);
        goSelectItem.SetActive(true);

        // Keeps the selection visible for 3 seconds before setting isEndEffect.
        WaitForSeconds delay = new WaitForSeconds(3f);
        yield return delay;

        goSelectItem.SetActive(false);
        isEndEffect = true;
    }
}
