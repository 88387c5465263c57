/*
 * Plays emotions for one quiz character through the CharData given in SetData, but only while
 * SetEmotionActive has enabled it. A targeted emotion passes the target's position and posts a
 * message naming both characters. An untargeted one resets rotation first. A watcher coroutine
 * resets rotation once the animation controller's emotion name changes.
 */
using System.Collections;
using UnityEngine;

public class QuizCharacter : MonoBehaviour
{
    private CharManager_Quiz.CharData charData;

    public void SetData(CharManager_Quiz.CharData _data)
    {
        charData = _data;
    }

    private IEnumerator iCheckEmotion = null;
    /// <summary>
    /// Captures the current emotion name, then checks every frame and resets rotation once the name
    /// differs.
    /// </summary>
    private IEnumerator CheckEmotionProcess()
    {
        string emotionName = charData.charCtrl.m_AniCtrl.currentEmotionName;
        while (true)
        {
            if (charData.charCtrl.m_AniCtrl.currentEmotionName != emotionName)
            {
                charData.charCtrl.transform.localRotation = Quaternion.identity;
                yield break;
            }
            yield return null;
        }
    }

    private bool isEmotionActive = false;
    public void SetEmotionActive(bool b)
    {
        isEmotionActive = b;
    }

    public void PlayEmotion(int emotionID, CharManager_Quiz.CharData targetUser)
    {
        if (isEmotionActive == false) return;

        if (targetUser != null)
        {
            charData.charCtrl.SetEmotion_Single(emotionID, charData.charInfo.NickName, targetUser.charObj.transform.position);

            // Chat_Single_Taget is formatted with this character's nickname as {0} and the
            // target's nickname as {1}.
            string strMsg = string.Format(EmotionManager.Inst.GetEmotionInfo(emotionID).Chat_Single_Taget, charData.charInfo.NickName, targetUser.charInfo.NickName);
            EventHub.SystemMessage(strMsg);
        }
        else
        {
            charData.charCtrl.transform.localRotation = Quaternion.identity;
            charData.charCtrl.SetEmotion_Single(emotionID, charData.charInfo.NickName);

            string strMsg = string.Format(EmotionManager.Inst.GetEmotionInfo(emotionID).Chat_Single, charData.charInfo.NickName);
            EventHub.SystemMessage(strMsg);
        }

        // Only one watcher runs at a time. It starts after SetEmotion_Single, so it captures the
        // new emotion's name and waits for the next change.
        if (iCheckEmotion != null) StopCoroutine(iCheckEmotion);
        iCheckEmotion = CheckEmotionProcess();
        StartCoroutine(iCheckEmotion);
    }
}
