// What the host does for the Game scene: loads it as the Main menu would, runs frames of 1/60 s,
// turns typed commands into touches, keys and button clicks, and tells what a player sees.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Each step uses this delta, so Time.deltaTime is always 1/60 s and waits are counted in whole
    /// frames.
    /// </summary>
    const float Frame = 1 / 60f;

    // Challenge 4, 5 or 6 is GlobalData.StartChallenge 3, 4 or 5.
    public static void Load(int challenge, string mode, string difficulty)
    {
        GlobalData.StartChallenge = challenge - 1;
        GlobalData.Mode = mode;
        GlobalData.Difficulty = difficulty;
        // The builder is registered before the load, because Engine builds a scene only if its
        // name is in Scenes when it ends the frame.
        Engine.Scenes["Game"] = GameScene.Build;
        SceneManager.LoadScene("Game");
        // The load ends the first frame; the scene starts in the second.
        Run(2 * Frame);
    }

    public static void Run(float seconds)
    {
        // The count is rounded to the nearest whole frame: 0.5 s gives 30 steps, and 0.005 s gives
        // none.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            Engine.Step(Frame);
        }
    }

    // click NAME, wait SECONDS, drag X (screen pixels, 0-1080), release, key F.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A blank line leaves words empty, so words[0] throws and the catch reports an unknown
            // command.
            switch (words[0])
            {
                case "click":
                    // Before the scene is built there is no GameManager, so click does nothing but
                    // still returns a status.
                    Object.FindObjectOfType<GameManager>()?.Button(words[1]);
                    break;
                case "wait":
                    Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "drag":
                    // Only x comes from the command; y is pinned at 960, half the 1920-pixel
                    // screen height. The touch stays held until release.
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), Screen.height / 2);
                    Input.mouseHeld = true;
                    break;
                case "release":
                    Input.mouseHeld = false;
                    // Engine.Step clears mouseUp, like keysDown, at the end of the next frame. A
                    // release or key is therefore seen by one frame's Update, and only once a wait
                    // runs that frame.
                    Input.mouseUp = true;
                    break;
                case "key":
                    // Case is ignored. A name that KeyCode lacks throws ArgumentException, which
                    // the catch below handles.
                    Input.keysDown.Add(Enum.Parse<KeyCode>(words[1], true));
                    break;
                default:
                    return "unknown command: " + line;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "unknown command: " + line;
        }
        return Status();
    }

    public static string Status()
    {
        string status = "scene " + SceneManager.GetActiveScene().name;
        GameManager gm = Object.FindObjectOfType<GameManager>();
        if (gm == null)
        {
            return status;
        }
        GameObject[] windows = { gm.Tutorial, gm.VsWindow, gm.ReadyWindow, gm.PauseWindow, gm.GameOverWindow, gm.WinGameWindow };
        Transform player = GameObject.FindWithTag("Player").transform;
        // The copies of the star prefab, each listed with its x to two decimal places.
        var stars = Engine.Objects.Where(o => o.name == "Star(Clone)").Select(o => FormattableString.Invariant($" at {o.transform.position.x:0.00}")).ToList();
        return FormattableString.Invariant($"{status} | paused {GlobalData.OnPause} | windows [{string.Join(" ", windows.Where(w => w.activeSelf).Select(w => w.name))}]")
            + $" | timer {Shown(gm.TimerTitle)} | stars {Shown(gm.StarsTitle)} | record {Shown(gm.RecordPanel.transform.GetChild(0).GetComponent<Text>())}"
            + FormattableString.Invariant($" | {GlobalData.Difficulty} | player {player.position.x:0.00},{player.position.y:0.00}")
            + $" facing {(player.GetComponent<SpriteRenderer>().flipX ? "left" : "right")}"
            + $" | warning [{string.Join(" ", Engine.Objects.Where(o => o.name == "Warning" && o.activeInHierarchy).Select(o => o.transform.parent.gameObject.name))}]"
            + $" | live: fruits {Live(o => o.name == "Fruit(Clone)")} bullets {Live(o => o.name == "Bullet(Clone)")}"
            + $" stars {stars.Count}{string.Concat(stars)} enemies {Live(o => o.GetComponent<Enemy_Ch5>() != null || o.GetComponent<Enemy_Challenge_6>() != null)}";
    }

    static string Shown(Text text)
    {
        // A dash stands for a text that a player can't see, because the text or one of its parents
        // is inactive.
        return text.gameObject.activeInHierarchy ? text.text : "-";
    }

    static int Live(Func<GameObject, bool> match)
    {
        // Only active objects are counted, so prefabs under the inactive holder are left out.
        return Engine.Objects.Count(o => o.activeInHierarchy && match(o));
    }
}
