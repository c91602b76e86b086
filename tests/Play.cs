using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game through the start, as `dotnet run --project example` joins it: a clean engine,
/// the game's static singletons cleared, its own saved-keys file, a fixed random seed.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly StringWriter output = new StringWriter();
    public readonly Game game;
    readonly string prefs;

    /// <summary>
    /// Starts the game after saved is run (to save keys beforehand); given the saved-keys file of an
    /// earlier run, it is a restart of the program.
    /// </summary>
    public Play(Action saved = null, string prefsFile = null, string culture = "en-US")
    {
        prefs = prefsFile ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        PlayerLoop.Reset();
        foreach (Type type in typeof(GameData).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
                    field.SetValue(null, null);
        PlayerPrefsController.mapName = null;
        PlayerPrefsController.levelId = 0;
        UnityEngine.Random.InitState(7);
        saved?.Invoke();
        game = new Game(output);
        game.Start();
    }

    public string PrefsFile => prefs;

    /// <summary>Runs typed commands, as a player types them.</summary>
    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
            game.Execute(command);
        return this;
    }

    /// <summary>Menu → level select → the level with that number.</summary>
    public Play Level(int number) => Do("tap Play", "wait 1", "tap Level" + number, "wait 0.5");

    /// <summary>Runs frames, as `wait` does, until the condition holds or the seconds are up; whether it held.</summary>
    public bool Until(Func<bool> condition, float seconds = 60)
    {
        for (float waited = 0; waited < seconds; waited += PlayerLoop.frameTime)
        {
            if (condition())
                return true;
            PlayerLoop.Frame();
        }
        return condition();
    }

    public string Show()
    {
        output.GetStringBuilder().Clear();
        game.Show();
        return output.ToString();
    }

    /// <summary>The component T on the scene object of that name, hidden ones included.</summary>
    public static T Get<T>(string name) => PlayerLoop.SceneObjects(true).First(go => go.name == name).GetComponent<T>();

    /// <summary>Level 2 open: every tower and spell, two routes.</summary>
    public static void Level2Open() => PlayerPrefs.SetInt("2unlocked", 1);

    public static GameObject Object(string name) => PlayerLoop.SceneObjects(true).FirstOrDefault(go => go.name == name);

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
