/*
 * Manages the saved-outfit screen: pages of slots filled from CoordinationManager's list, plus a
 * NowSlot showing the player's current figure. ChangeCoordi resolves every part of a chosen outfit
 * to an inventory slot number; the first one not owned opens a buy prompt handled by
 * HandleOnYesOrNoSquence, which moves the player to the shop or its cart depending on the scene.
 * If all parts resolve, it starts loading and calls PlayerInfo.SetWear; the result arrives through
 * OnWearChange, and on success Co_UpdatePlayerInfo refreshes inventories, player info and scene
 * views before removing this UI. Delete uses its own yes/no handler, and flags record which
 * handlers are attached so OnDestroy detaches them.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public partial class CoordinationUI : MonoBehaviour {

	private const int MAX = 3;

	public CoordinationSlot[] Slot;
	public Coordination_Now NowSlot;
	public UIButton[] SlotLevelButtons;
	public UIButton AddSlotButton;

	private CoordinationManager m_Manager;
	private List<FigureChar> m_InfoList;

	/// <summary>
	/// True while DeleteSquence is attached to the yes/no event; OnDestroy checks it.
	/// </summary>
	private bool m_isDeleteSquence = false;
	private FigureChar m_DeleteTaget;
	/// <summary>
	/// True while HandleOnYesOrNoSquence is attached; set at each buy prompt in ChangeCoordi.
	/// </summary>
	private bool m_isConnectEventhub = false;

	/// <summary>
	/// Page index, 0 to 2, chosen by OpenSlot and used by SetInfo to offset into the outfit list.
	/// </summary>
	private int m_tapNumber = 0;

	/// <summary>
	/// Outfit from the last ChangeCoordi call, read later by the buy prompt handler and by the
	/// update coroutine.
	/// </summary>
	private FigureChar m_TempFigure;

    private UIButton m_preSelectedButton;

	/// <summary>
	/// True while any slot reports loading; Save, Delete and ChangeCoordi return early in that
	/// case.
	/// </summary>
	private bool isLoading {
		get {
			for(int i=0; i<Slot.Length; i++){
				if(Slot[i].m_isLoading)
					return true;
			}
			return false;
		}
	}

	void OnDestroy(){
		if(m_isConnectEventhub) {
			EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
		}
		if(m_isDeleteSquence) {
			EventHub.Inst.OnYesOrNoSquence -= DeleteSquence;
		}

        EventHub.Inst.OnWearChange -= HandleOnWearChange;
	}

	public void Init(CoordinationManager _mgr){
		m_Manager = _mgr;
		m_InfoList = _mgr.GetInfoList();

		NowSlot.SetInfo (PlayerInfo.Inst.GetFigureChar());
		RefreshUI (true);

		// Selecting the first page button also fills the slots, since OpenSlot ends with SetInfo.
		OpenSlot (SlotLevelButtons [0]);
        
        EventHub.Inst.OnWearChange += HandleOnWearChange;
	}

	void SetInfo(){
		for(int i=0, num=Slot.Length; i<num; i++){
			// Pages are five entries apart, e.g. page 1, slot 2 reads list index 7; indexes past
			// the list's end or null entries show an empty slot.
			int mkNum = (m_tapNumber * 5) + i;
			if(m_InfoList.Count > mkNum && m_InfoList[mkNum] != null){
				Slot[i].SetInfo(m_InfoList[mkNum]);
			}
			else{
				Slot[i].Empty();
			}
		}
	}

	public void ChangeCoordi(FigureChar _figure){
		if(isLoading) return;

		// A set value of 0 is rewritten to -1 on the passed figure object itself, so the caller's
		// figure also changes.
		if(_figure.m_Set == 0){
			_figure.m_Set = -1;
		}

		m_TempFigure = _figure;

		// Each lookup returns a slot number or -1 when the item is not owned; the first -1 opens
		// the buy prompt and returns, so one call raises at most one prompt.
		int fig = ItemManager.Inventory.GetSlotNum(_figure.m_Figure);
		if(fig == -1){
			m_isConnectEventhub = true;
			EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
			UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
			return;
		}

		int set = -1;
		int face = -1;
		int hair = -1;
		int tunic = -1;
		int pants = -1;
		int shoes = -1;

		// Set branch: the set itself must be owned; parts covered by the set's type take slots
		// from the figure's default parts, and the rest must be owned individually.
		if(_figure.m_Set != -1 && _figure.m_Set != 0){

			set = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.SET, _figure.m_Set);
			if(set == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}

			FigureChar_Slot df = ItemManager.Inventory.GetDefaultPartsSlot(_figure.m_Figure);
			//얼굴
			if(Helper.IsContainSetParts(PARTS_TYPE.PART_FACE, _figure.m_SetType)){
				face = df.m_FaceSlot;
			}
			else{
				face = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Face);
				if(face == -1){
					m_isConnectEventhub = true;
					EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
					UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
					return;
				}
			}

			//헤어
			if(Helper.IsContainSetParts(PARTS_TYPE.PART_HAIR, _figure.m_SetType)){
				hair = df.m_HairSlot;
			}
			else{
				hair = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Hair);
				if(hair == -1){
					m_isConnectEventhub = true;
					EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
					UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
					return;
				}
			}

            //TUNIC
            if (Helper.IsContainSetParts(PARTS_TYPE.PART_TUNIC, _figure.m_SetType))
            {
                tunic = df.m_TunicSlot;
            }
            else
            {
                tunic = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Tunic);
                if (tunic == -1)
                {
                    m_isConnectEventhub = true;
                    EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
                    UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
                    return;
                }
            }

			//PANTS
			if(Helper.IsContainSetParts(PARTS_TYPE.PART_PANTS, _figure.m_SetType)){
				pants = df.m_PantsSlot;
			}
			else{
				pants = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Pants);
				if(pants == -1){
					m_isConnectEventhub = true;
					EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
					UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
					return;
				}
			}

			//SHOES
			if(Helper.IsContainSetParts(PARTS_TYPE.PART_SHOES, _figure.m_SetType)){
				shoes = df.m_ShoesSlot;
			}
			else{
				shoes = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Shoes);
				if(shoes == -1){
					m_isConnectEventhub = true;
					EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
					UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
					return;
				}
			}
		}
		//Set이 -1이거나 디폴트일때 face, hair, upper, pants, shoes를 채워준다.
		else{
			// No-set branch: all five parts must be owned individually.
			set = -1;

			//얼굴
			face = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Face);
			if(face == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}
			//헤어
			hair = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Hair);
			if(hair == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}

			//TUNIC
			tunic = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Tunic);
			if(tunic == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}
            
			//PANTS
			pants = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Pants);
			if(pants == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}

			//SHOES
			shoes = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _figure.m_Shoes);
			if(shoes == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Popup_Buy, null, YesNoPopup_ButtonType.Normal);
				return;
			}
		}

		// Accessories are resolved the same way; an empty list yields an empty array.
		int itemCount = _figure.m_AccList.Count;
		int[] acc = new int[itemCount];
		for(int i=0; i<_figure.m_AccList.Count; i++){
			acc[i] = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.ACCESSORY, _figure.m_AccList[i]);
			if(acc[i] == -1){
				m_isConnectEventhub = true;
				EventHub.Inst.OnYesOrNoSquence += HandleOnYesOrNoSquence;
				UIManager.Inst.Popup_YesOrNo (TextEnum.Coordination_Popup_Buy,  null, YesNoPopup_ButtonType.Normal);
				return;
			}
		}

		// Loading is ended by HandleOnWearChange on failure or by Co_UpdatePlayerInfo on success.
		NetLoading.Inst.StartLoading();

		// Hair is passed before face here.
		PlayerInfo.Inst.SetWear(fig, hair, face, tunic, pants, shoes, set, acc);
	}

    private void HandleOnWearChange(bool _isSuccess)
    {
        if (_isSuccess)
        {
            StartCoroutine(Co_UpdatePlayerInfo());
        }
        else
        {
            UIManager.Inst.Popup_Message(TextEnum.Coordination_Error04);
            NetLoading.Inst.EndLoadingImmediately();
        }
    }

	/// <summary>
	/// One-shot handler: detaches itself and clears the flag before acting on the answer.
	/// </summary>
	private void HandleOnYesOrNoSquence(bool _isYes){
		EventHub.Inst.OnYesOrNoSquence -= HandleOnYesOrNoSquence;
		m_isConnectEventhub = false;

		if(_isYes){
			//상점으로 가기 혹은 장바구니 담기.

			if(!CustomFunction.CheckBuyableItem(m_TempFigure)){
				if(CustomFunction.CheckCartItem(m_TempFigure)){
					//도착한 곳이 상점일 때
					if(SceneManager.NowScene == SCENE.SHOP){
						//이때는 장바구니에 담으면 됨.
						MenuBar_Shop shop = FindObjectOfType<MenuBar_Shop>();
						if(shop != null)
							shop.Cart();
					}
					//상점이 아닐때
					else{
						//상점으로 보내서 감.
						PlayerPrefs.SetInt("ShopState", 2);
						SceneManager.Inst.LoadScene(SCENE.SHOP);
					}
					UIManager.Inst.Remove(UITYPE.COORDINATION);
					return;
				}
				else{
					//구매 불가능하고 장바구니도 없을 때
					UIManager.Inst.Popup_Message(TextEnum.Coordi_NoneBuyableItem);

					return;
				}
			}

			switch(SceneManager.NowScene){
				case SCENE.WAITINGROOM:
					// In the waiting room only the master or a player who is not ready may leave
					// for the shop.
					if(Waitingroom_State.Inst.IsMaster || !Waitingroom_State.Inst.IsPlayerReady){
						// The figure is carried into the next scene on a new "Coordinate" object
						// registered with SceneManager.AddObject.
						GameObject obj = new GameObject("Coordinate");
						SceneManager.Inst.AddObject = obj;
						CoordinateObject co = obj.AddComponent<CoordinateObject>();
						co.SetFigure(m_TempFigure);
						
						MenuBar_Shop.InitNowGenger();
						
						PlayerPrefs.SetInt("ShopState", 2);
						SceneManager.Inst.LoadScene(SCENE.SHOP);
					}
					else{
						UIManager.Inst.Popup_Message(TextEnum.Popup_Error_ReadyToShop);
					}
				break;

				case SCENE.SHOP:
				{
					GameObject obj = new GameObject("Coordinate");
					SceneManager.Inst.AddObject = obj;
					CoordinateObject co = obj.AddComponent<CoordinateObject>();
					co.SetFigure(m_TempFigure);
					
					// In the shop, this UI closes and the figure goes straight into the cart of
					// the ShopUI found under the root's "Shop" child.
					Close();
					ShopUI shop = transform.root.FindChild("Shop").GetComponent<ShopUI>();
					shop.CoordiAddCart(co);
				}
				break;

				case SCENE.LOBBY:
				{
					GameObject obj = new GameObject("Coordinate");
					SceneManager.Inst.AddObject = obj;
					CoordinateObject co = obj.AddComponent<CoordinateObject>();
					co.SetFigure(m_TempFigure);
					
					MenuBar_Shop.InitNowGenger();
					
					PlayerPrefs.SetInt("ShopState", 2);
					SceneManager.Inst.LoadScene(SCENE.SHOP);
				}
				break;
			}
			// Reached for every scene case, including after the waiting-room error message.
			UIManager.Inst.Remove(UITYPE.COORDINATION);
		}
	}

	/// <summary>
	/// Each inventory update waits until m_isNowUpdating clears before the next starts, so parts,
	/// accessories and sets refresh in that order before slots and the figure are written to
	/// PlayerInfo.
	/// </summary>
	IEnumerator Co_UpdatePlayerInfo(){
		ItemManager.UpdateUserInfo (USERINFO_TYPE.PARTS_INVEN, true); //Parts
		while(ItemManager.m_isNowUpdating) yield return null;
		
		ItemManager.UpdateUserInfo (USERINFO_TYPE.ACC_INVEN, true); //Acc
		while(ItemManager.m_isNowUpdating) yield return null;
		
		ItemManager.UpdateUserInfo (USERINFO_TYPE.SET_INVEN, true); //Set
		while(ItemManager.m_isNowUpdating) yield return null;
		
		PlayerInfo.Inst.SetFigureCharSlot(ItemManager.Inventory.GetUsedItemSlot());
		PlayerInfo.Inst.SetFigureChar(m_TempFigure);
        
		switch(SceneManager.NowScene){
		case SCENE.LOBBY:
			CharacterWindowUI cw = FindObjectOfType<CharacterWindowUI>();
			if (cw!=null){
				cw.CharUpdate();
			}
			break;
		case SCENE.SHOP:
			ShopTag shop = FindObjectOfType<ShopTag>();
			if(shop != null){
				shop.UpdateCodi();
			}
			break;
		}
		
		UIManager.Inst.Popup_Message(TextEnum.Shop_Wear_Success);
		
		UIManager.Inst.Remove(UITYPE.COORDINATION);
		NetLoading.Inst.EndLoadingImmediately();
	}

	/// <summary> Shows the saved outfits again from the manager's list. </summary>
	public void RefreshUI(bool _isInit = false){
		RenderingUpdate();
	}

	public void RenderingUpdate(){
		// The list is fetched again because Save and Delete go through the manager and may change
		// it.
		m_InfoList = m_Manager.GetInfoList();
		SetInfo();
	}

	public void Save(FigureChar _figure){
		if(isLoading)
			return;

		m_Manager.Save(_figure);
	}

	public void Delete(FigureChar _figure){
		if(isLoading)
			return;

		// The prompt opens only for a figure found in the current list; otherwise an error popup
		// is shown.
		if(m_InfoList.Contains(_figure)){
			UIManager.Inst.Popup_YesOrNo(TextEnum.Coordination_Delete, null, YesNoPopup_ButtonType.Normal);
			EventHub.Inst.OnYesOrNoSquence += DeleteSquence;
			m_isDeleteSquence = true;
			m_DeleteTaget = _figure;
		}
		else{
			DEBUG.Log("해당 파일이 없습니다.");
			//Report Error
			UIManager.Inst.Popup_Message(TextEnum.Coordination_Error02);
			return;
		}
	}

	private void DeleteSquence(bool _isYes){
		EventHub.Inst.OnYesOrNoSquence -= DeleteSquence;
		m_isDeleteSquence = false;

		if(_isYes){
			// Deletes the figure stored by the last Delete call.
			m_Manager.Delete(m_DeleteTaget);
		}
	}

	public void Close(){
		// Closes every slot and the NowSlot so each releases its resources before the UI is
		// removed.
		for(int i=0; i<Slot.Length; i++){
			Slot[i].Close();
		}
		NowSlot.Close();

		UIManager.Inst.Remove(UITYPE.COORDINATION);
	}

	public void OpenSlot(UIButton button){
		// Reselecting the current button returns early, so "_on" is never appended twice.
		if(m_preSelectedButton == button) return;

        button.normalSprite = button.normalSprite + "_on";

        if (m_preSelectedButton != null)
            m_preSelectedButton.normalSprite = m_preSelectedButton.normalSprite.Replace("_on", string.Empty);

        m_preSelectedButton = button;

        switch (button.name)
        {
			case "SlotLevel1":m_tapNumber = 0;		break;
			case "SlotLevel2":m_tapNumber = 1;		break;
			case "SlotLevel3":m_tapNumber = 2;		break;
			// An unknown button name keeps the current page but still moves the highlight and
			// refreshes the slots.
			default:										break;
        }

		SetInfo();
	}

    public void AddSlot()
    {
        // Slot level 3 is the cap; beyond it the button does nothing.
        if (PlayerInfo.Inst.CoordiSlotLevel >= 3)
        {
            return;
        }
        else
        {
            // The price text passed to the popup matches the 500000 money check in AcceptAddSlot.
            UIManager.Inst.Popup_YesOrNo(TextEnum.AddCoordiSlotItemUse, "500,000", AcceptAddSlot, YesNoPopup_ButtonType.Normal);
        }
    }

    void AcceptAddSlot(bool isYes)
    {
        if (isYes)
        {
            // Only the money balance is checked here before the add-slot item is used.
            if (PlayerInfo.Inst.GameMoney >= 500000)
            {
                ItemManager.Func.UseItem(GameDefine.AddSlotItem);
            }
            else
            {
                UIManager.Inst.Popup_Message(TextEnum.Trade_Error_NotEnoughBeat);
            }
        }
    }
}
