/*
 * One judgement record: score, judge result and combo, with fever added by the subclass.
 */
using UnityEngine;

public class JudgePlayData
{
    public uint Score;
    public MISSION_JUDGE Judge;
    public uint Combo;
}

public class JudgePlayData_AddFever : JudgePlayData
{
    public int Fever;
}
