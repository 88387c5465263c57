/*
 * Serves couple pose animation lists keyed by string, loaded from BinaryDataReader in Start and
 * reached through the static Inst. Both lookups return null for an unknown key. The
 * figure-filtered lookup keeps an entry when its target figures contain either the given figure or
 * the value 0, which matches any figure; IsExistCouplePoseAni answers the same question without
 * building the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoupleAniManager : MonoBehaviour
{
    public static CoupleAniManager Inst;



    Dictionary<string, List<CouplePoseAniInfo>> m_couplePoseList = new Dictionary<string, List<CouplePoseAniInfo>>();
    // Use this for initialization
    void Start()
    {
        // Inst stays null until this component's Start has run.
        Inst = this;
        m_couplePoseList = BinaryDataReader.CoupleposeList;
    }
    public CouplePoseAniInfo[] GetCouplePoseAniList(string key)
    {
        if (!m_couplePoseList.ContainsKey(key))
        {
            return null;
        }
        else
        {
            // ToArray returns a new array, so callers cannot alter the stored list through it.
            return m_couplePoseList[key].ToArray();
        }
    }
    public bool IsExistCouplePoseAni(string key, FIGURE figure)
    {
        if (m_couplePoseList.ContainsKey(key))
        {
            var list = m_couplePoseList[key];
            for (int i = 0; i < list.Count;i++ )
            {
                var targetList = list[i].TargetFigure;
                for (int j = 0; j < targetList.Count; j++)
                {
                    // A target of 0 acts as a wildcard: an entry listing only 0 matches every
                    // figure.
                    if (targetList[j]==figure || (int)targetList[j] == 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;

    }
    public CouplePoseAniInfo[] GetCouplePoseAniList(string key,FIGURE figure)
    {
        if (!m_couplePoseList.ContainsKey(key))
        {
            return null;
        }
        List<CouplePoseAniInfo> list = new List<CouplePoseAniInfo>();
        var wholeList = m_couplePoseList[key];
        for (int i = 0; i < wholeList.Count; i++)
        {
            var targetList = wholeList[i].TargetFigure;
            for (int j = 0; j < targetList.Count; j++)
            {
                if (targetList[j] == figure || (int)targetList[j] == 0)
                {
                    list.Add(wholeList[i]);
                    // The break adds each entry once even if it lists both the figure and 0.
                    break;
                }
            }
        }
        return list.ToArray();
    }



}
