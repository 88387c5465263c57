using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up character animation rows in the loaded tables: the normal set of each figure
/// (Anitable_normal), an item's own set (ItemAniTable, keyed by the item's table name) and a
/// dual-ride item's set for one side of the ride (ItemDualRideAniTable). A table or figure
/// that is not there gives an empty set, so callers fall back to the normal animations.
/// </summary>
public class AnimationManager
{
    static AnimationManager m_Inst;

    public static AnimationManager Inst
    {
        get
        {
            if (m_Inst == null)
            {
                m_Inst = new AnimationManager();
            }
            return m_Inst;
        }
    }

    public CharacterAniInfo GetNormalAniInfo(FIGURE _figure, string _aniType)
    {
        Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> table = BinaryDataReader.Anitable_normal;
        Dictionary<string, CharacterAniInfo> figureTable;
        CharacterAniInfo info;
        if (table != null && table.TryGetValue(_figure, out figureTable) && figureTable.TryGetValue(_aniType, out info))
        {
            return info;
        }
        return null;
    }

    public Dictionary<string, CharacterAniInfo> GetCharacterAniListForTable(string _tableName, FIGURE _figure)
    {
        Dictionary<string, Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>>> table = BinaryDataReader.ItemAniTable;
        Dictionary<FIGURE, Dictionary<string, CharacterAniInfo>> itemTable;
        Dictionary<string, CharacterAniInfo> figureTable;
        if (table != null && table.TryGetValue(_tableName, out itemTable) && itemTable.TryGetValue(_figure, out figureTable))
        {
            return figureTable;
        }
        return new Dictionary<string, CharacterAniInfo>();
    }

    public Dictionary<string, CharacterAniInfo> GetDualAniListForTable(string _rideName, FIGURE _figure, DualRideAniType _type)
    {
        Dictionary<string, Dictionary<FIGURE, Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>>>> table = BinaryDataReader.ItemDualRideAniTable;
        Dictionary<FIGURE, Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>>> rideTable;
        Dictionary<DualRideAniType, Dictionary<string, CharacterAniInfo>> figureTable;
        Dictionary<string, CharacterAniInfo> sideTable;
        if (table != null && _rideName != null && table.TryGetValue(_rideName, out rideTable)
            && rideTable.TryGetValue(_figure, out figureTable) && figureTable.TryGetValue(_type, out sideTable))
        {
            return sideTable;
        }
        return new Dictionary<string, CharacterAniInfo>();
    }
}
