// The host's command loop: feeds the engine stand-in the commands' input, runs frames, reports the
// floor contacts of new coins, and prints the texts that changed, the screen in view and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Keyed by each TextMesh, with its text and whether it was in view as of the last Report;
    /// Report drops the entries of texts that are no longer among the scene objects.
    /// </summary>
    readonly Dictionary<TextMesh, (string text, bool inView)> shown = new Dictionary<TextMesh, (string, bool)>();
    /// <summary>
    /// Coins created during the last frame; the next Step puts them on the floor before running its
    /// own frame.
    /// </summary>
    List<GameObject> newCoins = new List<GameObject>();
    /// <summary>
    /// Name of the last screen reported; it starts empty so that the first screen found is always
    /// printed.
    /// </summary>
    string screen = "";
    /// <summary>
    /// Index into Engine.log of the first line not yet printed.
    /// </summary>
    int logRead;

    public Host(string prefsFile)
    {
        // The prefs file is chosen before the scenes are registered and a level is loaded.
        PlayerPrefs.UseFile(prefsFile);
        Scenes.Register();
    }

    /// <summary>Loads "Loading" and runs two seconds: the Main scene loads and starts.</summary>
    public string Start()
    {
        Application.LoadLevel("Loading");
        // At 30 frames a second this runs 60 frames.
        Wait(2);
        return Report();
    }

    public string Run(string command)
    {
        // Program passes only lines that are not blank, so word has at least one entry; Number
        // parses with the invariant culture, so "1.5" reads the same in any locale.
        var word = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
        switch (word[0])
        {
            case "tap":
                // A tap is two frames, began and then ended at the same pixel.
                Touch(TouchPhase.Began, Number(1), Number(2));
                Touch(TouchPhase.Ended, Number(1), Number(2));
                break;
            case "drag":
                // Nine frames in all: began at the start, seven moved frames at i/8 of the way,
                // and ended at the end; "drag 0 0 80 0" moves through x 10, 20 and on to 70.
                const int steps = 8;
                Touch(TouchPhase.Began, Number(1), Number(2));
                for (int i = 1; i < steps; i++)
                    Touch(TouchPhase.Moved, Number(1) + (Number(3) - Number(1)) * i / steps, Number(2) + (Number(4) - Number(2)) * i / steps);
                Touch(TouchPhase.Ended, Number(3), Number(4));
                break;
            case "key":
                // One frame with no touches and only the parsed key.
                Engine.SetInput(new Touch[0], Enum.Parse<KeyCode>(word[1]));
                Step();
                break;
            case "wait":
                Wait(Number(1));
                break;
            case "fall":
                // Active coins nearest in z come first and the first n are taken, fewer if fewer
                // exist; each is sent to the pan as a trigger entry before one frame runs.
                var coins = Engine.sceneObjects.Where(o => o.active && o.GetComponent(typeof(Coin)))
                    .OrderBy(o => o.transform.position.z).Take((int)Number(1)).ToList();
                foreach (var coin in coins)
                    Pan().SendMessage("OnTriggerEnter", coin.GetComponent(typeof(Collider)));
                Step();
                break;
            case "prize":
                // Collection item texts are also tagged Trinket but have no rigidbody, so only the
                // prize objects match; with none, only the frame runs.
                var prize = Engine.sceneObjects.FirstOrDefault(o => o.tag == "Trinket" && o.rigidbody);
                if (prize)
                    Pan().SendMessage("OnTriggerEnter", prize.GetComponent(typeof(Collider)));
                Step();
                break;
            case "pause":
            case "resume":
                foreach (var gameObject in Engine.sceneObjects)
                    gameObject.SendMessage("OnApplicationPause", word[0] == "pause");
                Step();
                break;
            case "points":
                // No frame runs here, so the new total shows only after a later command that runs
                // frames.
                TapjoyAndroid.tapPoints = (int)Number(1);
                break;
            case "net":
                // "off" makes the network unreachable; any other word makes it reachable over
                // WiFi.
                iPhoneSettings.internetReachability = word[1] == "off" ? iPhoneNetworkReachability.NotReachable : iPhoneNetworkReachability.ReachableViaWiFiNetwork;
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                // No Report on an unknown command, so pending changes wait for the next one.
                return "> " + command + "\nunknown command\n";
        }
        return "> " + command + "\n" + Report();
    }

    static GameObject Pan() => GameObject.Find("Pan");

    void Touch(TouchPhase phase, float x, float y)
    {
        Engine.SetInput(new[] { new Touch { position = new Vector2(x, y), phase = phase } });
        Step();
    }

    void Wait(float seconds)
    {
        // Seconds become rounded frames at 30 a second: "wait 0.5" runs 15; the loop stops early
        // once the engine has quit.
        for (int i = 0; i < Math.Round(seconds * 30) && !Engine.quit; i++)
            Step();
    }

    /// <summary>One frame; coins that appeared in the last one land on the floor first.</summary>
    void Step()
    {
        var floor = GameObject.Find("MBP_Floor");
        // Coins destroyed since they were created are skipped, and nothing lands when no MBP_Floor
        // exists.
        foreach (var coin in newCoins.Where(c => c && floor))
        {
            Vector3 p = coin.transform.position;
            // Only the height changes, to the spawn height; x and z are kept.
            coin.transform.position = new Vector3(p.x, Scenes.COIN_Y, p.z);
            coin.SendMessage("OnCollisionEnter", new Collision { gameObject = floor });
        }
        Engine.Frame();
        // Only new objects with a Coin component are kept; they land at the start of the next
        // Step.
        newCoins = Engine.TakeCreated().Where(o => o.GetComponent(typeof(Coin))).ToList();
    }

    static bool InView(TextMesh text)
    {
        var camera = Camera.main;
        // Inactive texts, texts with a disabled renderer, or no main camera all count as out of
        // view.
        if (!text.gameObject.active || (text.renderer && !text.renderer.enabled) || !camera)
            return false;
        Vector3 p = camera.WorldToViewportPoint(text.transform.position);
        // In view means both viewport coordinates lie in 0 to 1, edges included.
        return p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
    }

    /// <summary>The screen in view, each text that changed or came into or left view, the new log lines.</summary>
    string Report()
    {
        var output = new StringBuilder();
        var camera = Camera.main;
        // The first object tagged Screen whose viewport x lies strictly between 0 and 1: x 0.5
        // gives 0 and is chosen, x 1.0 gives 0.5 and is not.
        var now = Engine.sceneObjects.FirstOrDefault(o => o.tag == "Screen" && camera &&
            Math.Abs(camera.WorldToViewportPoint(o.transform.position).x - 0.5f) < 0.5f);
        // Printed only when the screen changes; with no screen in view the old name is kept.
        if (now && now.name != screen)
            output.AppendLine("screen: " + (screen = now.name));
        var texts = Engine.sceneObjects.Select(o => (TextMesh)o.GetComponent(typeof(TextMesh))).Where(t => t).ToList();
        // ToList copies the keys so that shown can be changed in the loop; a vanished text is
        // printed as removed only if it was last in view.
        foreach (var gone in shown.Keys.Where(t => !texts.Contains(t)).ToList())
        {
            if (shown[gone].inView)
                output.AppendLine("- " + gone.gameObject.name + ": \"" + Flat(shown[gone].text) + "\"");
            shown.Remove(gone);
        }
        foreach (var text in texts)
        {
            bool inView = InView(text);
            bool known = shown.TryGetValue(text, out var before);
            // A text change is reported first, even out of view, with a marker; otherwise entering
            // view prints "+" and leaving it prints "-".
            if (known && before.text != text.text)
                output.AppendLine("~ " + text.gameObject.name + ": \"" + Flat(before.text) + "\" -> \"" + Flat(text.text) + "\"" + (inView ? "" : " (out of view)"));
            else if (inView && (!known || !before.inView))
                output.AppendLine("+ " + text.gameObject.name + ": \"" + Flat(text.text) + "\"");
            else if (!inView && known && before.inView)
                output.AppendLine("- " + text.gameObject.name + ": \"" + Flat(text.text) + "\"");
            // Recorded after every text, changed or not, for the next comparison.
            shown[text] = (text.text, inView);
        }
        // Prints each log line added since the last report and moves logRead past it.
        for (; logRead < Engine.log.Count; logRead++)
            output.AppendLine("log: " + Engine.log[logRead]);
        return output.ToString();
    }

    /// <summary>
    /// Newlines are escaped so that each reported entry stays on one output line.
    /// </summary>
    static string Flat(string text) => text.Replace("\n", "\\n");
}
