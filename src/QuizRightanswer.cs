/*
 * Shows a player's answer balloon for six seconds. The background reflects success or failure; OX
 * answers appear as an O or X sprite and other types as text. StartBulb separately flashes a bulb
 * sprite, and Hide cancels both and resets the bulb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuizRightanswer : MonoBehaviour
{
    public GameObject goQuizRightanswer;
    public UISprite spBack;
    public UISprite spOX;
    public UILabel lbText;
    public UISprite spBulb;

    private Transform myTrans;

    private readonly string strSuccess = "balloon_success";
    private readonly string strFaild = "balloon_fail";
    private readonly string strOXSuccess = "balloon_success_o";
    private readonly string strOXFaild = "balloon_fail_x";

    void Awake()
    {
        myTrans = base.transform;
        this.goQuizRightanswer.SetActive(false);
        this.spBulb.alpha = 0f;
    }

    public void Show(EQuizType type, string rightanswer, bool isSuccess)
    {
        this.goQuizRightanswer.SetActive(true);
        this.spBack.spriteName = (isSuccess ? this.strSuccess : this.strFaild);
        this.spBack.MakePixelPerfect();

        switch (type)
        {
            case EQuizType.OX:
                this.spOX.enabled = true;
                this.lbText.enabled = false;
                // Only the exact strings "O" and "X" pick a sprite; anything else clears the
                // sprite name.
                switch (rightanswer)
                {
                    case "O":
                        this.spOX.spriteName = this.strOXSuccess;
                        break;
                    case "X":
                        this.spOX.spriteName = this.strOXFaild;
                        break;
                    default:
                        this.spOX.spriteName = string.Empty;
                        break;
                }
                break;
            default:
                this.spOX.enabled = false;
                this.lbText.enabled = true;
                this.lbText.text = rightanswer;
                break;
        }
        // The balloon hides itself after six seconds unless Hide runs first.
        this.StartCoroutine(this.HideProcess());
    }

    public void Hide()
    {
        // StopAllCoroutines also cancels a running bulb flash, which is why the alpha is reset
        // here.
        this.StopAllCoroutines();
        this.goQuizRightanswer.SetActive(false);
        this.spBulb.alpha = 0f;
    }

    public void StartBulb()
    {
        this.StartCoroutine(this.BulbProcess());
    }

    IEnumerator HideProcess()
    {
        yield return new WaitForSeconds(6f);
        this.goQuizRightanswer.SetActive(false);
    }

    /// <summary>
    /// Timeline: dark for 0.6 s, fade in over 0.1 s, lit for 0.5 s, fade out over 0.1 s, about 1.3
    /// s in all. Alpha is set directly after each fade so it ends at exactly 1 or 0.
    /// </summary>
    IEnumerator BulbProcess()
    {
        this.spBulb.alpha = 0f;
        yield return new WaitForSeconds(0.6f);
        TweenAlpha.Begin(this.spBulb.gameObject, 0.1f, 1f);
        yield return new WaitForSeconds(0.1f);
        this.spBulb.alpha = 1f;
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(this.spBulb.gameObject, 0.1f, 0f);
        yield return new WaitForSeconds(0.1f);
        this.spBulb.alpha = 0f;
    }
}
