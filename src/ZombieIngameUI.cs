/*
 * Drives the zombie round's overlay: the intro banner with a siren, the infection scratches and
 * warning, hiding the infection overlay during dance time, and the result screen. The instance
 * registers itself as Inst in Start, so callers that reach Inst before then get null. OnResult
 * sets m_IsEnd, and after that OnIntro and OnInfection do nothing.
 */
using UnityEngine;
using System.Collections;

public class ZombieIngameUI : MonoBehaviour
{
    public UISprite IntroSprite;
    public UISprite WarningSprite;
    public TweenAlpha WarningAlpha;
    public UISprite InfectionSprite;
    public UISprite Scratch1;
    public UISprite Scratch2;
    public UISprite ResultSprite;
    public UITexture EndingTexture;
    [HideInInspector]
    public bool IsAlive = true;

    private static ZombieIngameUI m_inst = null;
	public static ZombieIngameUI Inst { get { return m_inst; } }

    /// <summary>
    /// Once set, the infection overlay stays up for the rest of the round, except while dance time
    /// hides it.
    /// </summary>
    private bool m_isInfected = false;
    private bool m_IsEnd = false;

    private Transform m_background;
    private EventDelegate m_endFuncfion;

    #region EnableFunction
    public void OnIntro()
    {
        if (m_IsEnd)
            return;

        StartCoroutine(Co_Intro());
    }

    public void OnInfection()
    {
        if (m_IsEnd)
            return;

        StartCoroutine(Co_Infection());
    }

	public void OnDanceTime(bool isOn)
	{
		if (isOn)
		{
			if (m_isInfected)
			{
				// Hides the overlay only while dance time runs; the other branch restores it.
				InfectionSprite.alpha = 0f;
			}
		}
		else
		{ 
			if (m_isInfected)
			{
				InfectionSprite.alpha = 1f;
			}
		}
	}

    public void OnResult(bool isAlive)
    {
        m_IsEnd = true;
        WarningAlpha.enabled = false;
        WarningSprite.alpha = 0f;
        InfectionSprite.alpha = 0f;
        // Result view: the warning, infection overlay, score rows, music info, shortcut UI and
        // name tags are cleared, and the sprite and BGM follow isAlive.
        ResultSprite.alpha = 1f;

        if (isAlive)
        {
            ResultSprite.spriteName = "zombie_result_success";
        }
        else
        { 
            ResultSprite.spriteName = "zombie_result_fail";
        }

        // The background instance is kept so that OnDestroy can remove it together with this UI.
        m_background = Instantiate(Resources.Load<Transform>("Prefab/UI Background"));
        m_background.Find("Background").GetComponent<UITexture>().mainTexture = EndingTexture.mainTexture;

	StageLoader.Inst.SetLayer(LayerMask.NameToLayer("HIDEMASK"));

	GameObject MusicInfo = UIManager.Inst.UIObj(UITYPE.CLASSIC_MUSICINFO);
 	if (MusicInfo != null)
		MusicInfo.SetActive(false);
	GameObject ShortCut = UIManager.Inst.UIObj(UITYPE.INGAME_SHORTCUT);
	if (ShortCut != null)
		ShortCut.SetActive(false);
	Transform ScoreTr = transform.Find("Score");
	if (ScoreTr != null)
	{
		for (int i = 0; i < ScoreTr.childCount; i++)
			{
				// Children are looked up by the names Score1, Score2 and onward, one per child, so
				// each must exist under that name.
				Transform ScoreChilde = ScoreTr.FindChild("Score" + (i + 1));
				ScoreChilde.GetComponent<UIWidget>().alpha = 0f;
			}
	}
	EventHub.HideNameTag(true);
	if (isAlive)
		SoundManager.Inst.PlayResultBGM(true);
	else
		SoundManager.Inst.PlayResultBGM(false);
    }
    #endregion

    #region Coroutine
    IEnumerator Co_Intro()
    {
        IntroSprite.alpha = 1f;
        SoundManager.Inst.PlaySE(eSoundEffect.Zombie_Siren);

        // Waits on wall-clock time, so the wait does not follow Time.timeScale.
        System.DateTime targetTime = System.DateTime.Now.AddSeconds(2);
        while (System.DateTime.Now < targetTime)
        {
            yield return Yielders.EndOfFrame;
        }

        IntroSprite.alpha = 0f;
    }

    IEnumerator Co_Infection()
    {
        // The warning tween restarts from its beginning. The first scratch shows at once and the
        // second 0.2 s later; both are cleared at 2 s, while InfectionSprite stays at full alpha.
        m_isInfected = true;

        WarningAlpha.ResetToBeginning();
        WarningAlpha.enabled = true;
        InfectionSprite.alpha = 1f;
        Scratch1.alpha = 1f;
        SoundManager.Inst.PlaySE(eSoundEffect.Zombie_Scrach);

        System.DateTime startTime = System.DateTime.Now;
        System.DateTime scratch = startTime.AddSeconds(0.20f);
        System.DateTime endTime = startTime.AddSeconds(2);

        while (System.DateTime.Now < scratch)
        {
            yield return Yielders.EndOfFrame;
        }

        Scratch2.alpha = 1f;
        SoundManager.Inst.PlaySE(eSoundEffect.Zombie_Scrach);

        while (System.DateTime.Now < endTime)
        {
            yield return Yielders.EndOfFrame;
        }

        Scratch1.alpha = 0f;
        Scratch2.alpha = 0f;
    }
    #endregion

    #region Unity Funcion
    void Start()
    {
        m_inst = this;
        // Every overlay starts invisible, and the warning tween starts stopped.
        IntroSprite.alpha = 0f;
        WarningSprite.alpha = 0f;
        WarningAlpha.enabled = false;
        InfectionSprite.alpha = 0f;
        Scratch1.alpha = 0f;
        Scratch2.alpha = 0f;
        EndingTexture.alpha = 0f;
        ResultSprite.alpha = 0f;
    }

    void OnDestroy()
    {
        if (m_background != null)
            Destroy(m_background.gameObject);
    }
    #endregion
}
