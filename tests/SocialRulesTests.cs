/*
 * Checks the text rules that the game's social features rely on. It covers masking and detecting
 * listed words, refusing names that contain forbidden parts, cutting chat lines to length, and
 * stripping markup and control characters. Each filter test builds its own Filtering component
 * with only the words that test needs, so the lists never mix between tests. The last test reaches
 * the board's private comment store through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules chat, shouts, mail and boards rest on: the abuse filter's masking and checks (Filtering) and
// the limits put on a line before it is sent.
public class SocialRulesTests
{
    // The filter's word lists are read from the table bundle in Awake; an inactive object keeps it asleep
    // so each test gives its own words.
    static Filtering Filter(params string[] words)
    {
        var go = new GameObject("Filtering");
        go.SetActive(false);
        var filter = go.AddComponent<Filtering>();
        foreach (string word in words)
            filter.AddFilteringStr(word);
        return filter;
    }

    [Fact]
    public void FilteredWordsAreMaskedWhereverTheyStandAndTheRestIsKept()
    {
        var filter = Filter("bad");
        Assert.Equal("a *** day", filter.CheckFiltering_ToChange("a bad day"));
        Assert.Equal("***", filter.CheckFiltering_ToChange("bad"));
        // "badly" holds "bad", so its first three letters become stars and "ly" stays, giving
        // "***ly ***".
        Assert.Equal("***ly ***", filter.CheckFiltering_ToChange("badly bad"));
        Assert.Equal("good day", filter.CheckFiltering_ToChange("good day"));
    }

    [Fact]
    public void SpacesInsideAWordDoNotHideItAndTheLongestListedWordIsMasked()
    {
        var filter = Filter("ab", "abc");
        // The space is skipped while matching "ab" but is masked with the letters, so all three
        // characters turn to stars.
        Assert.Equal("***", filter.CheckFiltering_ToChange("a b"));
        // "abc" fails at 'x', so the filter falls back to "ab" and masks two letters.
        Assert.Equal("**x", filter.CheckFiltering_ToChange("abx"));
        Assert.Equal("***", filter.CheckFiltering_ToChange("abc"));
    }

    [Fact]
    public void AListedWordIsMaskedWhenTheTextGoesOnOrStopsInsideALongerWord()
    {
        Assert.Equal("*y", Filter("x").CheckFiltering_ToChange("xy"));
        // The text ends inside "abcd", so the shorter "ab" is masked and 'c' is left as it is.
        Assert.Equal("**c", Filter("ab", "abcd").CheckFiltering_ToChange("abc"));
    }

    [Fact]
    public void TheCheckFindsAListedWordAnywhereAndOnlyThen()
    {
        var filter = Filter("bad");
        Assert.True(filter.CheckFiltering("so bad"));
        Assert.True(filter.CheckFiltering("b a d"));
        Assert.False(filter.CheckFiltering("bat d-ly good"));
        // Only "bat" is here, and it differs from "bad" at its third letter.
        Assert.False(filter.CheckFiltering("bat"));
    }

    [Fact]
    public void NamesWithAForbiddenPartAreRefused()
    {
        var filter = Filter();
        filter.AddCreateStr("admin");
        Assert.True(filter.CheckCreate("theadmin"));
        Assert.True(filter.CheckCreate("ad min"));
        Assert.False(filter.CheckCreate("dancer"));
    }

    [Fact]
    public void NamesWithASpaceAreRefused()
    {
        var filter = Filter();
        // Listing a single space refuses every name that contains one.
        filter.AddCreateStr(" ");
        Assert.True(filter.CheckCreate("ab cd"));
        Assert.False(filter.CheckCreate("abcd"));
    }

    [Fact]
    public void ALineIsCutToTheChatLimitAndLosesMarkupAndControlCharacters()
    {
        string longLine = new string('x', GameDefine.MAX_CHAT + 5);
        // A line of MAX_CHAT + 5 characters comes back exactly MAX_CHAT long.
        Assert.Equal(GameDefine.MAX_CHAT, Helper.GetLimitedChatMessage(longLine).Length);
        Assert.Equal("hi", Helper.GetLimitedChatMessage("hi"));
        Assert.Equal(string.Empty, Helper.GetLimitedChatMessage(null));

        var go = new GameObject("Text");
        go.SetActive(false);
        var text = go.AddComponent<TextManager>();
        // The bracket pair, the tab and the newline are removed, while the space between words is
        // kept.
        Assert.Equal("a bc", text.CheckSpecialCharacter("a [b]\tc\n"));
        Assert.Equal(string.Empty, text.CheckSpecialCharacter(null));
    }

    [Fact]
    public void EveryCommentOfAPostOnTheBoardIsKept()
    {
        var go = new GameObject("CommunityBoard");
        go.SetActive(false);
        var board = go.AddComponent<CommunityBoard>();
        // The method is private, so it is looked up as a non-public instance method.
        MethodInfo set = typeof(CommunityBoard).GetMethod("SetFreeBBSCommentData", BindingFlags.NonPublic | BindingFlags.Instance);
        set.Invoke(board, new object[] { new FreeBBSCommentData { TextUID = 7, CommentUID = 1, Context = "first" } });
        set.Invoke(board, new object[] { new FreeBBSCommentData { TextUID = 7, CommentUID = 2, Context = "second" } });
        var kept = (List<FreeBBSCommentData>)typeof(CommunityBoard).GetField("m_commentDataList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
        // Two comments on the same post (TextUID 7) are both kept, in the order they were added.
        Assert.Equal(new[] { "first", "second" }, kept.Select(c => c.Context));
    }
}
