// The start (example/): the host's part that Unity's player and editor play for the game in src/. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the two scenes with the engine stand-in, loads the menu, runs frames and
/// carries out the typed commands, printing what a player would see.
/// </summary>
public class Game
{
    /// <summary>
    /// Every line the commands print goes to this writer: the echoed command, what Show reports and
    /// the log lines from Report.
    /// </summary>
    readonly TextWriter output;
    /// <summary>
    /// How many entries of each source's played list Show has already printed. Only entries past
    /// that count are printed, so each sound is reported once. The dictionary is keyed by the
    /// AudioSource instance, so a source it has not seen before starts from zero.
    /// </summary>
    readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();

    public Game(TextWriter output)
    {
        this.output = output;
        // The scene builders are registered here, before Start calls LoadScene(0), so the menu has
        // a builder ready when it loads.
        new Scenes().Register();
    }

    /// <summary>Loads scene 0, the menu, and runs its first frame.</summary>
    public void Start()
    {
        PlayerLoop.LoadScene(0);
        PlayerLoop.Frame();
        // This prints whatever was logged while the menu was built and its first frame ran, before
        // the first command is read.
        Report();
    }

    /// <summary>Carries out one command line, echoed first; false once the command is quit.</summary>
    public bool Execute(string line)
    {
        // Each command is echoed first, so in the transcript every block of output follows the
        // command that caused it, even when the commands are piped in.
        output.WriteLine("> " + line);
        // RemoveEmptyEntries turns "  tap   Play " into ["tap", "Play"]. A blank line gives no
        // words, so FirstOrDefault returns null and the null case does nothing except Report.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The words after the command are joined again with single spaces, so "tap Pause Panel"
        // looks for the name "Pause Panel". Runs of spaces in a name collapse to one.
        string argument = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "tap":
                Tap(argument);
                break;
            // "click 3.5 -2" presses the mouse at screen point (3.5, -2, 0) and runs one frame. A
            // wrong word count or a number that will not parse fails the guard and falls through
            // to the default case.
            case "click" when words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y):
                Input.PressMouse(new Vector3(x, y, 0));
                PlayerLoop.Frame();
                break;
            // Enum.TryParse takes a member name such as Escape, and is case-sensitive here. It
            // also accepts a numeric value, so "key 27" parses. A name it does not know falls
            // through to the default case.
            case "key" when Enum.TryParse(argument, out KeyCode key):
                Input.HoldKey(key);
                PlayerLoop.Frame();
                break;
            // The number is read with the invariant culture, so "0.5" works whatever the machine's
            // culture is.
            case "wait" when Number(argument, out float seconds):
                PlayerLoop.Run(seconds);
                break;
            case "pause":
                PlayerLoop.ApplicationPause(true);
                break;
            case "show":
                Show();
                break;
            // Quit returns before Report, so nothing logged since the last command is printed, and
            // Program's read loop stops.
            case "quit":
                return false;
            default:
                // This case also catches a known command whose arguments failed its guard, such as
                // "wait soon".
                output.WriteLine("unknown command: " + line.Trim() + " (tap NAME, click X Y, key Escape, wait SECONDS, pause, show, quit)");
                break;
        }
        Report();
        return true;
    }

    /// <summary>
    /// NumberStyles.Float with the invariant culture accepts a sign, a '.' decimal point, an
    /// exponent and surrounding whitespace. It does not accept thousands separators.
    /// </summary>
    static bool Number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// A tap on the named object: the mouse is down at its screen point for a frame, then an enabled
    /// button's persistent calls run, and one more frame follows.
    /// </summary>
    public void Tap(string name)
    {
        // Several objects can share a name. An active one is preferred, and an inactive one is
        // kept only so the message can say it is hidden rather than that it does not exist.
        List<GameObject> named = PlayerLoop.SceneObjects(true).Where(go => go.name == name).ToList();
        GameObject target = named.FirstOrDefault(go => go.activeInHierarchy) ?? named.FirstOrDefault();
        Button button = target?.GetComponent<Button>();
        // The checks run in a fixed order: missing, hidden, a button that is disabled, then
        // covered. A target with no Button still gets the mouse press.
        string cover = target == null ? null : CoveredBy(target);
        if (target == null)
            output.WriteLine("no object named " + name);
        else if (!target.activeInHierarchy)
            output.WriteLine(name + " is hidden: nothing happens");
        else if (button != null && !button.enabled)
            output.WriteLine(name + " is disabled: nothing happens");
        else if (cover != null)
            output.WriteLine(name + " is covered by " + cover + ": nothing happens");
        else
        {
            // The mouse is held at the target's screen point for one frame, so scripts that read
            // the mouse see the tap. The button's persistent calls run after that frame, and one
            // more frame then runs on what those calls changed, before Report.
            Input.PressMouse(Camera.main.WorldToScreenPoint(Centre(target)));
            PlayerLoop.Frame();
            button?.onClick.Invoke();
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// For a UI rect this is the middle of its rect, taken through the pivot, so a top-left pivot
    /// still gives the visual centre. For anything else it is the renderer's bounds centre, or the
    /// transform position when there is no renderer.
    /// </summary>
    static Vector3 Centre(GameObject go)
    {
        if (go.transform is RectTransform rect)
            return rect.TransformPoint(rect.rect.center);
        Renderer renderer = go.GetComponent<Renderer>();
        return renderer != null ? renderer.bounds.center : go.transform.position;
    }

    /// <summary>The UI object drawn after this one, with an Image over its centre, that a tap would reach instead.</summary>
    static string CoveredBy(GameObject go)
    {
        // Sprites and other objects without a RectTransform are never counted as covered.
        if (!(go.transform is RectTransform))
            return null;
        Vector3 point = Centre(go);
        // This walks from the object up to its root. At each level, the siblings after the current
        // transform are the ones drawn later. For example, on the menu, "Level1" sits under
        // LevelSelect, and the full-screen Menu panel is a later child of the canvas, so a tap on
        // Level1 reports it covered by Menu.
        for (Transform t = go.transform; t.parent != null; t = t.parent)
        {
            for (int i = t.parent.childCount - 1; i > IndexOf(t); i--)
            {
                // Among the Images in one later sibling and its children, the last one whose rect
                // holds the point is named.
                Image cover = t.parent.GetChild(i).GetComponentsInChildren<Image>().LastOrDefault(image => Over(image, point));
                if (cover != null)
                    return cover.name;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the position of t among its parent's children, found by a linear search.
    /// </summary>
    static int IndexOf(Transform t) => Enumerable.Range(0, t.parent.childCount).First(i => t.parent.GetChild(i) == t);

    static bool Over(Image image, Vector3 point)
    {
        // The rect's corners are taken into world space. Min and Max keep the test right if a
        // negative scale flips which corner is lower. The edges count as inside, and the test is
        // an axis-aligned box.
        var rect = (RectTransform)image.transform;
        Vector3 min = rect.TransformPoint(rect.rect.min);
        Vector3 max = rect.TransformPoint(rect.rect.max);
        return point.x >= Math.Min(min.x, max.x) && point.x <= Math.Max(min.x, max.x) && point.y >= Math.Min(min.y, max.y) && point.y <= Math.Max(min.y, max.y);
    }

    /// <summary>
    /// A zero x scale counts as unseen, so the tower pop-up, which starts at scale 0 until its show
    /// clip runs, lists none of its buttons while it is closed.
    /// </summary>
    static bool Seen(GameObject go) => go.activeInHierarchy && go.transform.lossyScale.x != 0 && CoveredBy(go) == null;

    /// <summary>What a player would see and hear.</summary>
    public void Show()
    {
        List<GameObject> objects = PlayerLoop.SceneObjects(false);
        output.WriteLine($"scene {PlayerLoop.activeScene} ({(PlayerLoop.activeScene == 0 ? "menu" : "level")}), time scale {Time.timeScale}");
        foreach (TextMeshProUGUI text in objects.Select(go => go.GetComponent<TextMeshProUGUI>()).Where(t => t != null && t.text != "" && Seen(t.gameObject)))
            output.WriteLine($"text {text.name}: {text.text}");

        var buttons = objects.Select(go => go.GetComponent<Button>()).Where(b => b != null && Seen(b.gameObject)).ToList();
        // Only enabled buttons are listed here. Disabled visible buttons still take part in the
        // sprites line below.
        output.WriteLine("buttons: " + string.Join(", ", buttons.Where(b => b.enabled).Select(b => b.name)));
        // A button built with Build.Button starts with a placeholder named after the button. Only
        // buttons whose sprite name differs from their own name, ignoring case, are printed, such
        // as Sound after a script swaps it to sound_off.
        var states = buttons.Select(b => (b.name, sprite: b.GetComponent<Image>()?.sprite?.name))
            .Where(s => s.sprite != null && !string.Equals(s.name, s.sprite, StringComparison.OrdinalIgnoreCase));
        output.WriteLine("sprites: " + string.Join(", ", states.Select(s => s.name + "=" + s.sprite)));
        // Images that are not buttons are listed by name. Their fill amount is added when it is
        // below 1, so a recharge mask at a quarter prints as "IceSpellMask 0.25".
        var images = objects.Where(go => go.GetComponent<Button>() == null && go.GetComponent<Image>() != null && Seen(go))
            .Select(go => go.name + (go.GetComponent<Image>().fillAmount < 1 ? $" {go.GetComponent<Image>().fillAmount:0.00}" : ""));
        output.WriteLine("images: " + string.Join(", ", images));

        // Each menu flag prints its current sprite, open or closed, and how many of its star
        // objects are active.
        foreach (LevelFlag flag in objects.Select(go => go.GetComponent<LevelFlag>()).Where(f => f != null && Seen(f.gameObject)))
            output.WriteLine($"flag {flag.name} {flag.levelName}: {flag.GetComponent<Image>().sprite.name}, {flag.stars.Count(s => s.activeSelf)} stars");

        if (PlayerLoop.activeScene == 1)
        {
            // "castle" is the sprite that Assets.Map puts in the map's object layer. Smoke is
            // detected by the "(Clone)" suffix that Instantiate gives copies of the prefab.
            GameObject castle = GameObject.Find("castle");
            if (castle != null)
                output.WriteLine($"castle: {castle.GetComponent<SpriteRenderer>().sprite?.name}, hp {CastleHP.i.hp}" + (GameObject.Find("CastleSmoke(Clone)") != null ? ", smoke" : ""));
            // Null entries are skipped. Child 0 is the Regeneration mark that Assets.EnemyPrefab
            // adds, so its active state tells whether the enemy is regenerating.
            foreach (GameObject enemy in SpawnEnemies.i.spawnedEnemies.Where(e => e != null))
            {
                EnemyBehaviour e = enemy.GetComponent<EnemyBehaviour>();
                Vector3 p = enemy.transform.localPosition;
                output.WriteLine($"enemy {e.sprite} {e.type} hp {e.currentHp:0.#}/{e.life} at ({p.x:0.00}, {p.y:0.00}) speed {e.speed:0.#}"
                    + (enemy.transform.GetChild(0).gameObject.activeSelf ? ", regenerating" : ""));
            }
            foreach (var tower in TowerSpawner.i.towersList)
            {
                // The spot name comes from the tower button whose TowerButton id equals the
                // tower's key in towersList.
                string spot = GameData.i.towerButtons.First(b => b.GetComponent<TowerButton>().id == tower.Key).name;
                // Distinct keeps an art list short when several renderers under the tower share a
                // sprite.
                string art = string.Join(", ", tower.Value.GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite.name).Distinct());
                output.WriteLine($"tower {tower.Value.towerType} level {tower.Value.level} on {spot}: {art}");
            }
        }

        SoundManager sound = SoundManager.i;
        output.WriteLine($"music: {(sound.musicSource.isPlaying ? sound.musicSource.clip.name : "none")}, volume {sound.musicSource.volume}");
        var played = new List<string>();
        // The three sources are read in a fixed order, music, loop and then one-shot, so within a
        // Show the sounds are grouped by source and not by when they were played.
        foreach (AudioSource source in new[] { sound.musicSource, sound.loopSource, sound.oneShotSource })
        {
            heard.TryGetValue(source, out int seen);
            played.AddRange(source.played.Skip(seen));
            heard[source] = source.played.Count;
        }
        output.WriteLine("sounds: " + string.Join(", ", played));
    }

    /// <summary>Prints what the scripts logged or threw since the last command.</summary>
    void Report()
    {
        foreach (string message in Debug.messages)
            output.WriteLine("log: " + message);
        // The messages are cleared once printed, so each one appears a single time.
        Debug.messages.Clear();
    }
}
