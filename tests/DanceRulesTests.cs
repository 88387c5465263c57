using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The rules the dance modes rest on, on the game's own classes run in the engine stand-in in-process (each test makes
// its own objects; the newest EventHub is the one raised):
// how the classic manager judges the keys typed into a slot's window and counts score and combo.
[Collection("Engine")]
public class DanceRulesTests
{
    const float Beat = 60f / 128f;

    // A classic manager without its scene: the test sets each slot's keys and opens and closes its window.
    class Classic : InGameManager_Classic
    {
        protected override void Awake()
        {
            m_Keynote = new GameObject("Bar").AddComponent<KeynoteBar_Classic>();
            m_BeatTerm = Beat;
        }

        public void Open(params KEYNOTETYPE_CLASSIC[] keys)
        {
            KeyPattern_Classic p = new KeyPattern_Classic();
            p.Count = keys.Length;
            for (int i = 0; i < keys.Length; i++) p.Key[i] = keys[i];
            p.IsSpace = keys[0] == KEYNOTETYPE_CLASSIC.SPACE;
            for (int i = 0; i < 8; i++) m_KeyPattern[i] = p;
            m_NowSlot = 0;
            m_NowKey = 0;
            m_isInputEnd = false;
            m_isJudgeComplete = false;
        }

        /// <summary> Opens a space slot whose line started so that a tap now is off the beat by the offset. </summary>
        public void OpenSpace(float offset)
        {
            Open(KEYNOTETYPE_CLASSIC.SPACE);
            m_SpaceTime1_Check = Time.realtimeSinceStartup - (m_BeatTerm + offset);
        }

        public void Close() { EndBeat(); }
        public bool Fever { set { m_FeverTime = value ? 2 : 0; } }
        public uint Score { get { return PlayerScore; } }
        public uint Combo { get { return m_Combo; } }
    }

    static Classic NewClassic()
    {
        new GameObject("EventHub").AddComponent<EventHub>();
        new GameObject("Server").AddComponent<Server>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        Classic c = new GameObject("Classic").AddComponent<Classic>();
        EngineStandIn.RunFrame();
        return c;
    }

    static void Press(params INGAMECTRL_CLASSIC[] keys)
    {
        foreach (INGAMECTRL_CLASSIC k in keys) EventHub.InputCtrl(k);
    }

    const INGAMECTRL_CLASSIC L = INGAMECTRL_CLASSIC.LEFT;
    const INGAMECTRL_CLASSIC R = INGAMECTRL_CLASSIC.RIGHT;

    // The combo bonus of the n-th hit in a row.
    static uint Bonus(uint n) { return (n - 1) * 2000 / (n + 50); }

    [Fact]
    public void KeysHitInOrderScoreByTheirCountWithTheComboBonus()
    {
        Classic c = NewClassic();
        c.Open(KEYNOTETYPE_CLASSIC.UP);
        Press(L);
        Assert.Equal(1000u, c.Score);
        c.Close();
        c.Open(KEYNOTETYPE_CLASSIC.LEFT, KEYNOTETYPE_CLASSIC.RIGHT);
        Press(L, R);
        c.Close();
        c.Open(KEYNOTETYPE_CLASSIC.DOWN, KEYNOTETYPE_CLASSIC.UP, KEYNOTETYPE_CLASSIC.RIGHT);
        Press(R, L, R);
        Assert.Equal(6u, c.Combo);
        // 1 key 1000, 2 keys 2000 x 1.1, 3 keys 3000 x 1.2.
        Assert.Equal(1000u + 2200 + 3600 + Bonus(2) + Bonus(3) + Bonus(4) + Bonus(5) + Bonus(6), c.Score);
        // The slot is done: more keys in its window count nothing.
        Press(L, R);
        Assert.Equal(6u, c.Combo);
    }

    [Fact]
    public void AWrongKeyEndsTheSlotWithTheKeysHitBeforeItAndBreaksTheCombo()
    {
        Classic c = NewClassic();
        c.Open(KEYNOTETYPE_CLASSIC.LEFT, KEYNOTETYPE_CLASSIC.RIGHT, KEYNOTETYPE_CLASSIC.UP);
        Press(L, L);
        Assert.Equal(0u, c.Combo);
        // One key hit, no weight for an unfinished slot.
        Assert.Equal(1000u, c.Score);
        Press(R, L);
        Assert.Equal(1000u, c.Score);
        c.Close();
        Assert.Equal(1000u, c.Score);
    }

    [Fact]
    public void ASlotLeftUntouchedIsMissedAndKeysOutsideAWindowAreNotJudged()
    {
        Classic c = NewClassic();
        c.Open(KEYNOTETYPE_CLASSIC.UP);
        Press(L);
        c.Close();
        Press(L, L, R);
        Assert.Equal(1u, c.Combo);
        c.Open(KEYNOTETYPE_CLASSIC.UP, KEYNOTETYPE_CLASSIC.DOWN);
        c.Close();
        Assert.Equal(0u, c.Combo);
        Assert.Equal(1000u, c.Score);
    }

    [Theory]
    [InlineData(0.01f, 4000u)]
    [InlineData(-0.015f, 4000u)]
    [InlineData(0.04f, 3000u)]
    [InlineData(-0.09f, 2000u)]
    [InlineData(0.14f, 1000u)]
    [InlineData(-0.14f, 1000u)]
    [InlineData(0.2f, 0u)]
    [InlineData(-0.3f, 0u)]
    public void ASpaceTapScoresByHowNearTheBeatItLands(float offset, uint score)
    {
        Classic c = NewClassic();
        c.OpenSpace(offset);
        Press(L);
        Assert.Equal(score, c.Score);
        Assert.Equal(score > 0 ? 1u : 0u, c.Combo);
    }

    [Fact]
    public void FeverDoublesWhatAHitScores()
    {
        Classic c = NewClassic();
        c.Fever = true;
        c.Open(KEYNOTETYPE_CLASSIC.LEFT, KEYNOTETYPE_CLASSIC.RIGHT);
        Press(L, R);
        Assert.Equal(4400u + Bonus(2), c.Score);
        c.Close();
        c.OpenSpace(0f);
        Press(R);
        Assert.Equal(4400u + Bonus(2) + 8000 + Bonus(3), c.Score);
    }

    // A character manager without its scene or users: the test draws the dances from a given table.
    class Dancers : CharManager_Ingame
    {
        protected override void Awake() { }
        protected override void OnDestroy() { }
        public void Draw(DanceTable table) { m_User = new UserInfo[0]; m_DanceTable = table; LoadDance(); }
    }

    [Fact]
    public void TheDancesAreDrawnWhenTheSecondPoolIsSmallerThanTheFirst()
    {
        var tables = BinaryDataReader.DanceTables;
        var saved = tables[0];
        try
        {
            // Ten draws from 11 first dances leave 10 indices used; kept for the 10 second dances, they
            // leave at most one free and the list never again reaches the count that resets it.
            tables[0] = new Dictionary<DANCETYPE, List<DanceInfo>>
            {
                { DANCETYPE.DANCE1, Enumerable.Range(0, 11).Select(i => new DanceInfo()).ToList() },
                { DANCETYPE.DANCE2, Enumerable.Range(0, 10).Select(i => new DanceInfo()).ToList() },
            };
            DanceTable table = new GameObject("DanceTable").AddComponent<DanceTable>();
            table.LoadTable(69f, GAMEMODE.NONE);
            Dancers d = new GameObject("Dancers").AddComponent<Dancers>();
            Assert.True(Task.Run(() => d.Draw(table)).Wait(5000));
        }
        finally
        {
            tables[0] = saved;
        }
    }

    // The team survival character manager without its scene: one dancer, the test draws its dances from a given table.
    class TeamDancer : CharCtrl_Classic_TS
    {
        public void Use(DanceTable table) { m_Table = table; }
    }

    class TeamDancers : CharManager_Classic_TS
    {
        protected override void Awake() { }
        protected override void OnDestroy() { }
        public void Draw(DanceTable table)
        {
            TeamDancer dancer = new GameObject("Dancer").AddComponent<TeamDancer>();
            dancer.Use(table);
            m_User = new[] { new UserInfo() }; m_DanceTable = table; m_CharCtrl.Add(0, dancer); LoadDance();
        }
    }

    [Fact]
    public void TeamSurvivalTakesItsDoubleDancesFromTheSecondPool()
    {
        var tables = BinaryDataReader.DanceTables;
        var saved = tables[0];
        AssetBundleLoader loader = new GameObject("AssetBundleLoader").AddComponent<AssetBundleLoader>();
        try
        {
            // One first dance and ten second ones: dances 11..20 are drawn from the ten.
            tables[0] = new Dictionary<DANCETYPE, List<DanceInfo>>
            {
                { DANCETYPE.DANCE1, new List<DanceInfo> { new DanceInfo { ABInfo = new ABInfo() } } },
                { DANCETYPE.SUCCESS1, new List<DanceInfo> { new DanceInfo { ABInfo = new ABInfo() } } },
                { DANCETYPE.DANCE2, Enumerable.Range(0, 10).Select(i => new DanceInfo { ABInfo = new ABInfo() }).ToList() },
                { DANCETYPE.SUCCESS2, Enumerable.Range(0, 10).Select(i => new DanceInfo { ABInfo = new ABInfo() }).ToList() },
            };
            DanceTable table = new GameObject("DanceTable").AddComponent<DanceTable>();
            table.LoadTable(69f, GAMEMODE.NONE);
            new GameObject("TeamDancers").AddComponent<TeamDancers>().Draw(table);
        }
        finally
        {
            tables[0] = saved;
            Object.DestroyImmediate(loader.gameObject);
        }
    }
}

// The bubble mode's counting (ComboManager): what each judgement of a bubble scores, and the combo bonus.
[Collection("Engine")]
public class BubbleComboRulesTests
{
    static ComboManager NewCombo()
    {
        new GameObject("EventHub").AddComponent<EventHub>();
        GameObject ui = Object.Instantiate(Resources.Load<GameObject>("UI/BUBBLE_COMBO"));
        ComboManager combo = ui.AddComponent<ComboManager>();
        combo.SetNextBeat(0);
        return combo;
    }

    // The combo bonus of the n-th hit in a row.
    static uint Bonus(uint n) { return 1500 * (n - 1) / (n + 50); }

    [Fact]
    public void TapsScoreByJudgementAndDragsHalf()
    {
        ComboManager c = NewCombo();
        c.ShowCombo(eInGameJudgeType.Wow, 0, 1, c.transform, false);
        c.ShowCombo(eInGameJudgeType.Cool, 1, 2, c.transform, false);
        c.ShowCombo(eInGameJudgeType.Wow, 2, 3, c.transform, true);
        c.ShowCombo(eInGameJudgeType.Cool, 3, 4, c.transform, true);
        Assert.Equal(4u, c.GetCombo());
        Assert.Equal(800u + 400 + 400 + 200 + Bonus(2) + Bonus(3) + Bonus(4), c.GetScore());
    }

    [Fact]
    public void BadAndMissBreakTheComboAndOnlyBadScores()
    {
        ComboManager c = NewCombo();
        c.ShowCombo(eInGameJudgeType.Wow, 0, 1, c.transform, false);
        c.InitCombo(eInGameJudgeType.Bad, 1, 2, false);
        Assert.Equal(0u, c.GetCombo());
        Assert.Equal(1000u, c.GetScore());
        c.InitCombo(eInGameJudgeType.Miss, 2, 3, false);
        c.InitCombo(eInGameJudgeType.Bad, 3, 4, true);
        Assert.Equal(1100u, c.GetScore());
        c.ShowCombo(eInGameJudgeType.Cool, 4, 5, c.transform, false);
        Assert.Equal(1u, c.GetCombo());
        uint[] notes = c.GetNoteResult();
        Assert.Equal(new uint[] { 1, 1, 2, 1 }, new[] { notes[2], notes[3], notes[4], notes[5] });
    }
}

// The bomb mode's board (BombManager): the lives the server tells, and who wins.
[Collection("Engine")]
public class BombRulesTests
{
    static BombManager NewBoard()
    {
        new GameObject("EventHub").AddComponent<EventHub>();
        return Object.Instantiate(Resources.Load<GameObject>("UI/BOMB_UI")).AddComponent<BombManager>();
    }

    static void Board(TEAM bombTeam, uint lifeA, uint lifeB)
    {
        EventHub.RecvScoreBoardData_Bomb(1, 7, bombTeam, 1, 8, bombTeam == TEAM.TEAM_A ? TEAM.TEAM_B : TEAM.TEAM_A, 1, lifeA, lifeB);
    }

    [Fact]
    public void TheTeamWithMoreLivesWinsAndATieGoesAgainstTheBomb()
    {
        BombManager b = NewBoard();
        Board(TEAM.TEAM_A, 3, 2);
        Assert.Equal(TEAM.TEAM_A, b.GetWinner());
        Assert.Equal("3", b.m_TeamALife.text);
        Board(TEAM.TEAM_A, 1, 2);
        Assert.Equal(TEAM.TEAM_B, b.GetWinner());
        Board(TEAM.TEAM_A, 2, 2);
        Assert.Equal(TEAM.TEAM_B, b.GetWinner());
        Board(TEAM.TEAM_B, 2, 2);
        Assert.Equal(TEAM.TEAM_A, b.GetWinner());
    }

    [Fact]
    public void TheWinnerTheServerNamesStands()
    {
        BombManager b = NewBoard();
        Board(TEAM.TEAM_B, 1, 5);
        EventHub.WinnerTeam(TEAM.TEAM_A);
        Assert.Equal(TEAM.TEAM_A, b.GetWinner());
    }

    // A team row hidden and shown again during the match still comes back in play at the round's end.
    [Fact]
    public void ARowHiddenAndShownAgainComesBackInAtTheRoundsEnd()
    {
        TS_Score_Slot row = NewBoard().GetComponentInChildren<TS_Score_Slot>();
        row.SetScore(0, true, true);
        row.gameObject.SetActive(false);
        row.gameObject.SetActive(true);
        EventHub.RoundComplete();
        Assert.False(row.Out);
    }
}
