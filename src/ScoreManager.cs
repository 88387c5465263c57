/// <summary>
/// Lazily created singleton holding an eight-slot note result array. SetNoteResult replaces the
/// held array reference, and Init zeroes the first eight slots of whichever array is held.
/// </summary>
public class ScoreManager
{
	private static ScoreManager mInst;

	private int[] mNoteResult = new int[8];

	public static ScoreManager Inst
	{
		get
		{
			if (mInst == null)
			{
				mInst = new ScoreManager();
			}
			return mInst;
		}
	}

	private ScoreManager()
	{
	}

	public void Init()
	{
		for (int i = 0; i < 8; i++)
		{
			mNoteResult[i] = 0;
		}
	}

	public void SetNoteResult(int[] noteResult)
	{
		mNoteResult = noteResult;
	}

	public int[] GetNoteResult()
	{
		return mNoteResult;
	}
}
