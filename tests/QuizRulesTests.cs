using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The rules the quiz modes rest on: the client's counting of answers and rewards, and the answers the server
// stand-in computes from what the clients send (judging, elimination, floors, gold, coupons, prizes).
[Collection("Engine")]
public class QuizRulesTests
{
    static QUIZDATA Quiz(EQuizType type, params string[] wrongs)
    {
        return new QUIZDATA { ID = 1, Type = type, Wrongs = wrongs, Difficulty = 1 };
    }

    [Fact]
    public void AnAnswerIsJudgedRightOnlyWhenItIsTheFirstChoiceAsTheClientSendsIt()
    {
        Assert.True(QuizHandlers.IsRight(Quiz(EQuizType.OX, "O"), "O"));
        Assert.False(QuizHandlers.IsRight(Quiz(EQuizType.OX, "O"), "X"));
        // A number goes out with a leading '_' (QuizRightAnswerPanel), so "8" alone is not what a client sends.
        QUIZDATA bits = Quiz(EQuizType.OBJECTIVE, "8", "4", "16", "32");
        Assert.True(QuizHandlers.IsRight(bits, "_8"));
        Assert.False(QuizHandlers.IsRight(bits, "_16"));
        Assert.False(QuizHandlers.IsRight(bits, "8"));
        Assert.True(QuizHandlers.IsRight(Quiz(EQuizType.SUBJECTIVE, "COW"), "COW"));
        // No answer in time (an empty one) is wrong.
        Assert.False(QuizHandlers.IsRight(Quiz(EQuizType.SUBJECTIVE, "COW"), string.Empty));
    }

    [Fact]
    public void TheTowerClimbsOnARightAnswerAndFallsOrResurrectsOnAWrongOne()
    {
        int floor;
        Assert.Equal(EIQTowerResult.Success, QuizHandlers.TowerResult(true, 3, false, out floor));
        Assert.Equal(4, floor);
        Assert.Equal(EIQTowerResult.Resurrection, QuizHandlers.TowerResult(false, 3, true, out floor));
        Assert.Equal(3, floor);
        Assert.Equal(EIQTowerResult.Fail, QuizHandlers.TowerResult(false, 3, false, out floor));
        Assert.Equal(2, floor);
        // On the ground floor there is nothing to lose: a fail, still on floor 0.
        Assert.Equal(EIQTowerResult.Fail, QuizHandlers.TowerResult(false, 0, true, out floor));
        Assert.Equal(0, floor);

        var floors = new Dictionary<int, IQTOWER_REWARD_DATA> { { 1, new IQTOWER_REWARD_DATA { ID = 1, Gold = 15 } } };
        Assert.Equal(15, QuizHandlers.FloorGold(floors, 1, 0));
        // A floor reached before pays half, rounded up, as the tower's lobby shows it.
        Assert.Equal(8, QuizHandlers.FloorGold(floors, 1, 1));
        Assert.Equal(0, QuizHandlers.FloorGold(floors, 2, 0));
    }

    [Fact]
    public void QuizKingGoldFollowsThePlayersTheDifficultyAndTheOrderOfTheAnswer()
    {
        var rewards = new Dictionary<int, QUIZ_REWARD_DATA>
        {
            { 1, new QUIZ_REWARD_DATA { Player = 2, Difficulty = 1, Rewards = new[] { 20, 10, 0, 0, 0, 0 } } },
            { 2, new QUIZ_REWARD_DATA { Player = 2, Difficulty = 2, Rewards = new[] { 45, 20, 0, 0, 0, 0 } } },
            { 3, new QUIZ_REWARD_DATA { Player = 4, Difficulty = 1, Rewards = new[] { 40, 30, 20, 10, 0, 0 } } },
        };
        Assert.Equal(20, QuizHandlers.KingGold(rewards, 2, 1, 0, false));
        Assert.Equal(10, QuizHandlers.KingGold(rewards, 2, 1, 1, false));
        Assert.Equal(20, QuizHandlers.KingGold(rewards, 2, 2, 1, false));
        Assert.Equal(54, QuizHandlers.KingGold(rewards, 2, 2, 0, true));
        Assert.Equal(0, QuizHandlers.KingGold(rewards, 3, 1, 0, false));

        // The client looks up the same rows: those of the room's player count.
        TableManager table = new GameObject("QuizRulesTables").AddComponent<TableManager>();
        table.m_QuizRewardTable = rewards;
        Assert.Equal(new[] { 45, 20, 0, 0, 0, 0 }, table.FindQuizRewardData(2)[1].Rewards);
        Assert.Null(table.FindQuizRewardData(3));
        Object.DestroyImmediate(table.gameObject);
    }

    [Fact]
    public void SurvivorsShareThePrizeAndRightAnswersFillTheCouponGauge()
    {
        Assert.Equal(250u, QuizHandlers.Prize(1000, 4));
        Assert.Equal(0u, QuizHandlers.Prize(1000, 0));
        bool coupon;
        Assert.Equal(900u, QuizHandlers.FillCoupon(800, out coupon));
        Assert.False(coupon);
        Assert.Equal(0u, QuizHandlers.FillCoupon(900, out coupon));
        Assert.True(coupon);
    }

    [Fact]
    public void TheResultCountsRightAnswersAndTheirTimeByQuestionType()
    {
        var result = new QuizResultData(InGameManager_Quiz.QuizLangth, InGameManager_Quiz.QuizTypeLangth);
        float start = Time.time;
        result.StartTime();
        EngineStandIn.RunFrame();
        result.EndTime();
        float answerTime = Time.time - start;
        result.SetQuizState(1, true, EQuizType.OX);
        result.SetQuizState(2, false, EQuizType.OX);
        result.SetQuizState(3, true, EQuizType.OX);
        result.SetQuizState(4, false, EQuizType.SUBJECTIVE);
        Assert.True(result.states[0]);
        Assert.False(result.states[1]);
        Assert.True(result.states[2]);

        result.Result();
        // 2 right of 3 OX questions: 67 %; no objective question: 0; 0 of 1 subjective.
        Assert.Equal(new[] { 67, 0, 0 }, result.rightAnswerSustatistics);
        // Each answer took one frame: the right answers' average time is that frame, the wrong ones add none.
        Assert.Equal(new[] { answerTime, 0f, 0f }, result.speedSustatistics);
    }

    [Fact]
    public void TheElevatorClosesBothDoorsAfterBothWereOpened()
    {
        var elevator = new GameObject("Elevator");
        elevator.SetActive(false);
        var car = elevator.AddComponent<IQTowerElevator>();
        car.doorLeft = new GameObject("Left").AddComponent<Animator>();
        car.doorRight = new GameObject("Right").AddComponent<Animator>();
        car.OpenDorrAll();
        car.CloseDoor();
        Assert.True(car.doorLeft.GetBool("Close"));
        Assert.True(car.doorRight.GetBool("Close"));
    }

    [Fact]
    public void EveryClientDealsTheChoicesInTheSameOrderFromTheSameSeed()
    {
        string[] a = { "8", "4", "16", "32" }, b = { "8", "4", "16", "32" };
        CustomFunction.ShuffleList(a, new System.Random(70));
        CustomFunction.ShuffleList(b, new System.Random(70));
        Assert.Equal(a, b);
        Assert.Equal("③", CustomFunction.GetQuizIndexToString(3));
    }
}
