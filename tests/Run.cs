using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Scripts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh run of the start, in this process: the scripts' static state goes back to its defaults
/// first, as in a new process, and PlayerPrefs live in a folder of the run's own.
/// </summary>
public sealed class Run
{
    private readonly Host _host;
    private Transform _pan;
    private float _aim;

    public Run(string prefs = null)
    {
        Prefs = prefs ?? Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Prefs);
        foreach (var field in typeof(AudioManager).Assembly.GetTypes()
                     .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                     .Where(field => !field.IsLiteral && !field.IsInitOnly))
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        _host = new Host(Output);
        _host.Start();
    }

    public string Prefs { get; }
    public StringWriter Output { get; } = new StringWriter();

    /// <summary>
    /// The menu, once the splash has played.
    /// </summary>
    public static Run Menu(string prefs = null)
    {
        var run = new Run(prefs);
        run.Do("wait 3.1");
        return run;
    }

    /// <summary>
    /// The game scene, its countdown running.
    /// </summary>
    public static Run Game()
    {
        var run = Menu();
        run.Do("click Play", "wait 0.1");
        return run;
    }

    /// <summary>
    /// Types the commands; returns what they printed.
    /// </summary>
    public string Do(params string[] commands) => During(() => Array.ForEach(commands, _host.Execute));

    /// <summary>
    /// What was printed while the action ran.
    /// </summary>
    public string During(Action action)
    {
        var from = Output.GetStringBuilder().Length;
        action();
        return Output.ToString().Substring(from);
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Sets a serialized field of a script in the scene, as editing the scene would.
    /// </summary>
    public static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// The first object of that name in the open scene.
    /// </summary>
    public static Transform Part(string name) => Engine.Roots(false).SelectMany(root => Tree(root.transform)).First(part => part.name == name);

    /// <summary>
    /// The pieces that fall, not yet stacked.
    /// </summary>
    public static IEnumerable<Ingredient> Falling() =>
        Engine.Roots(false).Select(root => root.GetComponent<Ingredient>()).Where(piece => piece != null && !piece.IsStacked);

    private static IEnumerable<Transform> Tree(Transform part) =>
        new[] { part }.Concat(Enumerable.Range(0, part.childCount).SelectMany(i => Tree(part.GetChild(i))));

    /// <summary>
    /// Plays as a player does, keeping the pan under one of the columns that pieces fall in: it moves
    /// toward the lowest falling piece that is wanted, never across nor into a column where another
    /// piece is falling, until the frame's printout says to stop; returns what was printed.
    /// </summary>
    public string Play(Func<BurgerIngredientType, bool> wanted, Func<string, bool> until) => During(() =>
    {
        var pan = Find<PanMover>().transform;
        if (pan != _pan)
            (_pan, _aim) = (pan, pan.position.x);
        var spawner = Part("Spawner");
        var columns = Enumerable.Range(0, spawner.childCount).Select(i => spawner.GetChild(i).position.x).ToArray();
        int Column(float x) => Enumerable.Range(0, columns.Length).OrderBy(i => Math.Abs(columns[i] - x)).First();
        var done = false;
        for (var frame = 0; frame < 180 * 60 && !done; frame++)
        {
            var falling = Falling().Where(piece => piece.transform.position.y > pan.position.y - 0.5f).ToList();
            bool Blocked(int column) => falling.Any(piece => !wanted(piece.IngredientSO.Ingredients.Type) && Column(piece.transform.position.x) == column);
            var next = falling.Where(piece => wanted(piece.IngredientSO.Ingredients.Type)).OrderBy(piece => piece.transform.position.y).FirstOrDefault();
            var here = Column(_aim);
            var target = next != null ? Column(next.transform.position.x) : here;
            var goal = here;
            while (goal != target && !Blocked(goal + Math.Sign(target - goal)))
                goal += Math.Sign(target - goal);
            if (Blocked(goal))
                goal = new[] { goal - 1, goal + 1 }.Where(column => column >= 0 && column < columns.Length && !Blocked(column)).DefaultIfEmpty(goal).First();
            done = until(Do($"mouse {(columns[goal] - _aim) / 0.02f}"));
            _aim = columns[goal];
        }
    });

    public string CatchRound(Func<BurgerIngredientType, bool> wanted) => Play(wanted, printed => printed.Contains("RoundClosed"));
}
