// Does the engine's part: loads the scene "Level", then reads one command a line (see README.md).
using System;
using System.Linq;
using UnityEngine;

// The fixed seed makes car and gem placement repeat, so the same input lines always print the same
// output.
UnityEngine.Random.InitState(3);
Level.Register();
Application.LoadLevel("Level");
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    KeyCode key;
    // A number runs that many frames and prints one status line. "+Key" or "-Key" presses or
    // releases a KeyCode for the next frame. Any other non-empty line is sent as a message to
    // GameManager and ignored once GameManager is gone.
    if (int.TryParse(line, out int frames))
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        Console.WriteLine(Status());
    }
    else if (line.StartsWith("+") && Enum.TryParse(line.Substring(1), out key))
        Input.Press(key);
    else if (line.StartsWith("-") && Enum.TryParse(line.Substring(1), out key))
        Input.Release(key);
    else if (line != "")
        GameObject.Find("GameManager")?.SendMessage(line);
}

static string Status()
{
    GameObject manager = GameObject.Find("GameManager");
    // A level with no GameManager, such as "MainMenu", which is never registered, prints only its
    // name.
    if (manager == null)
        return "level " + Application.loadedLevelName;
    Transform player = GameObject.Find("Player").transform;
    string status = string.Join(" ", GUI.drawn) + " | " + Label("label_score")
        + " | player x " + player.position.x.ToString("0.##") + " z " + player.position.z.ToString("0.##")
        + (player.GetComponent<Player>().isAlive ? " alive" : " dead")
        + " | cars" + Entities("car") + " | gems" + Entities("GEM")
        + " | paused " + manager.GetComponent<GameManager>().paused + " | volume " + AudioListener.volume
        + " | pause label " + Shows("label_pause") + " | game over panel " + Shows("panel_gameover");
    // Find sees only active objects, so the two score labels are added only while the game over
    // panel shows.
    if (GameObject.Find("panel_gameover") != null)
        status += " | " + Label("label_yourscore") + " | " + Label("label_highscore");
    return status + " | level " + Application.loadedLevelName;
}

static string Label(string name)
{
    // The `?.` keeps a label whose text was never set from throwing; it prints as empty.
    return GameObject.Find(name).GetComponent<UILabel>().text?.Replace("\n", "");
}

static string Shows(string name)
{
    return GameObject.Find(name) != null ? "shows" : "hidden";
}

// The active cars or gems, each with its lane.
static string Entities(string prefix)
{
    // `activeSelf` leaves out idle pooled copies; the lane is `(x + 5) / 2` without rounding, so x
    // 3 prints 4 and a position between lanes prints a fraction.
    return string.Concat(GameObject.scene.Where(g => g.activeSelf && g.name.StartsWith(prefix))
        .Select(g => " " + g.name + "@" + (g.transform.position.x + 5) / 2));
}
