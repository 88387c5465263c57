/*
 * Team version of the answer balloon, with one shared background and a left and a right slot.
 * Characters are registered with AddCharacter in order; the first goes to the left slot and every
 * later one to the right. Show fills that character's slot and restarts a six-second hide timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizRightanswerTeam : MonoBehaviour
{
    public GameObject goQuizRightanswer;
    public UISprite spBack;
    public UISprite spLeftOX;
    public UISprite spRightOX;
    public UILabel lbLeftText;
    public UILabel lbRightText;

    private Transform myTrans;

    private readonly string strSuccess = "balloon_success_team";
    private readonly string strFaild = "balloon_fail_team";
    private readonly string strOXSuccess = "balloon_success_o";
    private readonly string strOXFaild = "balloon_fail_x";

    /// <summary>
    /// Maps a character uid to its registration order. Adding a uid twice makes Dictionary.Add
    /// throw, and calling Show with an unregistered uid throws KeyNotFoundException.
    /// </summary>
    private Dictionary<uint, int> index = new Dictionary<uint, int>();

    void Awake()
    {
        this.goQuizRightanswer.SetActive(false);
    }

    public void AddCharacter(uint uid)
    {
        int _index = this.index.Count;
        this.index.Add(uid, _index);
    }

    public void Show(uint uid, EQuizType type, string rightanswer, bool isSuccess)
    {
        this.goQuizRightanswer.SetActive(true);
        this.spBack.spriteName = (isSuccess ? this.strSuccess : this.strFaild);
        this.spBack.MakePixelPerfect();

        UISprite spOX;
        UILabel lbText;
        if (this.index[uid] == 0)
        {
            spOX = this.spLeftOX;
            lbText = this.lbLeftText;
        }
        else
        {
            spOX = this.spRightOX;
            lbText = this.lbRightText;
        }


        switch (type)
        {
            case EQuizType.OX:
                spOX.enabled = true;
                lbText.enabled = false;
                // Any OX answer other than "O" shows the X sprite.
                spOX.spriteName = (rightanswer == "O" ? this.strOXSuccess : this.strOXFaild);
                break;
            default:
                spOX.enabled = false;
                lbText.enabled = true;
                lbText.text = rightanswer;
                break;
        }
        // Stopping earlier coroutines means a second answer restarts the six-second countdown,
        // instead of letting the first timer hide the balloon.
        this.StopAllCoroutines();
        this.StartCoroutine(this.HideProcess());
    }

    public void Hide()
    {
        this.StopAllCoroutines();
        this.goQuizRightanswer.SetActive(false);
    }

    IEnumerator HideProcess()
    {
        yield return new WaitForSeconds(6f);
        this.goQuizRightanswer.SetActive(false);
    }
}
