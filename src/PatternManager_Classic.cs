using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the key patterns of one classic song. Each mission of the song's keynote names a
/// mission row (MissionID1 for slots 0 to 3, MissionID2 for the double slots 4 to 7) whose beat
/// values give how many keys each slot presses (1 to 4); any other beat value is a space beat.
/// The keys themselves are drawn from the song's key pattern table for that count.
/// </summary>
public class PatternManager_Classic
{
    public Keynote_Classic m_Keynote = null;

    // Patterns are drawn once per mission and slot, so asking again gives the same keys.
    Dictionary<uint, KeyPattern_Classic[]> m_Drawn = new Dictionary<uint, KeyPattern_Classic[]>();

    public PatternManager_Classic(int _musicID)
    {
        m_Keynote = BinaryDataReader.GetKeynoteClassic(_musicID);
    }

    /// <summary>
    /// Index of the song's last mission.
    /// </summary>
    public uint LastMission
    {
        get { return m_Keynote.Count > 0 ? (uint)(m_Keynote.Count - 1) : 0; }
    }

    public KeyPattern_Classic GetKeyPattern(uint _mission, int _slot)
    {
        KeyPattern_Classic[] drawn;
        if (!m_Drawn.TryGetValue(_mission, out drawn))
        {
            drawn = new KeyPattern_Classic[8];
            m_Drawn.Add(_mission, drawn);
        }
        if (drawn[_slot] == null)
        {
            drawn[_slot] = MakePattern(_mission, _slot);
        }
        return drawn[_slot];
    }

    KeyPattern_Classic MakePattern(uint _mission, int _slot)
    {
        int[] missionIDs = _slot < 4 ? m_Keynote.MissionID1 : m_Keynote.MissionID2;
        if (missionIDs == null || _mission >= missionIDs.Length)
        {
            return Empty();
        }

        int[] beats;
        Dictionary<int, int[]> table = BinaryDataReader.MissionTable;
        if (table == null || !table.TryGetValue(missionIDs[_mission], out beats) || beats.Length <= _slot % 4)
        {
            // No mission row: the slot holds no keys (a single mission has no double half).
            return Empty();
        }

        int keyCount = beats[_slot % 4];
        if (keyCount < 1 || keyCount > 4)
        {
            return Space();
        }

        List<KeyPattern_Classic> bucket = null;
        if (m_Keynote.KeyPatternID != null && _mission < m_Keynote.KeyPatternID.Length)
        {
            Dictionary<int, List<KeyPattern_Classic>> patterns = BinaryDataReader.GetKeyPattern(m_Keynote.KeyPatternID[_mission]);
            if (patterns != null)
            {
                patterns.TryGetValue(keyCount, out bucket);
            }
        }
        if (bucket == null || bucket.Count == 0)
        {
            return Space();
        }
        return bucket[Random.Range(0, bucket.Count)];
    }

    static KeyPattern_Classic Empty()
    {
        KeyPattern_Classic pattern = new KeyPattern_Classic();
        pattern.Count = 0;
        return pattern;
    }

    static KeyPattern_Classic Space()
    {
        KeyPattern_Classic pattern = new KeyPattern_Classic();
        pattern.Count = 1;
        pattern.Key[0] = KEYNOTETYPE_CLASSIC.SPACE;
        pattern.IsSpace = true;
        return pattern;
    }

    /// <summary>
    /// Picks the missions that carry a lucky coin: as many as the player holds coins, each a
    /// different mission, from a seed of the player's UID and the current tick. The previous
    /// random seed is restored afterwards.
    /// </summary>
    public List<int> GetLuckyCoinContainMission()
    {
        List<int> missions = new List<int>();
        int coinCount = PlayerPrefsManager.GetLuckyCoinCount();
        int missionCount = m_Keynote.Count;
        if (coinCount <= 0 || missionCount <= 0)
        {
            return missions;
        }
        if (coinCount > missionCount)
        {
            coinCount = missionCount;
        }

        int backup = Random.seed;
        Random.seed = (int)(PlayerInfo.Inst.m_UID * TimeManager.GetTick());
        while (missions.Count < coinCount)
        {
            int mission = Random.Range(0, missionCount);
            if (!missions.Contains(mission))
            {
                missions.Add(mission);
            }
        }
        Random.seed = backup;
        return missions;
    }
}
