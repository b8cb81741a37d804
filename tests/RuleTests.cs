using System.Linq;
using Game.Scripts;
using Game.Scripts.ScoreSystem;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on, through the scripts in the scenes.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ScoreAndGradeFollowTheDifficulty()
    {
        Run.Game();
        var rules = Run.Find<ScorePerRound>();
        Assert.Equal(0, rules.CalculateScore(Difficulties.Normal, 0, 0));
        Assert.Equal(new[] { 0, 100, 250, 500 },
            new[] { Difficulties.None, Difficulties.Easy, Difficulties.Normal, Difficulties.Hard }.Select(difficulty => rules.CalculateScore(difficulty, 4, 4)));
        Assert.Equal(1, rules.CalculateGrade(0, Difficulties.None));
        Assert.Equal(new[] { 5, 4, 4, 3, 3, 2, 2, 1 },
            new[] { 225, 224, 188, 187, 125, 124, 63, 62 }.Select(score => rules.CalculateGrade(score, Difficulties.Normal)));
    }

    [Fact]
    public void EachPackOfThreeGradesSetsTheNextDifficulty()
    {
        Run.Game();
        var rules = Run.Find<ScorePerRound>();
        var customers = Run.Find<CustomerOrchestrator>();
        Difficulties After(params int[] correctOfFour)
        {
            foreach (var correct in correctOfFour)
                rules.ProcessRound(Difficulties.Normal, 4, correct);
            return customers.CurrentDifficulty;
        }

        Assert.Equal(Difficulties.Easy, After(4, 3, 3));
        Assert.Equal(Difficulties.Easy, After(3, 3));
        Assert.Equal(Difficulties.Hard, After(2));
        Assert.Equal(Difficulties.Normal, After(3, 3, 3));
    }

    [Fact]
    public void GameIsOverAtAnAverageOfOnePointNineOrLower()
    {
        var run = Run.Game();
        var rules = Run.Find<ScorePerRound>();
        for (var round = 0; round < 3; round++)
            rules.ProcessRound(Difficulties.Normal, 3, 1);
        Assert.DoesNotContain("GameOverScreen", run.Do("show"));

        rules.ProcessRound(Difficulties.Normal, 3, 1);
        rules.ProcessRound(Difficulties.Normal, 3, 1);
        rules.ProcessRound(Difficulties.Normal, 4, 0);
        Assert.Contains("GameOverScreen", run.Do("show"));
    }
}
