/*
 * Moves a group of spotlight animators onto a target and fades them in, or parks them far off and
 * resets them. Awake caches the animators and starts hidden.
 */
using UnityEngine;

public class QuizSpotlightCtrl : MonoBehaviour
{
    public GameObject goSpotlight;

    private Animator[] animSpotlight;

    private Transform myTrans;

    void Awake()
    {
        myTrans = base.transform;
        this.SettingSpotlight();
        this.HideSpotlight();
    }

    private void SettingSpotlight()
    {
        this.animSpotlight = this.goSpotlight.GetComponentsInChildren<Animator>();
    }

    public void ShowSpotlight(Transform target)
    {
        this.myTrans.position = target.position;
        for (int i = 0; i < this.animSpotlight.Length; ++i)
        {
            // Rebind resets each animator before the FadeIn trigger, so a repeated show replays
            // the fade from the start.
            this.animSpotlight[i].Rebind();
            this.animSpotlight[i].SetTrigger("FadeIn");
        }
    }

    public void HideSpotlight()
    {
        this.myTrans.position = new Vector3(-9999f, 0f, 0f);
        for (int i = 0; i < this.animSpotlight.Length; ++i)
        {
            this.animSpotlight[i].Stop();
            this.animSpotlight[i].Rebind();
        }
    }
}
