/*
 * A component holding one result row's fields (name, level, team, rank, scores, experience, item
 * data and flags), with no behaviour of its own.
 */
using UnityEngine;

public class ResultData : MonoBehaviour
{
    public string Name;
    public int Level;
    public TEAM Team;
    public int Rank;
    public int TotalScore;
    public int Exp;
    public int Beat;
    public int Magic;
    public int ItemType;
    public int ItemIndex;
    public int ItemDay;
    public uint Flag;
}
