/// <summary>
/// Fixed tuning values, each exposed as a static read-only property whose getter returns a
/// constant. Most come in tiers named by the suffixes _100, _90, _80 and _70, and SpaceScore
/// extends to _60 and _50. Within each group the values move in fixed steps as the tier drops.
/// </summary>
public class ClassicDefine
{
	public static int FeverCount
	{
		get
		{
			return 50;
		}
	}

	public static uint DefaultScore
	{
		get
		{
			return 1000u;
		}
	}

	/// <summary>
	/// Steps down by 1000 per tier: 4000 at _100, then 3000, 2000 and 1000 at _70, then 0 for both
	/// _60 and _50.
	/// </summary>
	public static uint SpaceScore_100
	{
		get
		{
			return 4000u;
		}
	}

	public static uint SpaceScore_90
	{
		get
		{
			return 3000u;
		}
	}

	public static uint SpaceScore_80
	{
		get
		{
			return 2000u;
		}
	}

	public static uint SpaceScore_70
	{
		get
		{
			return 1000u;
		}
	}

	public static uint SpaceScore_60
	{
		get
		{
			return 0u;
		}
	}

	public static uint SpaceScore_50
	{
		get
		{
			return 0u;
		}
	}

	public static float KeyWeight_2
	{
		get
		{
			return 1.1f;
		}
	}

	public static float KeyWeight_3
	{
		get
		{
			return 1.2f;
		}
	}

	public static int KeySuccessValue
	{
		get
		{
			return 6;
		}
	}

	public static int KeySpaceValue_100
	{
		get
		{
			return 6;
		}
	}

	public static int KeySpaceValue_90
	{
		get
		{
			return 5;
		}
	}

	public static int KeySpaceValue_80
	{
		get
		{
			return 5;
		}
	}

	public static int KeySpaceValue_70
	{
		get
		{
			return 4;
		}
	}

	public static float Cool
	{
		get
		{
			return 83f;
		}
	}

	public static float Normal
	{
		get
		{
			return 67f;
		}
	}

	public static float Bad
	{
		get
		{
			return 50f;
		}
	}

	/// <summary>
	/// Negative values that fall by 10 per tier, from -10 at _100 to -40 at _70.
	/// </summary>
	public static float Space_100
	{
		get
		{
			return -10f;
		}
	}

	public static float Space_90
	{
		get
		{
			return -20f;
		}
	}

	public static float Space_80
	{
		get
		{
			return -30f;
		}
	}

	public static float Space_70
	{
		get
		{
			return -40f;
		}
	}

	/// <summary>
	/// Each Pre and Over pair holds the same value, and the pairs widen from 0.02 at _100 to 0.15
	/// at _70.
	/// </summary>
	public static float Space_Pre100
	{
		get
		{
			return 0.02f;
		}
	}

	public static float Space_Over100
	{
		get
		{
			return 0.02f;
		}
	}

	public static float Space_Pre90
	{
		get
		{
			return 0.05f;
		}
	}

	public static float Space_Over90
	{
		get
		{
			return 0.05f;
		}
	}

	public static float Space_Pre80
	{
		get
		{
			return 0.1f;
		}
	}

	public static float Space_Over80
	{
		get
		{
			return 0.1f;
		}
	}

	public static float Space_Pre70
	{
		get
		{
			return 0.15f;
		}
	}

	public static float Space_Over70
	{
		get
		{
			return 0.15f;
		}
	}
}
