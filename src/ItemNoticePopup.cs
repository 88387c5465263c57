/*
 * Short-lived notice label. Each SetText replaces the text, shifts the popup in the quiz scene,
 * raises it to the top layer and restarts a three-second timer, after which UIManager removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemNoticePopup : MonoBehaviour
{
    public UILabel m_Label;
    #region function

    public void SetText(string _text)
    {
        //퀴즈신에서 솔티가 외치지 않도록 합니다.
        transform.localPosition = SceneManager.IsIngameQuiz ? new Vector3(0,78,0) : Vector3.zero;
        // Cancelling the pending Close restarts the countdown, so every new message gets the full
        // 3 seconds.
        CancelInvoke("Close");
        m_Label.text = _text;
        CustomFunction.ChangeTopLayer(gameObject);
        Invoke("Close", 3.0f);

    }

    private void Close()
    {
        UIManager.Inst.Remove(UITYPE.ITEM_NOTICE_POPUP);
    }
    #endregion
}
