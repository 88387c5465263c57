/*
 * Runs a cash-purchase panel. It fills the price labels from the cash table, waits for the store
 * wrapper to initialize, and then handles each purchase as two server steps around the store
 * purchase. A buy button first asks the server for a unique ID (m_netProcess 1). On success the
 * item ID and payload go to the store, and the store's purchase event then sends the receipt to
 * the server for finishing (m_netProcess 2). When that succeeds, cash info is refreshed and the
 * panel closes. m_netProcess records which SuccessCallback handler is attached, so that the
 * failure, retry and destroy paths detach that one handler. If "IAP_SUCCESS" holds 0 once
 * initialization finishes, the stored receipt is sent again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ChargeCashUI : MonoBehaviour
{
	/// <summary>
	/// Closing is allowed only after the store-initialization wait has ended and while no server
	/// step is tracked (m_netProcess 0).
	/// </summary>
	public bool m_isPossibleClose {
		get {
			if (!m_isLoading && m_netProcess == 0) {
				return true;
			}
			return false;
		}
	}

	public UISprite OnePlusOneSprite = null;
	public UISprite[] OnePlusOneSprites;

	public UILabel[] PriceLabels;

	Casher m_casher;

	NetComponent_IAP m_netIAP;
	/// <summary>
	/// 0 means no request; 1 means the unique-ID request is pending with SuccessReqPurchaseUniqueID
	/// attached; 2 means the finish request is pending with SuccessReqFinishedPurchase attached.
	/// </summary>
	int m_netProcess;

	UIPanel m_panel;

	bool m_isLoading;

	void Awake()
	{
		CashData[] _data = BinaryDataReader.CashData;

		List<string> _productIDList = new List<string>();

		// PriceLabels must have at least as many entries as CashData. Label i shows row i, and the
		// product ID list passed to Casher keeps the same order.
		for (int i = 0; i < _data.Length; ++i) {
			PriceLabels[i].text = _data[i].Cash;
			_productIDList.Add(_data[i].ProductID);
		}

		EventHub.Inst.OnPurchaseIAP += PurchaseIAP;
		EventHub.Inst.OnChangeInApp += CheckCashEvent;
		// Runs once here so the sprites match the current InApp bits before any change event
		// arrives.
		CheckCashEvent();

		m_netIAP = new NetComponent_IAP();
		m_netIAP.FailureCallbackResult += FailReq;

		m_casher = new Casher(_productIDList);

		m_panel = GetComponent<UIPanel>();
		// The panel stays invisible until Co_WaitInitialize sees the store ready.
		m_panel.alpha = 0f;

		StartCoroutine(Co_WaitInitialize());
	}

	void OnDestroy()
	{
		EventHub.Inst.OnPurchaseIAP -= PurchaseIAP;
		EventHub.Inst.OnChangeInApp -= CheckCashEvent;

		m_netIAP.FailureCallbackResult -= FailReq;

		// Only the handler for the current step is attached, so that is the one removed.
		switch (m_netProcess) {
		case 1:
			m_netIAP.SuccessCallback -= SuccessReqPurchaseUniqueID;
			break;

		case 2:
			m_netIAP.SuccessCallback -= SuccessReqFinishedPurchase;
			break;
		}

		m_netIAP.Dispose();

		m_casher = null;
	}

	void CheckCashEvent()
	{
		bool isNoAllSprite = false;

		// Bits are 1-based: bit i of InApp controls OnePlusOneSprites[i-1], so three sprites check
		// bits 1, 2 and 3. The shared sprite is hidden only when every one of those bits is set.
		for(int i = 1; i <= OnePlusOneSprites.Length; i++)
		{
			bool isBuyProduct = CustomFunction.ReadBit(PlayerInfo.Inst.InApp, i);

			if(isBuyProduct)
			{
				OnePlusOneSprites[i-1].alpha = 0f;
			}
			else
			{
				isNoAllSprite = true;
			}
		}

		if(!isNoAllSprite)
		{
			OnePlusOneSprite.alpha = 0f;
		}
	}

	IEnumerator Co_WaitInitialize()
	{
		NetLoading.Inst.StartLoading();
		m_isLoading = true;

		// Polls once per frame while the loading indicator stays up.
		while (!m_casher.IsInitialized()) {
			yield return Yielders.EndOfFrame;
		}

		NetLoading.Inst.EndLoadingImmediately(false);
		m_panel.alpha = 1f;
		m_isLoading = false;

		if (PlayerPrefs.HasKey("IAP_SUCCESS")) {
			int success = PlayerPrefs.GetInt("IAP_SUCCESS");

			// A value of 0 resends the stored receipt through the finish step, just as the path
			// after a normal store purchase does.
			if (success == 0) {
				NetLoading.Inst.StartLoading();

				string receipt = PlayerPrefs.GetString("IAP_RECEIPT");

				m_netIAP.SuccessCallback += SuccessReqFinishedPurchase;
				m_netProcess = 2;

				m_netIAP.ReqFinishedPurchase(receipt);
			}
		}
	}

	/// <summary>
	/// Purchase event from the store. On success, result is the receipt sent to the server. On
	/// failure it is a message, shown in a popup unless it equals "UserCancelled".
	/// </summary>
	void PurchaseIAP( bool isSuccess, string result )
	{
		if (isSuccess) {
			// The unique-ID step is done, so its handler is swapped for the finish handler.
			m_netIAP.SuccessCallback -= SuccessReqPurchaseUniqueID;
			m_netIAP.SuccessCallback += SuccessReqFinishedPurchase;

			m_netProcess = 2;

			m_netIAP.ReqFinishedPurchase(result);
		}
		else {
			if (result != "UserCancelled") {
				UIManager.Inst.Popup_OK( result, 0, 150, null );
			}

			switch (m_netProcess) {
			case 1:
				m_netIAP.SuccessCallback -= SuccessReqPurchaseUniqueID;
				break;

			case 2:
				m_netIAP.SuccessCallback -= SuccessReqFinishedPurchase;
				break;
			}

			m_netProcess = 0;
			NetLoading.Inst.EndLoadingImmediately(false);
		}
	}

	void FailReq( int result )
	{
		switch (m_netProcess) {
		case 1:
			m_netIAP.SuccessCallback -= SuccessReqPurchaseUniqueID;
			break;

		case 2:
			m_netIAP.SuccessCallback -= SuccessReqFinishedPurchase;
			break;
		}

		m_netProcess = 0;
		NetLoading.Inst.EndLoadingImmediately(false);

		// Code 5 closes the panel. Code 6 refreshes cash info and stores 1. Every other code also
		// stores 1, which stops the startup resend.
		switch (result) {
		case 5:
			Close();
			break;

		case 6:
			ItemManager.UpdateUserInfo( USERINFO_TYPE.CASH_INFO, true );
			PlayerPrefs.SetInt("IAP_SUCCESS", 1);
			break;

		default:
			PlayerPrefs.SetInt("IAP_SUCCESS", 1);
			break;
		}
	}

	public void BuyCash1()
	{
		ReqUniqueID(1);
	}

	public void BuyCash2()
	{
		ReqUniqueID(2);
	}

	public void BuyCash3()
	{
		ReqUniqueID(3);
	}

	public void BuyCash4()
	{
		ReqUniqueID(4);
	}

	public void BuyCash5()
	{
		ReqUniqueID(5);
	}
	
	public void BuyCash6()
	{
		ReqUniqueID(6);
	}

	/// <summary>
	/// Detaches any handler left from an earlier step before attaching a new one, so only one
	/// handler is attached at a time.
	/// </summary>
	void ReqUniqueID(int itemID)
	{
		NetLoading.Inst.StartLoading();

		switch (m_netProcess) {
		case 1:
			m_netIAP.SuccessCallback -= SuccessReqPurchaseUniqueID;
			break;

		case 2:
			m_netIAP.SuccessCallback -= SuccessReqFinishedPurchase;
			break;
		}
		
		m_netIAP.SuccessCallback += SuccessReqPurchaseUniqueID;
		m_netProcess = 1;
		m_netIAP.ReqPurchaseUniqueID( itemID );
	}

	void SuccessReqPurchaseUniqueID()
	{
		// The item ID and payload both come from the server's unique-ID reply.
		m_casher.BuyProductID( m_netIAP.GetItemID(), m_netIAP.GetPayload() );
	}
	
	void SuccessReqFinishedPurchase()
	{
		m_netProcess = 0;
		NetLoading.Inst.EndLoadingImmediately(false);

		ItemManager.UpdateUserInfo( USERINFO_TYPE.CASH_INFO, true );
		// Storing 1 keeps Co_WaitInitialize from resending the receipt the next time the panel
		// opens.
		PlayerPrefs.SetInt("IAP_SUCCESS", 1);

		SoundManager.Inst.PlaySE(eSoundEffect.SE_ItemBuy_02);

		UIManager.Inst.Popup_Message( TextEnum.IAP_Success );
		TouchCtrl.setTouchUI(true);
		Close();
	}

	public void Close()
	{
		SceneManager.Inst.RemoveUI_AddScene( UITYPE.CHARGE_CASH );
	}

	public void CoolingOffLink()
	{
		Application.OpenURL(TextManager.Inst.GetText(TextEnum.Terms_of_Service));
	}
}
