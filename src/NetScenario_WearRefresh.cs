/*
 * Sends the player's outfit to the server as inventory slot numbers and exposes m_nowLoading so a
 * caller can wait for the reply. SetWear converts item IDs to slots, leaves out a pair of
 * riding-type accessories, clears the part slots a set item covers, then sends the
 * NetComponent_ItemWear request. Either callback clears the flag, and OnDestroy disposes the
 * request component.
 */
using UnityEngine;

public class NetScenario_WearRefresh : MonoBehaviour
{
	/// <summary>
	/// Becomes true only after the request is sent, so anything polling it before SetWear sees
	/// false.
	/// </summary>
	public bool m_nowLoading = false;
    NetComponent_ItemWear Wear = new NetComponent_ItemWear();

    void OnDestroy()
    {
		if (Wear == null)
			return;

        Wear.Dispose();
    }

    public void SetWear(FIGURE _figure, int _hairID, int _faceID, int _tunicID, int _pantsID, int _shoesID, int _setID, int[] _accID)
    {
        // 슬롯 변환
        int figure = ItemManager.Inventory.GetSlotNum(_figure);
        int hairSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _hairID);
        int faceSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _faceID);
        int tunicSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _tunicID);
        int pantsSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _pantsID);
        int shoesSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.PARTS, _shoesID);
        int setSlot = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.SET, _setID);

        // 탑승물 부착물 비교 - 변신형
        int dualRidingSearch = int.MinValue;
        // int.MinValue means "not found". The loop records the indices of the first two RIDING or
        // DUALRIDING accessories and stops at the second. For example, types [other, RIDING,
        // other, DUALRIDING] give 1 and 3.
        int dualRidingSearch2 = int.MinValue;
        ACCESSORY_TYPE _type = ACCESSORY_TYPE.NONE;

        for (int i = 0; i < _accID.Length; ++i)
        {
            _type = ItemManager.Item.GetAccItem(_accID[i]).Type;

            if (_type == ACCESSORY_TYPE.RIDING || _type == ACCESSORY_TYPE.DUALRIDING)
            {
                if (dualRidingSearch == int.MinValue)
                {
                    dualRidingSearch = i;
                    continue;
                }
                else
                {
                    dualRidingSearch2 = i;
                    break;
                }
            }
        }

        // 특별한 아이템이 존재함
        int[] accSlot = null;
        // Both riding-type accessories are left out only when two are found, making the array two
        // shorter (4 IDs give 2 slots). A single riding accessory is sent like any other.
        if (dualRidingSearch2 != int.MinValue)
        {
            accSlot = new int[_accID.Length - 2];
            int slotIndex = 0;
            for (int i = 0; i < _accID.Length; ++i)
            {
                if (i == dualRidingSearch || i == dualRidingSearch2)
                    continue;

                accSlot[slotIndex++] = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.ACCESSORY, _accID[i]);
            }
        }

        // 일반 변신
        else
        {
            accSlot = new int[_accID.Length];
            for (int i = 0; i < _accID.Length; ++i)
            {
                accSlot[i] = ItemManager.Inventory.GetSlotNum(TABLE_TYPE.ACCESSORY, _accID[i]);
            }
        }

        // 세트아이템에 따른 아이템 장착정보 강제 조정
        if (setSlot > 0)
        {
            // A worn set (slot above 0) sets to 0 the slots of the parts it covers. For example,
            // TOP_BOTTOM sends tunic and pants as 0 while hair, face and shoes keep their slots.
            // Set types not listed change nothing.
            switch (ItemManager.Item.GetSetItem(_setID).Type)
            {
                case SET_TYPE.ALL:				// 헤어,페이스,상의,하의,신발
                    hairSlot = 0; faceSlot = 0; tunicSlot = 0; pantsSlot = 0; shoesSlot = 0;
                    break;
                case SET_TYPE.NONE_FACE:		// 상의,하의,신발,헤어

                    hairSlot = 0; tunicSlot = 0; pantsSlot = 0; shoesSlot = 0;
                    break;
                case SET_TYPE.BOTTOM_SHOES:		// 하의, 신발

                    pantsSlot = 0; shoesSlot = 0;
                    break;
                case SET_TYPE.HAIR_TOP:			// 상의, 헤어

                    hairSlot = 0; tunicSlot = 0;
                    break;
                case SET_TYPE.HAIR_TOP_BOTTOM:	// 상의, 하의, 헤어

                    hairSlot = 0; tunicSlot = 0; pantsSlot = 0;
                    break;
                case SET_TYPE.TOP_BOTTOM:		// 상의, 하의

                    tunicSlot = 0; pantsSlot = 0;
                    break;

                case SET_TYPE.TOP_BOTTOM_SHOES:	// 신발, 하의, 상의
					
					tunicSlot = 0; pantsSlot = 0; shoesSlot = 0;
				break;
			}            
		}

        // The request is sent only after all slots and both callbacks are in place.
        Wear.SetWear(figure, hairSlot, faceSlot, tunicSlot, pantsSlot, shoesSlot, setSlot, accSlot);
        Wear.SuccessCallback += Success;
		Wear.FailureCallback += Fauilure;

        Wear.OnEvent();
		m_nowLoading = true;
    }

    /// <summary>
    /// Success and failure both just clear m_nowLoading, so a caller polling the flag cannot tell
    /// them apart.
    /// </summary>
    void Success()
    {
		DEBUG.Log ("갱신성공");

		m_nowLoading = false;
    }

    void Fauilure()
    {
		DEBUG.Log ("갱신실패");

		m_nowLoading = false;
    }
}
