/*
 * Starts a fresh Run for each test, so static fields are reset, PlayerPrefs sit in a new folder,
 * and tests run one at a time. Each test reaches the scene scripts with Run.Find and drives them
 * by direct calls or by typed commands whose printout is searched. Run.Set changes private
 * serialized fields before the code that reads them runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Game.Scripts;
using Game.Scripts.ScoreSystem;
using UnityEngine;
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
        // Grade 1, the lowest, is asserted at None, where even a perfect round scores 0.
        Assert.Equal(1, rules.CalculateGrade(0, Difficulties.None));
        // Each pair brackets a step: 225, 188, 125 and 63 are the lowest Normal scores for grades
        // 5 to 2. These are 90, 75, 50 and 25 percent of 250, rounded up.
        Assert.Equal(new[] { 5, 4, 4, 3, 3, 2, 2, 1 },
            new[] { 225, 224, 188, 187, 125, 124, 63, 62 }.Select(score => rules.CalculateGrade(score, Difficulties.Normal)));
    }

    [Fact]
    public void EachPackOfThreeGradesSetsTheNextDifficulty()
    {
        Run.Game();
        var rules = Run.Find<ScorePerRound>();
        var customers = Run.Find<CustomerOrchestrator>();
        // Every call feeds the same ScorePerRound, so grades carry over. After(3, 3) leaves a pack
        // open, and After(2) closes it as 3, 3, 2.
        Difficulties After(params int[] correctOfFour)
        {
            foreach (var correct in correctOfFour)
                rules.ProcessRound(Difficulties.Normal, 4, correct);
            return customers.CurrentDifficulty;
        }

        Assert.Equal(Difficulties.Hard, After(4, 3, 3));
        Assert.Equal(Difficulties.Hard, After(3, 3));
        Assert.Equal(Difficulties.Easy, After(2));
        Assert.Equal(Difficulties.Normal, After(3, 3, 3));
    }

    [Fact]
    public void GameIsOverAtAnAverageOfOnePointNineOrLower()
    {
        var run = Run.Game();
        var rules = Run.Find<ScorePerRound>();
        // Three rounds of 1 of 3 don't end the game. The three rounds below, the last one 0 of 4,
        // bring the average to 1.9 or lower.
        for (var round = 0; round < 3; round++)
            rules.ProcessRound(Difficulties.Normal, 3, 1);
        Assert.DoesNotContain("GameOverScreen", run.Do("show"));

        rules.ProcessRound(Difficulties.Normal, 3, 1);
        rules.ProcessRound(Difficulties.Normal, 3, 1);
        rules.ProcessRound(Difficulties.Normal, 4, 0);
        Assert.Contains("GameOverScreen", run.Do("show"));
    }

    [Fact]
    public void ScoreManagerRefusesBadAmountsAndANewOneLoadsTheBest()
    {
        var run = Run.Game();
        var score = Run.Find<ScoreManager>();
        // Zero and negative amounts are refused. Spending more than is held returns false and
        // leaves 50. SetScore(-3) gives 0 without lowering the best.
        score.AddScore(50);
        score.AddScore(0);
        score.AddScore(-5);
        Assert.False(score.SpendScore(51));
        Assert.Equal(50, score.CurrentScore);
        score.SetScore(-3);
        Assert.Equal((0, 50), (score.CurrentScore, score.BestScore));
        // Going back to the main menu and pressing Play again loads a new scene, whose
        // ScoreManager shows the best of 50.
        Assert.Contains("\"Best: 50\"", run.Do("key escape", "click PauseMainMenu", "wait 0.05", "click Play", "show"));
    }

    [Fact]
    public void SavedVolumesAreIgnoredUnlessAllThreeAreSaved()
    {
        var run = Run.Menu();
        // Master is saved at 0.1 and the SFX key is removed, leaving that volume unsaved in the
        // shared folder.
        AudioManager.Instance.SetMasterVolume(0.1f);
        PlayerPrefs.DeleteKey("Audio_SFX");
        PlayerPrefs.Save();
        // A second run on the same prefs folder must show the master slider at 1, not the saved
        // 0.1.
        var next = Run.Menu(run.Prefs).Do("click Settings", "wait 1.6", "show");
        Assert.Contains("Master [slider 1]", next);
        Assert.Contains("mixer MasterVolume 0 dB, MusicVolume -6.02 dB, SFXVolume -1.94 dB", next);
    }

    [Fact]
    public void StackIgnoresRepeatsAndEndsTheRoundOnce()
    {
        var run = Run.Game();
        var stack = Run.Find<BurgerStack>();
        var recipe = Run.Find<CustomerOrchestrator>().CurrentBurgerRecipe.Recipe;
        Ingredient Piece(IngredientStructure ingredient) =>
            Object.Instantiate(ingredient.Ingredients.Prefab, new Vector3(5f, 0f, 0f), Quaternion.identity).GetComponent<Ingredient>();
        string Stacked(params IngredientStructure[] ingredients) => run.During(() => System.Array.ForEach(ingredients, ingredient => stack.AddIngredient(Piece(ingredient))));

        // A null and the same piece added twice are ignored, leaving one ingredient. The recipe's
        // last piece must then close the round exactly once.
        var bun = Piece(recipe[0]);
        stack.AddIngredient(null);
        stack.AddIngredient(bun);
        stack.AddIngredient(bun);
        Assert.Equal(1, stack.CurrentIngredients);
        Assert.Single(Regex.Matches(Stacked(recipe[^1]), "RoundClosed"));

        // Eleven more first pieces in a row don't close a round, but a twelfth does.
        Assert.DoesNotContain("RoundClosed", Stacked(Enumerable.Repeat(recipe[0], 11).ToArray()));
        Assert.Contains("RoundClosed", Stacked(recipe[0]));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RoundIsComparedPlaceByPlaceOverTheShorterList(bool longerThanTheRecipe)
    {
        var run = Run.Game();
        var recipe = Run.Find<CustomerOrchestrator>().CurrentBurgerRecipe.Recipe;
        // The extra place of the longer list adds nothing. The correct count is reported against
        // the full recipe length.
        var dropped = longerThanTheRecipe
            ? recipe.Take(recipe.Count - 1).Append(recipe[1]).Append(recipe[^1]).ToList()
            : new List<IngredientStructure> { recipe[0], recipe[1], recipe[^1] };
        // Pieces start 1.2 apart upward from y = 2 at x = 0, so they land in list order before the
        // wait ends.
        for (var i = 0; i < dropped.Count; i++)
            Object.Instantiate(dropped[i].Ingredients.Prefab, new Vector3(0f, 2f + 1.2f * i, 0f), Quaternion.identity);
        var correct = longerThanTheRecipe ? recipe.Count - 1 : 2;
        Assert.Contains($"Correct ingredients: {correct}/{recipe.Count}", run.Do("wait 2"));
    }

    [Fact]
    public void OneSpawnPointTakesEverySpawn()
    {
        var run = Run.Game();
        // With one spawn point, each of three spawns must start at x = -2.4. Nothing is wanted, so
        // no piece is caught, and the highest falling piece is taken as the new one.
        Run.Set(Run.Find<ObjectSpawner>(), "_spawnPoints", new[] { Run.Part("SpawnPoint1") });
        var points = new List<float>();
        run.Play(_ => false, printed =>
        {
            if (printed.Contains("Spawned"))
                points.Add(Run.Falling().OrderByDescending(piece => piece.transform.position.y).First().transform.position.x);
            return points.Count == 3;
        });
        Assert.All(points, x => Assert.Equal(-2.4f, x, 3));
    }

    [Fact]
    public void WithNoRecipeOfTheDifficultyAnyRecipeIsTaken()
    {
        var run = Run.Game();
        var customers = Run.Find<CustomerOrchestrator>();
        // None is used as a difficulty with no recipe, so the next round must log the fallback and
        // still pick one.
        Run.Set(customers, "_currentDifficulty", Difficulties.None);
        Run.Find<NewRoundStarter>().NextRound();
        Assert.Contains("No recipes found for difficulty None. Taking any recipe.", run.Do("wait 1.6"));
        Assert.NotNull(customers.CurrentBurgerRecipe);
    }

    [Fact]
    public void WithoutAVideoPlayerTheMenuShowsAtOnce()
    {
        // A bare Run skips the 3.1 second splash wait of Run.Menu, so the menu must appear within
        // 0.05 seconds of the error.
        var run = new Run();
        Run.Set(Run.Find<SplashScreneDisplay>(), "_videoPlayer", null);
        var shown = run.Do("wait 0.05", "show");
        Assert.Contains("Error: [Splash] VideoPlayer is null", shown);
        Assert.Contains("Play [button]", shown);
    }
}
