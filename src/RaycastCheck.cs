/*
 * Lets a player tap another character in the waiting room to open the emotion window for that
 * character. A press is raycast from the main camera. If it hits a Player-tagged collider, the
 * name of that collider's grandparent is stored and Waitingroom_State's m_isRayCast flag is
 * raised. The release is raycast again, and the window opens only if it lands on the same
 * character. The zoom-play event clears the stored name and the flag, which cancels a pending
 * press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaycastCheck : MonoBehaviour
{
    /// <summary>
    /// Name of the grandparent of the pressed Player collider; it is emptied once a press is
    /// cancelled, consumed or misses a character.
    /// </summary>
    string m_Name;
    Camera UICam;

    private void Awake()
    {
        EventHub.Inst.OnZoomPlay_Waitingroom += Cancel;
        UICam = GameObject.Find("UI Root").transform.FindChild("UICamera").GetComponent<Camera>();
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnZoomPlay_Waitingroom -= Cancel;
    }

    private void Cancel()
    {
        // m_Name starts null, which also passes this test, so the first cancel clears the flag
        // even if no press was stored.
        if (m_Name != "")
        {
            m_Name = "";

            if (Waitingroom_State.Inst != null)
                Waitingroom_State.Inst.m_isRayCast = false;
        }
    }

    private void Update()
    {
        // Returning here skips the release check too, so a pending press stays stored until a
        // later release or Cancel.
        if (TouchCtrl.EnableUI == false || PlayerInfo.Inst.IsObserver)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            List<UICamera.MouseOrTouch> touches = UICamera.activeTouches;
            for (int i = 0; i < touches.Count; ++i)
            {
                // A press on an NGUI widget returns before any raycast, so UI taps never select a
                // character and this frame's release check is skipped as well.
                if (touches[i].isOverUI)
                    return;
            }

            RaycastHit hit = new RaycastHit();
            Vector3 pos = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(pos);
            if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
            {
                if (hit.collider.tag == "Player")
                {
                    m_Name = hit.collider.transform.parent.parent.name;

                    if (Waitingroom_State.Inst != null)
                        Waitingroom_State.Inst.m_isRayCast = true;
                }
                else
                {
                    m_Name = "";
                }
            }
        }

        if (Waitingroom_State.Inst != null && Waitingroom_State.Inst.m_isRayCast && Input.GetMouseButtonUp(0))
        {
            if (m_Name != "")
            {
                RaycastHit hit = new RaycastHit();
                Vector3 pos = Input.mousePosition;
                Ray ray = Camera.main.ScreenPointToRay(pos);
                if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
                {
                    // The release is raycast again, so the menu opens only when the pressed character
                    // is still under the pointer at release.
                    Transform tr = hit.collider.tag == "Player" ? hit.collider.transform.parent.parent : null;
                    CharInfo info = tr != null && m_Name == tr.name ? tr.GetComponent<CharInfo>() : null;
                    if (info != null)
                    {
                        UIManager.Inst.OpenEmotionWindow(info.NickName, info.m_UID);
                    }
                }
            }

            Waitingroom_State.Inst.m_isRayCast = false;
            m_Name = "";
        }
    }

    private IEnumerator InitUserTooltip(CharInfo _info)
    {
        UIManager.Inst.PopupUI(UITYPE.POPUP_USERTOOLTIP);
        while (UIManager.Inst.Loaded(UITYPE.POPUP_USERTOOLTIP) == false)
            yield return Yielders.EndOfFrame;

        UIManager.Inst.OpenEmotionWindow(_info.NickName, _info.m_UID);
        UserTooltipPopup userTooltip = UIManager.Inst.UIObj(UITYPE.POPUP_USERTOOLTIP).GetComponent<UserTooltipPopup>();

        string userName = _info.NickName;

        userTooltip.Init(userName);
    }
}
