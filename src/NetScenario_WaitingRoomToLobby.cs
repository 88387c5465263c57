/*
 * Wraps a NetComponent_LeaveRoom created in the constructor. Leave, WaitForRecvLeaveRoom and
 * ExcuteGotoLobby forward to it. A successful leave reports success and loads the lobby scene, a
 * failure reports CallFailure(0), and OnDestroy disposes the component.
 */
using UnityEngine;

public class NetScenario_WaitingroomToLobby : NetScenario
{
    NetComponent_LeaveRoom m_Leave;
    
    int m_RoomNum;
    string m_Password;
    ENTER_TYPE m_Type;

	public NetScenario_WaitingroomToLobby()
    {
        m_Leave = new NetComponent_LeaveRoom();

        m_Leave.FailureCallback += FailureLeave;
        m_Leave.SuccessCallback += SuccessLeave;
    }

	void OnDestroy()
	{
        m_Leave.Dispose();
	}

    public void Leave()
    {
        m_Leave.OnEvent();
    }

    public void WaitForRecvLeaveRoom()
    {
        m_Leave.WaitForRecvLeaveRoom();
    }

    public void ExcuteGotoLobby()
    {
        m_Leave.ExcuteGotoLobby();
    }

    void FailureLeave()
    {
        DEBUG.Log("방나가기 실패");
        
        CallFailure(0);
    }

    void SuccessLeave()
    {
        DEBUG.Log("방나가기 성공");

        CallSuccess();
        SceneManager.Inst.LoadScene(SCENE.LOBBY, true, false);
    }
}
