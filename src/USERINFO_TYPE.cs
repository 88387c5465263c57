/// <summary>
/// Part of the user's information asked for by NetComponent_ReqUserinfo; the answer starts with
/// it as a byte.
/// </summary>
public enum USERINFO_TYPE
{
    BASE_INFO = 0,
    CASH_INFO,
    PARTS_INVEN,
    ACC_INVEN,
    SET_INVEN,
    GENERAL_INVEN,
    QUEST_INVEN,
    MATERIAL_INVEN,
    BLUEPRINT_INVEN,
    SINGLE_INVEN,
    BUBBLE_INVEN,
    LADDER_INVEN,
    DAILY_INFO,
    DISCOUNT_COUPON,
    TITLE_INVEN,
    LIMITED_SALE,
    PROFILEITEM,
}
