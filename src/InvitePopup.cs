/*
 * Invite dialog: the user types a name, and Confirm sends it through a NetComponent_EventInvite
 * created in Awake. Guests get a disabled confirm button on every enable, and Confirm also returns
 * early for them. A successful reply notifies QuestManager, ends the loading overlay and closes
 * the popup. A failure only ends the overlay, so the user can try again. OnDestroy disposes the
 * network component and removes the close hook.
 */
using UnityEngine;

public class InvitePopup : Popup_Base
{
    public UIInput Input;
    public Button_Custom m_Confirm;
    public BoxCollider m_ConfirmCollider;

    private NetComponent_EventInvite m_Net;
    #region monobehaviour
    private void Awake()
    {
        m_Net = new NetComponent_EventInvite();
        m_Net.SuccessCallback += Success;
        m_Net.FailureCallback += Failure;
        EventHub.Inst.OnClosePopup += Close;
    }

    protected override void OnEnable()
    {
        // The base call keeps the top-layer placement done by Popup_Base.
        base.OnEnable();
        //게스트라면 버튼을 누를 수 없습니다.
        if (PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
        {
            // Turning off the collider blocks clicks, while SetState only changes how the button
            // looks.
            m_ConfirmCollider.enabled = false;
            m_Confirm.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            m_ConfirmCollider.enabled = true;
            m_Confirm.SetState(UIButtonColor.State.Normal, true);
        }
    }
    void OnDestroy()
    {
        m_Net.Dispose();
        EventHub.Inst.OnClosePopup -= Close;
    }
    #endregion
    #region function
    public void Confirm()
    {
        if (PlayerInfo.Inst.LoginType == LOGIN_TYPE.GUEST)
        {
            // This second guard covers calls that do not come from the button.
            return;
        }
        if (string.IsNullOrEmpty(Input.value))
        {
            UIManager.Inst.Popup_Message(TextEnum.Invite_InputName);
            return;
        }
        // The name is set first, then OnEvent sends the request.
        m_Net.InviteUser(Input.value);
        m_Net.OnEvent();
    }
    public void Cancel()
    {
        Close();
    }
    private void Success()
    {
        QuestManager.Inst.InviteSuccess();
        NetLoading.Inst.EndLoadingImmediately(false);
        Close();
    }
    private void Failure()
    {
        NetLoading.Inst.EndLoadingImmediately(false);
    }
    private void Close()
    {
        // The popup leaves the scene's added-UI list before UIManager closes it.
        SceneManager.Inst.RemoveUI_AddScene(UITYPE.POPUP_INVITE);
        UIManager.Inst.PopupClose(UITYPE.POPUP_INVITE);
    }
    #endregion
}
