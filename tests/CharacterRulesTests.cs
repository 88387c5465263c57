using UnityEngine;
using Xunit;

// The rule the characters' loading rests on (CharRnd): a character waits for nothing until it is given a figure
// (the shop's preview is given its look only after the scene waited for it), then it has that figure's body with
// its bones and the Animator the dance controllers drive.
public class CharacterRulesTests
{
    [Fact]
    public void ACharacterIsNotLoadingBeforeItsFigureAndThenHasABodyWithAnAnimator()
    {
        GameObject character = new GameObject("Char");
        CharRnd rnd = character.AddComponent<CharRnd>();
        rnd.Init(null);
        Assert.False(rnd.NowLoading);
        Assert.Null(character.GetComponentInChildren<Animator>());

        rnd.SetBody(FIGURE.F2);
        Assert.False(rnd.NowLoading);
        Assert.NotNull(character.GetComponentInChildren<Animator>());
        Assert.NotNull(rnd.m_headHeight);
    }
}
