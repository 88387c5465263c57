/*
 * Static Assert and Log helpers route their text to PrintLog, whose body is empty, so calls have
 * no visible effect; a passing Assert returns before even that. Init does nothing beyond checking
 * Debug.isDebugBuild.
 */
using UnityEngine;

public class DEBUG : MonoBehaviour
{
	static FileRW RW = new FileRW ();

    static void PrintLog(string _str)
    {
    }

    static public void Assert(bool _boolean)          // Debug.Assert를 대체하는 함수
    {
        if (_boolean)
        {
            return;
        }
        PrintLog("Error Message : ");
    }

    static public void Assert(bool _boolean, string _massage)          // Debug.Assert를 대체하는 함수
    {
        if (_boolean)
        {
            return;
        }
        PrintLog(_massage);
    }

	static public void Log(string _str)
	{
        PrintLog(_str);
    }

	static public void Init(string _str)
	{
		if(!Debug.isDebugBuild)
		{
			return;
		}
	}
}
