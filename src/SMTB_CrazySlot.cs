/*
 * Shows a counter of up to three digits for one slot: a reset event hides it, and each increment
 * event for the matching m_Slot counts up and redraws it. Digits are split from the least
 * significant one, unused digit sprites are faded out, and sprites are moved only when the digit
 * count changes.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SMTB_CrazySlot : MonoBehaviour
{
	public GameObject CrazyObj;
	public UISprite CrazySprite;
	public UISprite UnitSprite;
	public UISprite TenSprite;
	public UISprite HundredSprite;
	private int m_crazyCount = 0;
	private int m_preUnitCount = 0;
	public int m_Slot = -1;

	private void Start()
	{
		EventHub.Inst.OnInitCrazyCount += InitCrazyCount;
		EventHub.Inst.OnIncreaseCrazyCount += IncreaseCrazyCount;
		// The field is set to this object and hidden, so nothing shows until the first increment.
		CrazyObj = this.gameObject;
		NGUITools.SetActive(CrazyObj, false);
	}

	private void OnDestroy()
	{
		EventHub.Inst.OnInitCrazyCount -= InitCrazyCount;
		EventHub.Inst.OnIncreaseCrazyCount -= IncreaseCrazyCount;
	}

	private void InitCrazyCount()
	{
		SetCrazyCount(0);
	}

	private void IncreaseCrazyCount(int slot)
	{
		if(slot != m_Slot)
			return;
		
		m_crazyCount++;
		SetCrazyCount(m_crazyCount);
	}
	
	private void SetCrazyCount(int crazyCount)
	{
		// Zero hides the counter and resets the stored count as well.
		if(crazyCount == 0)
		{
			m_crazyCount = 0;
			NGUITools.SetActive(CrazyObj, false);
			return;
		}

		NGUITools.SetActive(CrazyObj, true);

		int _count = crazyCount;
		int _temp = 0;
		int[] _number = new int[]{-1,-1,-1};

		// Digits are stored least significant first. Example: 47 gives {7, 4, -1} and _temp = 2;
		// the -1 hides the hundreds sprite through SetNumberSprite's default case.
		while(_count > 0)
		{
			_number[_temp++] = (_count % 10);
			_count /= 10;
		}

		SetNumberSprite(UnitSprite, _number[0]);
		SetNumberSprite(TenSprite, _number[1]);
		SetNumberSprite(HundredSprite, _number[2]);

		// Digits are laid out 18 units apart from the highest digit at x 0, with the Crazy label
		// one step further right and 2 lower.
		if(m_preUnitCount != _temp)
		{
			m_preUnitCount = _temp;
			switch(_temp)
			{
				case 1:
					UnitSprite.transform.localPosition = new Vector3(0,0,0);
					CrazySprite.transform.localPosition = new Vector3(18,-2,0);
					break;
				case 2:
					TenSprite.transform.localPosition = new Vector3(0,0,0);
					UnitSprite.transform.localPosition = new Vector3(18,0,0);
					CrazySprite.transform.localPosition = new Vector3(36,-2,0);
					break;
				case 3:
					HundredSprite.transform.localPosition = new Vector3(0,0,0);
					TenSprite.transform.localPosition = new Vector3(18,0,0);
					UnitSprite.transform.localPosition = new Vector3(36,0,0);
					CrazySprite.transform.localPosition = new Vector3(54,-2,0);
					break;
			}
		}
	}
	
	private void SetNumberSprite(UISprite sprite, int count)
	{
		switch(count)
		{
			case 0: sprite.spriteName = "rank_combo_num0"; break;
			case 1: sprite.spriteName = "rank_combo_num1"; break;
			case 2: sprite.spriteName = "rank_combo_num2"; break;
			case 3: sprite.spriteName = "rank_combo_num3"; break;
			case 4: sprite.spriteName = "rank_combo_num4"; break;
			case 5: sprite.spriteName = "rank_combo_num5"; break;
			case 6: sprite.spriteName = "rank_combo_num6"; break;
			case 7: sprite.spriteName = "rank_combo_num7"; break;
			case 8: sprite.spriteName = "rank_combo_num8"; break;
			case 9: sprite.spriteName = "rank_combo_num9"; break;
			// Any value outside 0–9, such as the -1 placeholder, hides the sprite instead of
			// naming it.
			default: sprite.alpha = 0; return;
		}

		sprite.alpha = 1;
		// The sprite is resized to its new image after the name changes.
		sprite.MakePixelPerfect();
	}
}
