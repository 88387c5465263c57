/*
 * Moves the client back to the lobby. On Start it connects to the login server and asks
 * UpdateInfoChecker to check update info; once that succeeds, it tears down the stage, reconnects
 * to the game server in Server.Inst.m_NowServer and loads the lobby scene. A 30-second wait guards
 * the login connection and falls back to the logo scene. A watcher coroutine turns a failed
 * game-server login into a disconnect popup whose OK button also returns to the logo. End clears
 * the in-game flag, disposes any net components still held and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class GotoLobby : MonoBehaviour
{
	private NetComponent_ConnectGameServer m_Server;
	private NetComponent_Disconnect m_Disconnect;
	private NetComponent_EnterRoom m_EnterRoom;
	private bool m_Continue;
	private System.Action m_callBack;

    /// <summary>
    /// The callback runs once, when the update-info check succeeds and before the lobby transition
    /// starts, so it has to be set before that point.
    /// </summary>
    public void SetCallBack(System.Action callback)
    {
        m_callBack = callback;
    }

    private bool isConnectingLoginServer = false;

    private Coroutine m_checkCoroutine;

    private bool FailConnect;

    private void Start()
	{
        StartCoroutine(LoginServerProcess());
    }

    IEnumerator LoginServerProcess()
    {
        GameObject obj = new GameObject();
        NetScenario_ConnectLoginServer m_NetLoginServer;
        m_NetLoginServer = obj.AddComponent<NetScenario_ConnectLoginServer>();
        m_NetLoginServer.name = typeof(NetScenario_ConnectLoginServer).ToString();

        m_NetLoginServer.SuccessCallback += LoginSeverSuccess;
        m_NetLoginServer.FailureCallbackResult += LoginSeverFailure;

        m_NetLoginServer.ServerConnect();

        // The countdown uses frame time, so the limit is 30 seconds of game time. Only
        // LoginSeverSuccess sets the flag that ends this loop early.
        float ftotalWaitTime = 30;
        while (!isConnectingLoginServer)
        {
            ftotalWaitTime -= Time.deltaTime;
            if (ftotalWaitTime < 0)
            {
                CustomFunction.GotoLogo();
                yield break;
            }

            yield return null;
        }
       
        // The helper object holding the login scenario is destroyed only on success; on timeout
        // the coroutine exits before reaching this line.
        Destroy(obj);
         
        yield return new WaitForEndOfFrame();
        
    }

    private void LoginSeverSuccess()
    {
        isConnectingLoginServer = true;
        UpdateInfoChecker.Inst.CheckInfo(CheckUpdateInfo, 1);       
    }

    private void LoginSeverFailure(int result)
    {
        // Result 11 is routed to the same update-info check as a success, passing the code through
        // instead of 1. Any other failure code goes straight to the logo.
        if (result == 11)
        {
            UpdateInfoChecker.Inst.CheckInfo(CheckUpdateInfo, result);
        }
        else
        {
            CustomFunction.GotoLogo();
        }
    }

    /// <summary>
    /// A failed check does nothing here and leaves this object alive.
    /// </summary>
    private void CheckUpdateInfo(bool _isSuccess)
    {
        if (_isSuccess)
        {
            if (m_callBack != null)
            {
                m_callBack();
            }

            OnGoto();
        }
    }

    private void OnGoto()
    {
        StartCoroutine(Goto());
    }

    private IEnumerator Goto()
	{
        EventHub.GotoLobby_Func();

        if (PlayerInfo.Inst != null)
        {
            PlayerInfo.Inst.m_isInit = false;
        }            
    
        //(인스펙션) 데일리 미션 체크
        if (DailyChallengeManager.Inst != null)
        {
            DailyChallengeManager.Inst.m_isAvailable = false;
        }

        SceneManager.Inst.IsDisconneted = true;

        UIManager.Inst.CloseSlideMenu();
        UIManager.Inst.LoadingWall();

        // 로딩스크린이 적용이 되야해서 한프레임 넘김
        if (UIManager.Inst.UILoading)
        {
            yield return null;
        }

        if (StageLoader.Inst != null)
        {
            StageLoader.Inst.DestroyStage();
        }
        DEBUG.Log("서버 접속 종료");

        // Success handlers run in the order added. Continue releases the wait loop below, and
        // SuccessServerLogin then stops the failure watcher so it never shows the popup.
        m_Server = new NetComponent_ConnectGameServer();
		m_Server.SetServerInfo(Server.Inst.m_NowServer);
		m_Server.SuccessCallback += Continue;
		m_Server.SuccessCallback += SuccessServerLogin;
		m_Server.FailureCallback += FailureServerLogin;

		m_Continue = false;

        // The watcher starts before WaitComplete is awaited, so a failure reported during that
        // wait is still caught.
        m_checkCoroutine = StartCoroutine(CheckConnecting());
		
        yield return StartCoroutine(m_Server.WaitComplete());

		// WaitComplete can also end on failure, so this loop moves on only after Continue has run.
		// After a failure it keeps waiting until End destroys the object, which stops this
		// coroutine.
		while (!m_Continue)
		{
			yield return Yielders.EndOfFrame;
		}

		m_Server.Dispose();
		m_Server = null;
		DEBUG.Log("해당 서버 접속 성공");
        
        Server.Inst.m_RoomNum = -1;

		SceneManager.Inst.LoadScene(SCENE.LOBBY);
		DEBUG.Log("로비 입장 성공");

        End();
	}

    /// <summary>
    /// Polls each frame until FailureServerLogin sets FailConnect; on success, SuccessServerLogin
    /// stops this coroutine first.
    /// </summary>
    private IEnumerator CheckConnecting()
    {
        while (!FailConnect)
        {
            yield return null;
        }

        // Subscribing before the popup opens makes sure the OK press is caught. The handler
        // unsubscribes itself, so it fires only once.
        EventHub.Inst.OnSquence_PopupOK += Inst_OnSquence_PopupOK;
        UIManager.Inst.Popup_OK(TextEnum.Network_Diconnect, (int)UIManager._PopupType.Network_DisconntPopup, 10000);                

        // The handler is held by EventHub, so it is still invoked after End destroys this object.
        End();
    }

    private void Inst_OnSquence_PopupOK()
    {
        EventHub.Inst.OnSquence_PopupOK -= Inst_OnSquence_PopupOK;
        CustomFunction.GotoLogo();
    }

    private void Continue()
	{
		m_Continue = true;
	}

    private void FailureServerLogin()
    {
        m_Server.Dispose();

        // End runs from CheckConnecting once the popup is up: destroying the object here would stop
        // that watcher before it wakes.
        FailConnect = true;
    }

    private void SuccessServerLogin()
    {
        if (m_checkCoroutine != null)
            StopCoroutine(m_checkCoroutine);
    }

    /// <summary>
    /// Reached from both the lobby path and the failure watcher. The null checks and the clearing
    /// of each field let it run without touching components already released.
    /// </summary>
    private void End()
	{
		UIManager.IngamePlaying = false;
		if (m_Server != null)
		{
			m_Server.Dispose();
			m_Server = null;
		}
		if (m_Disconnect != null)
		{
			m_Disconnect.Dispose();
			m_Disconnect = null;
		}
		if (m_EnterRoom != null)
		{
			m_EnterRoom.Dispose();
			m_EnterRoom = null;
		}
		Destroy(gameObject);
	}
}
