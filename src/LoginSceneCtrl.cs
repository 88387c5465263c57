/*
 * Drives the login scene. SceneProgress builds the manager objects and the login UI, then waits on
 * MasterServerLoginProcess before it initialises the login window and re-enables touch. The login
 * process first checks the saved last-live time; if it is under 120 seconds old, it runs a
 * game-server disconnect scenario before the master-server connect scenario. Each phase polls a
 * flag set by its success callback and retries the connect every 5 seconds. Both phases draw on
 * one 10-second budget; running out shows ConnectFailedPopup and ends the process, so
 * SceneProgress stops before LoadingComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class LoginSceneCtrl : SceneCtrl
{
	/// <summary>
	/// Total seconds shared by both waiting loops in MasterServerLoginProcess before the failure
	/// popup appears.
	/// </summary>
	const float UpdateInfoDataWaitTime = 10f;

	const float MasterServerReconnectTime = 5f;
	const float MasterServerReconnectLimitTime = 20f;

	LoginUI login;

	GameObject LoginWindowObject;

	/// <summary>
	/// Set only by SuccessServerconnect. SceneProgress reads it after the login process to decide
	/// whether to finish loading.
	/// </summary>
	bool isConnectingMasterServer=false;
	/// <summary>
	/// Set by SuccessDisconnectGameServer; it ends the disconnect wait loop.
	/// </summary>
	bool isDiconnectGameserver = false;
	bool isServerCheck = false;

	protected override IEnumerator SceneProgress()
	{
		WaitingRoomState.Inst.WaitringRoomOut();

		TouchCtrl.setTouchUI(false);

		// The loader is created only when no object with this name exists, so an existing loader
		// is kept.
		if(GameObject.Find("AssetBundleLoader")==null)
		{
			GameObject Asset=new GameObject("AssetBundleLoader");
			Asset.AddComponent<AssetBundleLoader>();
		}

		GameObject hub = new GameObject("EventHub");
		hub.AddComponent<EventHub>();

		GameObject player = new GameObject("PlayerInfo");
		player.AddComponent<PlayerInfo>();

		GameObject net = new GameObject("NetworkManager");
		net.AddComponent<NetworkManager>();
		
		GameObject server = new GameObject("Server");
		server.AddComponent<Server>();
		
		GameObject UIRoot = GameObject.Find("UI Root");
		
		// The loading overlay is parented under "UI Root" with unit scale and zero local position,
		// so it sits at the UI root's origin.
		GameObject nl = (GameObject)Instantiate(Resources.Load("Prefab/NetLoading_UI"));
		nl.transform.parent = UIRoot.transform;
		nl.transform.localScale = Vector3.one;
		nl.transform.localPosition = Vector3.zero;
		nl.name = "NetLoading_UI";
		
		LoginWindowObject = (GameObject)Instantiate(Resources.Load("Prefab/LoginWindow"));
		LoginWindowObject.transform.parent = UIRoot.transform;
		LoginWindowObject.transform.localScale = Vector3.one;
		LoginWindowObject.transform.localPosition = Vector3.zero;
		login = LoginWindowObject.GetComponent<LoginUI>();
		
		// Registering the window in m_LoadObj lets SceneCtrl.DestroyScene destroy it when the
		// scene is torn down.
		m_LoadObj.Add(LoginWindowObject);
		
		GameObject ui = new GameObject("UIManager");
		ui.AddComponent<UIManager>();
		ui.AddComponent<SoftKey>();

		GameObject particle = new GameObject("ParticleManager");
		particle.AddComponent<ParticleManager>();



		// Unity runs the returned IEnumerator as a nested coroutine, and SceneProgress resumes
		// only after it finishes.
		yield return MasterServerLoginProcess();

		// False here means the wait budget ran out and the failure popup is showing, so
		// LoadingComplete is never reached and Complete stays false.
		if(!isConnectingMasterServer)
			yield break;

		LoginWindowObject.GetComponent<LoginUI>().Init();
		
		TouchCtrl.setTouchUI(true);
		
		LoadingComplete();

		GLink.sharedInstance().setShowWidgetWhenUnloadSDK(true);
		GLink.sharedInstance().setUseWidgetVideoRecord(false);
		GLink.sharedInstance().setUseWidgetScreenShot(false);

		if (PlayerInfo.Inst.m_OnCafe)
			GLink.sharedInstance().startWidget();

		// A saved DSP buffer size overrides the default, and AudioSettings.Reset applies the new
		// configuration.
		if(PlayerPrefs.HasKey("DSPBufferSize"))
		{
			AudioConfiguration config = AudioSettings.GetConfiguration();
			config.dspBufferSize = PlayerPrefs.GetInt("DSPBufferSize");
			AudioSettings.Reset(config);
		}
	}

	public override void DestroyScene()
	{
		UIManager.Inst.CreateUI(UITYPE.COUPLE_MAIL_POPUP);
		UIManager.Inst.CreateUI(UITYPE.CHARACTERINFO);
		
		base.DestroyScene();
	}

	IEnumerator MasterServerLoginProcess()
	{
		AntiCache.ClearCache();

		login.SetLabel(LoginText.Inst.GetText(LoginTextEnum.MasterServer_Process));

		float fWaitTime = 5f; // 1번 접속 하고 5초 대기
		float ftotalWaitTime = UpdateInfoDataWaitTime;

		// The value is parsed as a DateTime.ToBinary long. For example, a time saved 90 seconds
		// ago runs the disconnect phase, while one saved 150 seconds ago skips it.
		if (PlayerPrefs.HasKey("Network_LastLiveTime")) {
			long temp = Convert.ToInt64(PlayerPrefs.GetString("Network_LastLiveTime"));
			DateTime oldDate = DateTime.FromBinary(temp);
			if ((DateTime.Now - oldDate).TotalSeconds < 120) {
				GameObject gameServerDisconnect = new GameObject();
				NetScenario_DisconnectGameServer m_NetGameServerDisconnect;
				m_NetGameServerDisconnect = gameServerDisconnect.AddComponent<NetScenario_DisconnectGameServer>();
				m_NetGameServerDisconnect.delSuccessGameServerServerDisconnect =  new NetScenario_DisconnectGameServer.DelSuccessServerconnect(SuccessDisconnectGameServer);
				m_NetGameServerDisconnect.ServerConnect();
				// fWaitTime starts at 5 and ftotalWaitTime at 10. If no success arrives, the
				// connect is retried once at about 5 seconds and the popup appears at about 10
				// seconds.
				while (!isDiconnectGameserver) {
					fWaitTime-= Time.deltaTime;
					ftotalWaitTime-= Time.deltaTime;

					if(ftotalWaitTime < 0)
					{
						ConnectFailedPopup();
						
						yield break;
					}
					
					if(fWaitTime < 0)
					{
						fWaitTime = 5f;
						m_NetGameServerDisconnect.ServerConnect();
						m_NetGameServerDisconnect.delSuccessGameServerServerDisconnect =  new NetScenario_DisconnectGameServer.DelSuccessServerconnect(SuccessDisconnectGameServer);
					}
					yield return null;
				}
				// The scenario object is removed once the disconnect succeeds, and one frame ends
				// before the master-server phase starts.
				Destroy(gameServerDisconnect);
				yield return new WaitForEndOfFrame();
			}
		}

		GameObject MasterServerObj = new GameObject();
		NetScenario_MasterServer m_NetMasterServer=MasterServerObj.AddComponent<NetScenario_MasterServer>();
		// Setting the component's name renames its GameObject to the type name.
		m_NetMasterServer.name = typeof(NetScenario_MasterServer).ToString();

		m_NetMasterServer.ServerConnect();
		m_NetMasterServer.delSuccessServerconnect =  new NetScenario_MasterServer.DelSuccessServerconnect(SuccessServerconnect);

		// This loop continues the same countdowns without resetting them. If the disconnect phase
		// took 3 seconds, this phase has 7 seconds in total and its first retry comes after 2.
		while(!isConnectingMasterServer)
		{
			fWaitTime-= Time.deltaTime;
			ftotalWaitTime-= Time.deltaTime;

			if(ftotalWaitTime < 0)
			{
				ConnectFailedPopup();
				
				yield break;
			}
			
			if(fWaitTime < 0)
			{
				fWaitTime = 5f;
				m_NetMasterServer.ServerConnect();
				m_NetMasterServer.delSuccessServerconnect =  new NetScenario_MasterServer.DelSuccessServerconnect(SuccessServerconnect);
			}
			yield return null;
		}
		
		Destroy(MasterServerObj);
		yield return new WaitForEndOfFrame();
		
	}

	void ConnectFailedPopup()
	{
		// The warning window goes under the UIRoot component's object and shows the server-check
		// text from the login window's LoginText.
		GameObject windwosPopup=GameObject.Instantiate(Resources.Load<GameObject>("Prefab/LoginWarningWindow"));
		Transform windwosPopupTrf = windwosPopup.transform;
		windwosPopupTrf.parent=GameObject.FindObjectOfType<UIRoot>().transform;
		windwosPopupTrf.localScale=Vector3.one;
		windwosPopupTrf.localPosition=Vector3.zero;
		
		LoginWarningWindow loginWindow=windwosPopup.GetComponent<LoginWarningWindow>();
		loginWindow.SetText(login.GetComponent<LoginText>().GetText(LoginTextEnum.Now_ServerCheck));
		loginWindow.Init(0);
		
		// Touch is re-enabled so the user can interact with the warning window.
		TouchCtrl.setTouchUI(true);
	}

	void Inst_OnSquence_PopupOK ()
	{
		EventHub.Inst.OnSquence_PopupOK -= Inst_OnSquence_PopupOK;
		Application.Quit();
	}

	void SuccessServerconnect()
	{
		isConnectingMasterServer = true;
	}

	void SuccessDisconnectGameServer()
	{
		isDiconnectGameserver = true;
	}

}
