/*
 * Plays the game through text commands on a Run: waits, clicks, keys, mouse moves, picks, toggles
 * and slides. After each step the tests check the printed output and the live objects. The splash
 * test starts from a bare Run and every other test from Run.Menu or Run.Game. Two tests call
 * Application.Quit and then build a new menu run from run.Prefs to check what was kept. The Line
 * helper pulls out the single printed line that starts with a label, so that two snapshots taken
 * at different times can be compared.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Game.Scripts;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, played through the scenes as the start builds them.
/// </summary>
public class JobTests
{
    [Fact]
    public void SplashPlaysOnTheFirstVisitOnly()
    {
        var run = new Run();
        // At 0.1 s the splash is still playing and no menu is printed yet; 3 s later it reports
        // Finished and the Play button shows.
        var playing = run.Do("wait 0.1", "show");
        Assert.Contains("Splash video playing", playing);
        Assert.DoesNotContain("Menu", playing);

        var ended = run.Do("wait 3", "show");
        Assert.Contains("[Splash] Finished", ended);
        Assert.DoesNotContain("Splash video", ended);
        Assert.Contains("Play [button]", ended);

        // Going to the game and back to the menu in the same run reports the splash as Skipped, so
        // it plays only once per run.
        var again = run.Do("click Play", "wait 0.1", "key escape", "click PauseMainMenu", "wait 0.05", "show");
        Assert.Contains("[Splash] Skipped", again);
        Assert.Contains("Play [button]", again);
    }

    [Fact]
    public void MenuButtonsWorkAndClick()
    {
        var run = Run.Menu();
        var tutorial = run.Do("click Tutorial", "show");
        Assert.Contains("Sound: click", tutorial);
        Assert.Contains("CloseTutorial [button]", tutorial);
        var closed = run.Do("click CloseTutorial", "show");
        Assert.Contains("Sound: click", closed);
        Assert.DoesNotContain("CloseTutorial", closed);

        var play = run.Do("click Play", "show");
        Assert.Contains("Sound: click", play);
        Assert.Contains("Scene 1:", play);

        // Exit is tried on a fresh menu run because the first run has already left the menu for
        // scene 1.
        var exit = Run.Menu();
        Assert.Contains("Sound: click", exit.Do("click Exit"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RecordsShowTheBestScoreAndPulse()
    {
        var run = Run.Menu();
        // The best score is written through the same save class the game reads, so the Records
        // panel must show 420.
        new Game.Scripts.ScoreSystem.PlayerPrefsScoreSave().SaveBestScore(420);
        // After 1.5 s the panel reports alpha 0.9, and the record line carries both its position
        // and a scale value.
        var open = run.Do("click Records", "wait 1.5", "show");
        Assert.Contains("RecordsPanel alpha 0.9", open);
        Assert.Contains("BestScore \"Best Score: 420\"", open);
        Assert.Matches("Record at \\(0, 120\\) .*scale", open);
        // Two record lines taken 0.3 s apart must differ, which shows the scale keeps changing
        // rather than holding still.
        Assert.NotEqual(Line(open, "Record "), Line(run.Do("wait 0.3", "show"), "Record "));

        var back = run.Do("click RecordsBack", "wait 2", "show");
        Assert.Contains("Sound: click", back);
        Assert.DoesNotContain("RecordsPanel", back);
    }

    [Fact]
    public void SettingsFlipTheSheetBothWays()
    {
        var run = Run.Menu();
        // At 0.7 s into the flip the sheet is turned between 80 and 99 degrees on y (the regex
        // wants a first digit of 8 or 9), so MainPanel still shows. One second later the line
        // reads plain "Sheet" with no turn, and SettingsPanel has replaced MainPanel.
        var edgeOn = run.Do("click Settings", "wait 0.7", "show");
        Assert.Contains("Sound: rotatePaper", edgeOn);
        Assert.Matches("Sheet turned \\(0, [89]\\d", edgeOn);
        Assert.Contains("MainPanel", edgeOn);

        var settings = run.Do("wait 1", "show");
        Assert.Contains("Sheet\n", settings);
        Assert.Contains("SettingsPanel", settings);
        Assert.DoesNotContain("MainPanel", settings);

        var main = run.Do("click SettingsBack", "wait 1.6", "show");
        Assert.Contains("MainPanel", main);
        Assert.DoesNotContain("SettingsPanel", main);
    }

    [Fact]
    public void ScreenSettingsApplyAndAreKept()
    {
        var run = Run.Menu();
        var first = run.Do("click Settings", "wait 1.6", "show");
        // The defaults are 1920x1080, out of 5 dropdown options, in fullscreen.
        Assert.Contains("Resolution [dropdown 1920x1080 of 5]", first);
        Assert.Contains("screen 1920x1080 fullscreen", first);

        // Fullscreen is switched on and then off, so off is the value Save applies together with
        // option 0, which is 1280x720.
        var chosen = run.Do("pick Resolution 0", "toggle Fullscreen on", "toggle Fullscreen off", "click Save", "show");
        Assert.Contains("screen 1280x720 windowed", chosen);
        Application.Quit();

        // A new menu run built from run.Prefs must show the saved choice, so the settings come
        // from the prefs and not from the first run's objects.
        var next = Run.Menu(run.Prefs).Do("click Settings", "wait 1.6", "show");
        Assert.Contains("Resolution [dropdown 1280x720 of 5]", next);
        Assert.Contains("screen 1280x720 windowed", next);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndAreKept()
    {
        var run = Run.Menu();
        // The dB values match 20·log10 of 1, 0.5 and 0.8: 20·log10 0.5 = -6.02 and 20·log10 0.8 =
        // -1.94.
        Assert.Contains("mixer MasterVolume 0 dB, MusicVolume -6.02 dB, SFXVolume -1.94 dB", run.Do("show"));

        var set = run.Do("click Settings", "wait 1.6", "slide Music 1", "slide Effects 0", "show");
        // Effects at 0 prints -80 dB instead of the minus infinity that log10(0) would give, so
        // the level has a floor.
        Assert.Contains("mixer MasterVolume 0 dB, MusicVolume 0 dB, SFXVolume -80 dB", set);
        Application.Quit();

        var next = Run.Menu(run.Prefs).Do("click Settings", "wait 1.6", "show");
        Assert.Contains("Music [slider 1]", next);
        Assert.Contains("Effects [slider 0]", next);
        Assert.Contains("mixer MasterVolume 0 dB, MusicVolume 0 dB, SFXVolume -80 dB", next);
    }

    [Fact]
    public void MenuCursorFollowsTheMouse()
    {
        var shown = Run.Menu().Do("mouse 100 50", "show");
        Assert.Contains("Cursor at (100, 50)", shown);
        Assert.Contains("Cursor hidden", shown);
    }

    [Fact]
    public void OneAudioManagerPlaysAsCalled()
    {
        var run = Run.Menu();
        var manager = AudioManager.Instance;
        // The AudioManager from the first menu load must be the same object after going to the
        // game and back. The printed tree names only one AudioManager, so the reload adds no copy.
        var reloaded = run.Do("click Play", "wait 0.1", "key escape", "click PauseMainMenu", "wait 0.1", "show");
        Assert.Same(manager, AudioManager.Instance);
        Assert.Single(Regex.Matches(reloaded, "AudioManager"));

        var theme = new AudioClip { name = "theme" };
        var sizzle = new AudioClip { name = "sizzle" };
        // Playing the same music or loop clip again prints nothing, while stopping it first lets
        // the same clip start over.
        Assert.Contains("Sound: theme (loop)", run.During(() => manager.PlayMusic(theme)));
        Assert.Empty(run.During(() => manager.PlayMusic(theme)));
        Assert.Contains("Sound: theme", run.During(() => { manager.StopMusic(); manager.PlayMusic(theme); }));
        Assert.Contains("Sound: sizzle (loop)", run.During(() => manager.PlayLoopSFX(sizzle)));
        Assert.Empty(run.During(() => manager.PlayLoopSFX(sizzle)));
        Assert.Contains("Sound: sizzle (loop)", run.During(() => { manager.StopLoopSFX(); manager.PlayLoopSFX(sizzle); }));
        // A one-shot effect prints exactly one line with no "(loop)", even for the clip used as
        // music.
        Assert.Equal("Sound: theme\n", run.During(() => manager.PlaySFX(theme)));
    }

    [Fact]
    public void RoundStartsWithACustomerRecipeAndCountdown()
    {
        var run = Run.Game();
        var shown = run.Do("show");
        var recipe = Run.Find<CustomerOrchestrator>().CurrentBurgerRecipe;
        Assert.Equal(Difficulties.Normal, recipe.difficulties);
        Assert.Single(Regex.Matches(shown, "Customer\\d sprite"));
        // There are seven slots. Slot i shows the icon of recipe entry i while the recipe reaches
        // that far, and the rest print as hidden; with a five-item recipe, Slot6 and Slot7 are
        // hidden.
        for (var i = 0; i < 7; i++)
            Assert.Contains(i < recipe.Recipe.Count ? $"Slot{i + 1} sprite {recipe.Recipe[i].Ingredients.Icon.name} " : $"Slot{i + 1} hidden", shown);

        Assert.Contains("TimerLabel \"3\"", shown);
        // The START label is checked at 3.05 s, 3.2 s and 4.2 s after the round begins, first with
        // no alpha printed and finally at alpha 0.
        Assert.Matches("TimerLabel .*\"2\"", run.Do("wait 1", "show"));
        Assert.Matches("TimerLabel .*\"1\"", run.Do("wait 1", "show"));
        Assert.Matches("StartLabel .*\"START!!!\"", Line(run.Do("wait 1.05", "show"), "StartLabel"));
        Assert.DoesNotContain("alpha", Line(run.Do("wait 0.15", "show"), "StartLabel"));
        Assert.Contains("\"START!!!\" alpha 0", run.Do("wait 1", "show"));
    }

    [Fact]
    public void IngredientsFallFromChangingPointsAndExpire()
    {
        var run = Run.Game();
        // The first spawn falls between 3.9 s and 4.1 s into the round.
        Assert.DoesNotContain("Spawned", run.Do("wait 3.9"));
        Assert.Contains("Spawned", run.Do("wait 0.2"));

        var points = new System.Collections.Generic.List<float>();
        Ingredient watched = null;
        // The catch rule wants nothing, and the second delegate checks each frame's printed text.
        // On each Spawned line the highest falling piece is taken as the new one and its x is
        // noted, and play stops after 8 spawns.
        run.Play(_ => false, printed =>
        {
            if (printed.Contains("Spawned"))
            {
                watched = Run.Falling().OrderByDescending(piece => piece.transform.position.y).First();
                points.Add(watched.transform.position.x);
            }
            return points.Count == 8;
        });
        // Only neighbouring spawn points must differ; a point may still come back later.
        Assert.All(points.Zip(points.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));

        var frames = 0;
        // After 293 more frames the last watched piece is below y -30 but still exists. By 0.2 s
        // later it has been destroyed, which the stub's == shows as equal to null.
        run.Play(_ => false, _ => ++frames == 293);
        Assert.True(watched != null && watched.transform.position.y < -30f);
        run.Do("wait 0.2");
        Assert.True(watched == null);
    }

    [Fact]
    public void PanFollowsTheMouseSmoothlyWithinItsLimits()
    {
        var run = Run.Game();
        Assert.Contains("Cursor hidden, Locked", run.Do("show"));
        var pan = Run.Find<PanMover>().transform;
        // Just after the move the pan is only part of the way (0.01 to 0.9), which shows the
        // smoothing. After 0.5 s it is within 0.01 of 1, and mouse 500 ends at 3, the pan's limit.
        run.Do("mouse 50");
        Assert.InRange(pan.position.x, 0.01f, 0.9f);
        run.Do("wait 0.5");
        Assert.Equal(1f, pan.position.x, 2);
        run.Do("mouse 500", "wait 0.5");
        Assert.Equal(3f, pan.position.x, 2);
    }

    [Fact]
    public void CaughtIngredientsStackAndEndTheRound()
    {
        var run = Run.Game();
        var printed = run.CatchRound(_ => true);
        var stack = Run.Part("Stack");
        // A round stacks 1 to 12 pieces. Piece i sits at pan y + 0.35 + 0.5·i with sorting order i
        // + 2, so the third piece (i = 2) is at pan y + 1.35 and draws at 4.
        Assert.InRange(stack.childCount, 1, 12);
        var pan = Run.Find<PanMover>().transform.position;
        for (var i = 0; i < stack.childCount; i++)
        {
            var piece = stack.GetChild(i);
            Assert.Equal(pan.y + 0.35f + 0.5f * i, piece.position.y, 3);
            Assert.Equal(i + 2, piece.GetComponent<SpriteRenderer>().sortingOrder);
        }
        // The round ends either at 12 pieces or with a top bun on top.
        Assert.True(stack.childCount == 12 || stack.GetChild(stack.childCount - 1).GetComponent<Ingredient>().IsTopBun);
        Assert.Contains("Spawner close", printed);

        var caught = stack.childCount;
        // Six seconds after the round, nothing has spawned and the stack is unchanged, so no piece
        // is caught after the end.
        Assert.DoesNotContain("Spawned", run.Do("wait 6"));
        Assert.Equal(caught, stack.childCount);
    }

    [Fact]
    public void RoundScoreIsAddedAndANewBestSaved()
    {
        var run = Run.Game();
        var recipe = Run.Find<CustomerOrchestrator>().CurrentBurgerRecipe.Recipe;
        var stack = Run.Find<BurgerStack>();
        // The recipe index is capped at its last entry, so once the stack is as tall as the
        // recipe, that last ingredient stays the wanted one.
        bool Wanted(BurgerIngredientType type) => type == recipe[System.Math.Min(stack.CurrentIngredients, recipe.Count - 1)].Ingredients.Type;
        // The pan swerves from under the first piece once it is inside the pan's column, and back.
        var pan = Run.Find<PanMover>().transform;
        run.Play(Wanted, _ => Run.Falling().Any(piece => Wanted(piece.IngredientSO.Ingredients.Type)
            && System.Math.Abs(piece.transform.position.x - pan.position.x) < 0.5f && piece.transform.position.y < pan.position.y + 6.5f));
        // A pan right of zero swerves by -80 mouse units and any other pan by +80, then moves back
        // after 0.15 s.
        var swerve = pan.position.x > 0f ? -80 : 80;
        run.Do($"mouse {swerve}", "wait 0.15", $"mouse {-swerve}");
        var printed = run.CatchRound(Wanted);
        // A fully correct recipe scores 250 with grade 5, and that score shows as both the score
        // and the best and is written as the saved best.
        Assert.Contains($"Correct ingredients: {recipe.Count}/{recipe.Count}", printed);
        Assert.Contains("Round score: 250", printed);
        Assert.Contains("Round grade: 5", printed);
        var shown = run.Do("show");
        Assert.Contains("\"Score: 250\"", shown);
        Assert.Contains("\"Best: 250\"", shown);
        Assert.Equal(250, new Game.Scripts.ScoreSystem.PlayerPrefsScoreSave().LoadBestScore());
    }

    [Fact]
    public void ContinueStartsTheNextRound()
    {
        var run = Run.Game();
        run.CatchRound(_ => true);
        // 1.6 s after the round the end panel is open and the cursor is free.
        var open = run.Do("wait 1.6", "show");
        Assert.Contains("EndRoundPanel\n", open);
        Assert.Contains("Cursor visible, None", open);

        // After Continue, 1.6 s brings the panel down to y -1080, clears the stack and locks the
        // cursor. At 3.1 s a recipe is chosen with the customer below y 0 and the timer at 3, and
        // the spawner starts within the next 3 s.
        var closed = run.Do("click Continue", "wait 1.6", "show");
        Assert.Contains("Sound: continue", closed);
        Assert.Contains("NextRound", closed);
        Assert.Contains("EndRoundPanel at (0, -1080)", closed);
        Assert.Contains("Cursor hidden, Locked", closed);
        Assert.Equal(0, Run.Part("Stack").childCount);

        var swapped = run.Do("wait 1.5", "show");
        Assert.Contains("Recipe selected", swapped);
        Assert.True(Run.Part("Customer").position.y < 0f);
        Assert.Matches("TimerLabel .*\"3\"", swapped);
        Assert.Contains("Spawner started", run.Do("wait 3"));
    }

    [Fact]
    public void ThreeLowGradesEndTheGame()
    {
        var run = Run.Game();
        // Three rounds of grade 1 average to 1, and the difficulty, which was Normal at the start
        // of the game, becomes Easy.
        var printed = ThreeRoundsOfTopBuns(run);
        Assert.Contains("Average for 3 rounds: 1", printed);
        Assert.Equal(Difficulties.Easy, Run.Find<CustomerOrchestrator>().CurrentDifficulty);
        var over = run.Do("wait 1.6", "show");
        Assert.Contains("GameOverScreen", over);
        Assert.Contains("EndRoundPanel at (0, -1080)", over);
        Assert.Contains("Cursor visible, None", over);

        // Restart reloads scene 1 and a new round's spawner starts within 3.1 s. A second game
        // over then leads through GameOverMainMenu to scene 0.
        var restarted = run.Do("click Restart", "show");
        Assert.Contains("Scene 1:", restarted);
        Assert.DoesNotContain("GameOverScreen", restarted);
        Assert.Contains("Spawner started", run.Do("wait 3.1"));

        ThreeRoundsOfTopBuns(run);
        Assert.Contains("Scene 0:", run.Do("wait 1.6", "click GameOverMainMenu", "show"));
    }

    /// <summary>
    /// Catching only top buns gives grade 1 in each round. Continue is clicked between rounds but
    /// not after the third, so the caller gets the third round's output with its end panel still to
    /// come.
    /// </summary>
    private static string ThreeRoundsOfTopBuns(Run run)
    {
        var printed = "";
        for (var round = 1; round <= 3; round++)
        {
            printed = run.CatchRound(type => type == BurgerIngredientType.TopBun);
            Assert.Contains("Round grade: 1", printed);
            if (round < 3)
                run.Do("wait 1.6", "click Continue");
        }
        return printed;
    }

    [Fact]
    public void EscapePausesAndThePauseScreenWorks()
    {
        var run = Run.Game();
        var paused = run.Do("key escape", "show");
        Assert.Contains("PauseScreen", paused);
        Assert.Contains("Cursor visible, None", paused);
        Assert.Contains("time scale 0", paused);
        // While paused, the timer line is the same after a 1 s wait, so the countdown does not run
        // at time scale 0.
        Assert.Equal(Line(paused, "TimerLabel"), Line(run.Do("wait 1", "show"), "TimerLabel"));

        var resumed = run.Do("key escape", "show");
        Assert.DoesNotContain("PauseScreen", resumed);
        Assert.Contains("Cursor hidden, Locked", resumed);
        Assert.Contains("time scale 1", resumed);
        // Resume clears the pause just as a second escape does.
        Assert.Contains("time scale 1", run.Do("key escape", "click Resume", "show"));

        Assert.Contains("Scene 0:", run.Do("key escape", "click PauseMainMenu", "show"));
        Assert.Contains("Spawner started", run.Do("wait 0.05", "click Play", "wait 3.1"));
        run.Do("key escape", "click PauseExit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ScoreCallsKeepTheScoreTheBestAndItsSave()
    {
        var run = Run.Game();
        // The score and the save are reached through their interfaces, so the checks cover the
        // calls that other code makes.
        Game.Scripts.Score.IScoreManager score = Run.Find<Game.Scripts.ScoreSystem.ScoreManager>();
        Game.Scripts.ScoreSystem.IScoreSaveService save = new Game.Scripts.ScoreSystem.PlayerPrefsScoreSave();
        score.AddScore(100);
        // AddScore(100) raises current, best and save to 100. SpendScore(30) leaves 70 and keeps
        // the best at 100. SetScore(500) lifts the best and the save to 500, and ResetScore zeroes
        // only the current score.
        Assert.Equal((100, 100, 100), (score.CurrentScore, score.BestScore, save.LoadBestScore()));
        Assert.True(score.SpendScore(30));
        Assert.Equal((70, 100), (score.CurrentScore, score.BestScore));
        score.SetScore(500);
        Assert.Equal((500, 500, 500), (score.CurrentScore, score.BestScore, save.LoadBestScore()));
        score.ResetScore();
        Assert.Equal((0, 500), (score.CurrentScore, score.BestScore));
        var shown = run.Do("show");
        Assert.Contains("\"Score: 0\"", shown);
        Assert.Contains("\"Best: 500\"", shown);

        // Saving 7 after a best of 500 still loads 7, so the save keeps whatever it is given
        // rather than the larger value.
        save.SaveBestScore(7);
        Assert.Equal(7, save.LoadBestScore());
    }

    /// <summary>
    /// Takes the first line whose text after leading spaces starts with the label. First throws
    /// InvalidOperationException when no line matches, which fails the test.
    /// </summary>
    private static string Line(string printed, string start) =>
        printed.Split('\n').First(line => line.TrimStart().StartsWith(start));
}
