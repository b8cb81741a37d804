// The menu (build index 0) and game (build index 1) scenes, built in code as the editor lays them out:
// the objects and components that the scripts expect, their serialized fields set as Unity's loader
// sets them, and the controls wired to the scripts' public methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Scripts;
using Game.Scripts.Score;
using Game.Scripts.ScoreSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    public static void Menu(Assets assets)
    {
        var audio = new GameObject("AudioManager");
        // Each source sits on its own child object, under the names Music, SFX and LoopSFX.
        Add<AudioManager>(audio,
            "audioMixer", assets.Mixer,
            "musicSource", Part("Music", audio, Vector3.zero).AddComponent<AudioSource>(),
            "sfxSource", Part("SFX", audio, Vector3.zero).AddComponent<AudioSource>(),
            "loopSfxSource", Part("LoopSFX", audio, Vector3.zero).AddComponent<AudioSource>());

        var canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        var splash = Ui("Splash", canvas);
        var video = splash.AddComponent<VideoPlayer>();
        video.clip = assets.Splash;
        // The splash starts hidden. SplashScreneDisplay is given it below along with the player
        // and the menu it hands over to.
        splash.SetActive(false);
        var menu = Ui("Menu", canvas);
        var sheet = Ui("Sheet", menu);
        var main = Ui("MainPanel", sheet);
        var options = Ui("SettingsPanel", sheet);
        var tutorial = Ui("Tutorial", canvas);
        AddLabel("TutorialText", tutorial, "Catch the falling ingredients on the pan in the order the customer's recipe shows.");
        var records = Ui("RecordsPanel", canvas);
        var content = Ui("Content", records);
        var best = AddLabel("BestScore", content, "");
        // Record is offset 120 up from its parent's anchor, so show prints it as at (0, 120).
        var record = Ui("Record", content, new Vector2(0f, 120f));
        record.AddComponent<Image>();
        var cursor = Ui("Cursor", canvas);
        cursor.AddComponent<Image>();

        // Private fields are filled by name, as the scene loader would, so these strings must
        // match the field names in MainMenuActions exactly.
        var actions = Add<MainMenuActions>(canvas,
            "_backMenu", main, "_menu", menu, "_tutorialCanvas", tutorial,
            "_buttonClip", assets.Click, "_rotatePaperClip", assets.RotatePaper);
        var settings = Add<Settings>(canvas, "_buttonClip", assets.Click);
        // Assigned directly, not through Add, and before the listener below is wired, so the
        // dropdown exists when SetResolution is attached.
        settings._resolutionDropdown = Ui("Resolution", options).AddComponent<Dropdown>();
        // The sliders start at 1, 0.5 and 0.8 before AudioSettingsUI sees them. Host's show prints
        // these values.
        Add<AudioSettingsUI>(canvas,
            "masterSlider", AddSlider("Master", options, 1f),
            "musicSlider", AddSlider("Music", options, 0.5f),
            "sfxSlider", AddSlider("Effects", options, 0.8f));
        Add<RecordPanelFader>(canvas,
            "_recordCanvas", records, "_panelImage", records.AddComponent<Image>(),
            "_content", content.AddComponent<CanvasGroup>(), "_record", record.transform);
        Add<SplashScreneDisplay>(canvas, "_splashPanel", splash, "_videoPlayer", video, "_menuActivator", menu);
        Add<MenuRotater>(sheet, "mainPanel", main, "settingsPanel", options);
        Add<CursorMoover>(cursor, "_canvas", canvas.GetComponent<Canvas>(), "_cursorRect", cursor.transform);
        Add<BestScoreView>(best.gameObject, "_text", best);

        // The object names given here are what Host's click command searches for. Each button
        // calls the method it is given as it stands: Records calls StartLastCheckPoint.
        AddButton("Play", main, actions.StartGame);
        AddButton("Tutorial", main, actions.TutorialMenu);
        AddButton("Records", main, actions.StartLastCheckPoint);
        AddButton("Settings", main, actions.Settings);
        AddButton("Exit", main, actions.ExitGame);
        AddButton("CloseTutorial", tutorial, actions.CloseTutorial);
        AddButton("RecordsBack", content, actions.ExitTheHighscorePanel);
        // Host's pick and toggle commands set value and isOn. In Unity UI, setting these raises
        // onValueChanged, which reaches these listeners.
        settings._resolutionDropdown.onValueChanged.AddListener(settings.SetResolution);
        Ui("Fullscreen", options).AddComponent<Toggle>().onValueChanged.AddListener(settings.SetFullscreen);
        AddButton("Save", options, settings.SaveSettings);
        // SettingsBack calls the same Settings action as the Settings button.
        AddButton("SettingsBack", options, actions.Settings);
    }

    public static void Game(Assets assets)
    {
        // The same ScoreManager instance is handed to both ScorePerRound and ScoreGameplayView.
        var scoreManager = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        Add<ScorePerRound>(new GameObject("ScorePerRound"), "_scoreManager", scoreManager);
        var roundCloser = new GameObject("RoundCloser").AddComponent<RoundCloser>();

        // The customer and the recipe pattern slide out of view together between rounds.
        var customer = Part("Customer", null, new Vector3(0f, 3f, 0f));
        // Customer sits at (0, 3). Each of the three customers is at local (4, 0), so all three
        // share world point (4, 3), and moving Customer carries them with it.
        var customers = Enumerable.Range(1, 3).Select(i => AddSprite($"Customer{i}", customer, new Vector3(4f, 0f, 0f)).gameObject).ToList();
        // Slots are 0.5 apart, from local y -2 up to 1, which is world y 1 to 4, at x -5. That
        // gives seven slots, one for each piece of the longest recipe.
        var slots = Enumerable.Range(0, 7).Select(i => AddSprite($"Slot{i + 1}", customer, new Vector3(-5f, 0.5f * i - 2f, 0f))).ToList();
        var orchestrator = Add<CustomerOrchestrator>(new GameObject("CustomerOrchestrator"),
            "_customers", customers, "_patternImages", slots,
            "_burgerRecipesDatabase", assets.Recipes, "_customerAll", customer);

        var canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        var timerLabel = AddLabel("TimerLabel", canvas, "");
        var startLabel = AddLabel("StartLabel", canvas, "");
        var startAnimator = Add<StartLabelAnimator>(startLabel.gameObject,
            "_startLabel", startLabel, "_canvasGroup", startLabel.gameObject.AddComponent<CanvasGroup>());
        var timer = Add<Timer>(new GameObject("Timer"),
            "_customerOrchestrator", orchestrator, "_timerLabel", timerLabel,
            "_timerCanvasGroup", timerLabel.gameObject.AddComponent<CanvasGroup>(), "_startLabelAnimator", startAnimator);

        // The pan's tall trigger, tagged Pan, covers the column the stack grows in, so every caught
        // piece has touched it first; the catcher sits on the pan's face.
        var pan = AddSprite("Pan", null, new Vector3(0f, -4.5f, 0f)).gameObject;
        pan.tag = "Pan";
        var zone = pan.AddComponent<BoxCollider2D>();
        // The trigger is 1 wide and 6.5 high. With the 3.25 offset it starts at the pan's centre,
        // so in world space it runs from y -4.5 to 2.
        zone.size = new Vector2(1f, 6.5f);
        zone.offset = new Vector2(0f, 3.25f);
        // At 0.1 and 0.2 high, the catcher spans 0 to 0.2 above the pan's centre.
        var catcher = Part("PanCatcher", pan, new Vector3(0f, 0.1f, 0f));
        catcher.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
        var burgerStack = Add<BurgerStack>(pan,
            "basePoint", Part("BasePoint", pan, new Vector3(0f, 0.35f, 0f)).transform,
            "stackRoot", Part("Stack", pan, Vector3.zero).transform, "roundCloser", roundCloser);
        Add<PanCatcher>(catcher, "burgerStack", burgerStack);
        pan.AddComponent<PanMover>();
        Add<PanIngredientsHandler>(pan, "_customerOrchestrator", orchestrator);

        var spawner = Part("Spawner", null, new Vector3(0f, 6f, 0f));
        // Four points 1.6 apart, from x -2.4 to 2.4 at height 6, named SpawnPoint1 to SpawnPoint4.
        var points = new[] { -2.4f, -0.8f, 0.8f, 2.4f }.Select((x, i) => Part($"SpawnPoint{i + 1}", spawner, new Vector3(x, 0f, 0f))).ToArray();
        Array.ForEach(points, point => point.AddComponent<SpawnPoint>());
        Add<ObjectSpawner>(spawner, "_timer", timer, "_allIngredients", assets.Ingredients, "_spawnPoints", points.Select(point => point.transform).ToArray());
        Add<NewRoundStarter>(new GameObject("NewRoundStarter"), "_customerOrchestrator", orchestrator);

        Add<ScoreGameplayView>(canvas, "_scoreManager", scoreManager,
            "_currentScoreText", AddLabel("Score", canvas, "", new Vector2(-800f, 480f)),
            "_bestScoreText", AddLabel("Best", canvas, "", new Vector2(800f, 480f)));
        // The panel is created at (0, -1080), which is the same value passed below as
        // _openPosition.
        var endPanel = Ui("EndRoundPanel", canvas, new Vector2(0f, -1080f));
        AddLabel("RoundOver", endPanel, "Round over");
        // Continue gets no listener here, so whatever it does comes from the CloseRoundPanel that
        // receives it.
        Add<CloseRoundPanel>(canvas,
            "_closeRoundPanel", endPanel.transform, "_openPosition", new Vector2(0f, -1080f),
            "_startRoundButton", AddButton("Continue", endPanel, null),
            "_continueClip", assets.Continue, "_swapEndPAnelClip", assets.SwapPanel);

        var gameOver = Ui("GameOverScreen", canvas);
        AddLabel("GameOverText", gameOver, "Game over");
        // GameOverView is added while the screen is still active, then the screen is hidden. Host
        // can't reach these buttons until a script shows it.
        var view = Add<GameOverView>(gameOver, "_goToMainMenu", AddButton("GameOverMainMenu", gameOver, null));
        AddButton("Restart", gameOver, view.Restart);
        gameOver.SetActive(false);
        Add<GameOverModel>(canvas, "_gameOverScreen", gameOver);

        // The pause screen is left active here, and PauseMenu receives it.
        var pause = Ui("PauseScreen", canvas);
        var pauseMenu = Add<PauseMenu>(canvas, "_pauseCanvas", pause, "_continueClip", assets.Continue);
        AddButton("Resume", pause, pauseMenu.TogglePause);
        AddButton("PauseMainMenu", pause, pauseMenu.GoToMainMenu);
        AddButton("PauseExit", pause, pauseMenu.ExitGame);
    }

    /// <summary>
    /// Adds a component and sets its serialized fields, private ones too, as name, value pairs.
    /// </summary>
    public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        // Fields are set by reflection in name and value pairs. An odd count throws
        // IndexOutOfRangeException, and a value of the wrong type makes SetValue throw
        // ArgumentException.
        var component = gameObject.AddComponent<T>();
        for (var i = 0; i < fields.Length; i += 2)
        {
            // GetField on typeof(T) does not return private fields declared in a base class, so a
            // name is found only if T itself declares it or it is public.
            var field = typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new MissingFieldException(typeof(T).Name, (string)fields[i]);
            field.SetValue(component, fields[i + 1]);
        }
        return component;
    }

    public static GameObject Part(string name, GameObject parent, Vector3 at)
    {
        var part = new GameObject(name);
        // A null parent makes the object a scene root.
        part.transform.SetParent(parent?.transform);
        // The position is set after parenting, so it is relative to the parent.
        part.transform.localPosition = at;
        return part;
    }

    private static SpriteRenderer AddSprite(string name, GameObject parent, Vector3 at)
    {
        var renderer = Part(name, parent, at).AddComponent<SpriteRenderer>();
        renderer.sprite = Assets.Sprite(name.ToLowerInvariant());
        return renderer;
    }

    private static GameObject Ui(string name, GameObject parent, Vector2 at = default)
    {
        // The RectTransform is created together with the object, so the cast below holds.
        var ui = new GameObject(name, typeof(RectTransform));
        ui.transform.SetParent(parent?.transform);
        ((RectTransform)ui.transform).anchoredPosition = at;
        return ui;
    }

    private static TextMeshProUGUI AddLabel(string name, GameObject parent, string text, Vector2 at = default)
    {
        var label = Ui(name, parent, at).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Button AddButton(string name, GameObject parent, UnityAction onClick)
    {
        var button = Ui(name, parent).AddComponent<Button>();
        // A null action leaves the button unwired, for a script to attach its own handler.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    private static Slider AddSlider(string name, GameObject parent, float value)
    {
        var slider = Ui(name, parent).AddComponent<Slider>();
        // The value is set before any script's Start reads it.
        slider.value = value;
        return slider;
    }
}
