using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared rules: the price an item costs for a rental period with a coupon, which parts a
/// set covers, the game being played, the two players of a ranking match, chat length, the rank
/// medal icons, Base64 text kept in PlayerPrefs and the touch position in UI space.
/// </summary>
public static class Helper
{
	/// <summary>
	/// The two players of the ranking match being made (null between matches).
	/// </summary>
	public static LadderUserInfo[] g_LadderUserInfoList = null;

	/// <summary>
	/// The mode of the game being started or played.
	/// </summary>
	public static GAMEMODE CurrentGameMode = GAMEMODE.NONE;

	#region prices
	/// <summary>
	/// The price for the rental period (1, 7 or 30 days, unlimited), less the coupon's discount
	/// (a rate in percent, rounded down). A period of none or any other gives the fixed price.
	/// </summary>
	public static int GetRealPrice(ItemInfo _info, DAY _day, CouponInfo _coupon = null)
	{
		return Discount(PriceOf(_day, _info.PriceDay, _info.PriceWeek, _info.PriceMonth, _info.PriceIndefinite, _info.PriceFixed), _coupon);
	}

	/// <summary>
	/// The same for a fam shop entry, which has its own prices and no fixed one (the day price
	/// stands for it).
	/// </summary>
	public static int GetRealPrice(FamItemInfo _info, DAY _day, CouponInfo _coupon = null)
	{
		return Discount(PriceOf(_day, _info.PriceDay, _info.PriceWeek, _info.PriceMonth, _info.PriceIndefinite, _info.PriceDay), _coupon);
	}

	private static int PriceOf(DAY _day, int _dayPrice, int _weekPrice, int _monthPrice, int _indefinitePrice, int _fixedPrice)
	{
		switch (_day)
		{
			case DAY.Day1:
			case DAY.Day_1: return _dayPrice;
			case DAY.Day7: return _weekPrice;
			case DAY.Day30: return _monthPrice;
			case DAY.UNLIMITED: return _indefinitePrice;
			default: return _fixedPrice;
		}
	}

	private static int Discount(int _price, CouponInfo _coupon)
	{
		if (_coupon == null || _coupon.TableInfo == null || _coupon.Discount_Rate <= 0)
			return _price;
		int rate = Mathf.Min(_coupon.Discount_Rate, 100);
		return (int)((long)_price * (100 - rate) / 100);
	}
	#endregion

	/// <summary>
	/// Whether a set of this type covers (replaces) the part, as the set rows' part flags say:
	/// ALL covers all five, NONE_FACE all but the face, HAIR_TOP hair and tunic, HAIR_TOP_BOTTOM
	/// hair, tunic and pants, TOP_BOTTOM tunic and pants, TOP_BOTTOM_SHOES those and the shoes,
	/// BOTTOM_SHOES pants and shoes. No set covers nothing.
	/// </summary>
	public static bool IsContainSetParts(PARTS_TYPE _part, SET_TYPE _set)
	{
		switch (_set)
		{
			case SET_TYPE.ALL:
				return _part == PARTS_TYPE.PART_HAIR || _part == PARTS_TYPE.PART_FACE || _part == PARTS_TYPE.PART_TUNIC
					|| _part == PARTS_TYPE.PART_PANTS || _part == PARTS_TYPE.PART_SHOES;
			case SET_TYPE.NONE_FACE:
				return _part == PARTS_TYPE.PART_HAIR || _part == PARTS_TYPE.PART_TUNIC || _part == PARTS_TYPE.PART_PANTS || _part == PARTS_TYPE.PART_SHOES;
			case SET_TYPE.HAIR_TOP:
				return _part == PARTS_TYPE.PART_HAIR || _part == PARTS_TYPE.PART_TUNIC;
			case SET_TYPE.HAIR_TOP_BOTTOM:
				return _part == PARTS_TYPE.PART_HAIR || _part == PARTS_TYPE.PART_TUNIC || _part == PARTS_TYPE.PART_PANTS;
			case SET_TYPE.TOP_BOTTOM:
				return _part == PARTS_TYPE.PART_TUNIC || _part == PARTS_TYPE.PART_PANTS;
			case SET_TYPE.TOP_BOTTOM_SHOES:
				return _part == PARTS_TYPE.PART_TUNIC || _part == PARTS_TYPE.PART_PANTS || _part == PARTS_TYPE.PART_SHOES;
			case SET_TYPE.BOTTOM_SHOES:
				return _part == PARTS_TYPE.PART_PANTS || _part == PARTS_TYPE.PART_SHOES;
			default:
				return false;
		}
	}

	/// <summary>
	/// Makes the room's option the game to be played, as the waiting room does before a start:
	/// the mode, the music (under the classic or the bubble key of its mode) and the stage.
	/// </summary>
	public static void SetGameRoomOption(GameRoomOption _option)
	{
		CurrentGameMode = _option.m_Mode;
		PlayerPrefs.SetInt("GameMode", (int)_option.m_Mode);

		switch (CustomFunction.GetModeType(_option.m_Mode))
		{
			case GAMEMODE_TYPE.CLASSIC:
				PlayerPrefs.SetInt("MusicID", _option.m_MusicID);
				break;
			case GAMEMODE_TYPE.BUBBLE:
				PlayerPrefs.SetInt("MusicID_Bubble", _option.m_MusicID);
				break;
		}

		PlayerPrefs.SetInt("StageID", _option.m_Stage);
	}

	/// <summary>
	/// A chat message cut to the chat length (GameDefine.MAX_CHAT characters).
	/// </summary>
	public static string GetLimitedChatMessage(string _message)
	{
		if (_message == null)
			return string.Empty;
		return _message.Length > GameDefine.MAX_CHAT ? _message.Substring(0, GameDefine.MAX_CHAT) : _message;
	}

	/// <summary>
	/// The medal icon of a ladder grade: grades 1 to 3 bronze, 4 to 6 silver, 7 to 9 gold (first to
	/// third step each) and 10 diamond; an unranked 0 shows the first bronze.
	/// </summary>
	public static string GetRankIconString(int _grade)
	{
		if (_grade <= 1)
			return "ranking_01_brone01";
		if (_grade >= 10)
			return "ranking_01_diamond01";

		string[] metals = { "brone", "silver", "gold" };
		int index = _grade - 1;
		return string.Format("ranking_01_{0}0{1}", metals[index / 3], index % 3 + 1);
	}

	#region Base64 text
	public static string EncodingBase64(string _text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(_text ?? string.Empty));
	}

	/// <summary>
	/// Empty or unreadable text gives an empty string.
	/// </summary>
	public static string DecodingBase64(string _base64)
	{
		if (string.IsNullOrEmpty(_base64))
			return string.Empty;
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(_base64));
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}
	#endregion

	/// <summary>
	/// Where the current (last) touch is, in the UI root's space, the space the notes move in.
	/// </summary>
	public static Vector3 GetCurrentTouchLocalPosition()
	{
		Vector3 screen = UICamera.lastEventPosition;
		Camera cam = UICamera.currentCamera != null ? UICamera.currentCamera : UICamera.mainCamera;
		if (cam == null)
			return screen;

		Vector3 world = cam.ScreenToWorldPoint(screen);
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		return root != null ? root.transform.InverseTransformPoint(world) : world;
	}
}
