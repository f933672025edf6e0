/*
 * Each test resets the engine's static state, loads "Level" fresh and plays it with Engine.Frame,
 * then checks labels, GUI.drawn, positions, prefs and pool contents. The helpers find objects by
 * name through GameObject.Find or FindObjectOfType, both of which see only active objects. Because
 * of that, "shows" means "is active" and a null Manager means the level is gone. RunUntil caps
 * play at 3000 frames before asserting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the scene "Level" as the program does, then plays it frame by frame.
public class GameTests
{
    public GameTests()
    {
        // Each line undoes a static that an earlier test may have changed; without them a saved
        // high score, a muted volume or a stale tilt would carry over.
        PlayerPrefs.DeleteAll();
        Time.time = 0;
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Application.platform = RuntimePlatform.WindowsPlayer;
        Input.touches = new Touch[0];
        Input.acceleration = new Vector3();
        // Reseeding before LoadLevel makes the generators place things the same way in every test.
        Random.InitState(3);
        Level.Register();
        Application.LoadLevel("Level");
    }

    static GameManager Manager { get { return (GameManager)Object.FindObjectOfType(typeof(GameManager)); } }
    static Player CurrentPlayer { get { return (Player)Object.FindObjectOfType(typeof(Player)); } }
    static float PlayerZ { get { return CurrentPlayer.transform.position.z; } }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    static void RunUntil(System.Func<bool> done)
    {
        // 3000 frames is 50 seconds of play; if the condition never holds, the assert fails
        // instead of the loop running forever.
        for (int i = 0; i < 3000 && !done(); i++)
            Engine.Frame();
        Assert.True(done());
    }

    static void Send(string message)
    {
        GameObject.Find("GameManager").SendMessage(message);
    }

    static string Text(string label)
    {
        return GameObject.Find(label).GetComponent<UILabel>().text;
    }

    static bool Shows(string name)
    {
        return GameObject.Find(name) != null;
    }

    static void Disable<T>() where T : Behaviour
    {
        ((T)Object.FindObjectOfType(typeof(T))).enabled = false;
    }

    static GameObject SlotMesh(int lane)
    {
        return new[] { Manager.SlotMesh1, Manager.SlotMesh2, Manager.SlotMesh3, Manager.SlotMesh4 }[lane - 1];
    }

    static int Lane(GameObject entity)
    {
        // The cast applies to `x + 5` before the integer division, so x 3 gives 8 / 2 = 4 and x -3
        // gives 2 / 2 = 1.
        return (int)(entity.transform.position.x + 5) / 2;
    }

    static GameObject[] Gems()
    {
        // Sorting by z puts the gem nearest the player first.
        return GameObject.scene.Where(g => g.activeSelf && g.name.StartsWith("GEM")).OrderBy(g => g.transform.position.z).ToArray();
    }

    // Puts a car from the pool on the player and runs until the physics step has seen them meet.
    static void Crash()
    {
        // With both red cars out of the pool this returns null and the line throws. Two frames add
        // 2/60 = 0.033 s, enough for one 0.02 s fixed step, whose trigger check sees the overlap.
        ObjectPool.instance.GetObjectForType("car_red", true).transform.position = CurrentPlayer.transform.position;
        Run(2);
    }

    [Fact]
    public void ScoreCountsOneAFrameWhileAlive()
    {
        Run(10);
        // One point a frame while alive, so 10 frames give 10.
        Assert.Equal("Score: 10", Text("label_score"));
        CurrentPlayer.isAlive = false;
        Run(5);
        Assert.Equal("Score: 10", Text("label_score"));
    }

    [Fact]
    public void ClockDrawsPaddedWrappedTimeAndFreezesOnDeath()
    {
        Run(1);
        Assert.Equal(new[] { "00:00:00" }, GUI.drawn);
        Assert.Same(Manager.HUDSkin, GUI.skin);
        // 3665 s is 1 h 1 min 5 s; the frame adds only 1/60 s, so the clock reads "01:01:05".
        Time.time = 3665;
        Run(1);
        Assert.Equal("01:01:05", GUI.drawn.Single());
        CurrentPlayer.isAlive = false;
        // A running clock would show 3725 s as "01:02:05", so the unchanged text shows that it
        // froze at death.
        Time.time = 3725;
        Run(1);
        Assert.Equal("01:01:05", GUI.drawn.Single());
    }

    [Fact]
    public void PauseShowsTheLabelAndStopsTimeUntilPressedAgain()
    {
        Run(10);
        Send("pauseGame");
        Assert.True(Shows("label_pause"));
        float z = PlayerZ;
        Run(60);
        Assert.Equal("Score: 10", Text("label_score"));
        // z is equal to 3 decimal places after 60 paused frames, so the player didn't move.
        Assert.Equal(z, PlayerZ, 3);
        Send("pauseGame");
        Assert.False(Shows("label_pause"));
        Run(1);
        Assert.Equal("Score: 11", Text("label_score"));
        CurrentPlayer.isAlive = false;
        // After death a pause request is refused: paused stays false and the label stays hidden.
        Send("pauseGame");
        Assert.False(Manager.paused);
        Assert.False(Shows("label_pause"));
    }

    [Fact]
    public void SoundButtonSwitchesAndSavesTheVolumeForTheNextLevel()
    {
        AudioListener.volume = 0;
        Run(1);
        // Volume set to 0 before Start comes back as 1 when nothing is saved under
        // "MotorHighWaySound".
        Assert.Equal(1, AudioListener.volume);
        Send("OnSoundButtonClick");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("0", PlayerPrefs.GetString("MotorHighWaySound"));
        Application.LoadLevel("Level");
        Run(1);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("sound_off", GameObject.Find("button_sound").GetComponent<UITexture>().mainTexture.name);
        Send("OnSoundButtonClick");
        Assert.Equal("sound_on", GameObject.Find("button_sound").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("1", PlayerPrefs.GetString("MotorHighWaySound"));
        // A saved value other than "0" or "1", such as "loud", also gives volume 1 on the next
        // load.
        PlayerPrefs.SetString("MotorHighWaySound", "loud");
        AudioListener.volume = 0;
        Application.LoadLevel("Level");
        Run(1);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void HittingACarEndsTheGameAndSavesABeatenHighScore()
    {
        // The saved 5 is below the roughly 30 reached, so the crash must overwrite it.
        PlayerPrefs.SetInt("MotorHighWayScore", 5);
        Run(30);
        Crash();
        int score = Manager.playerScore;
        // 30 frames of play plus up to two more inside Crash, depending on which frame the trigger
        // fires in.
        Assert.InRange(score, 30, 32);
        Assert.False(CurrentPlayer.isAlive);
        Assert.True(Shows("panel_gameover"));
        Assert.Equal("Your Score: \n" + score, Text("label_yourscore"));
        Assert.Equal("High Score: \n" + score, Text("label_highscore"));
        Assert.Equal(score, PlayerPrefs.GetInt("MotorHighWayScore"));
    }

    [Fact]
    public void RestartGivesAFreshLevelKeepingTheHighScoreAndMainMenuLoadsItsScene()
    {
        Run(30);
        Crash();
        int highScore = Manager.playerScore;
        Send("OnRestartClick");
        Assert.Equal("Level", Application.loadedLevelName);
        Assert.Equal(0, Manager.playerScore);
        Run(10);
        Assert.True(CurrentPlayer.isAlive);
        Crash();
        Assert.Equal("Your Score: \n" + Manager.playerScore, Text("label_yourscore"));
        // The second run ended after about 12 frames, below the first score, so the first score
        // stays the high score.
        Assert.Equal("High Score: \n" + highScore, Text("label_highscore"));
        Assert.Equal(highScore, PlayerPrefs.GetInt("MotorHighWayScore"));
        Send("OnMainMenuClick");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // "MainMenu" isn't registered, so loading it leaves an empty scene and no manager.
        Assert.Null(Manager);
    }

    [Fact]
    public void StartScalesThePanelsToTheScreenAndHidesGameOverAndPause()
    {
        // The panels are found before the first frame because Find can't see panel_gameover once
        // Start has hidden it.
        GameObject[] panels = { GameObject.Find("panel_gameover"), GameObject.Find("panel_pause"), GameObject.Find("panel_score") };
        Run(1);
        Assert.All(panels, panel => Assert.Equal(new Vector3(2, 2, 1), panel.transform.localScale));
        Assert.False(panels[0].activeSelf);
        Assert.False(Shows("label_pause"));
    }

    [Fact]
    public void CarsComeAheadInAFreeLaneAndGoBackToThePoolOncePassed()
    {
        Disable<GemGenerator>();
        Run(1);
        // Setting lanes 1 to 3 to a marker marks them as taken, leaving lane 4 as the only free
        // one.
        Manager.SlotMesh1 = Manager.SlotMesh2 = Manager.SlotMesh3 = GameObject.Find("lane_marker1");
        RunUntil(() => GameObject.Find("car1") != null);
        GameObject car = GameObject.Find("car1");
        Assert.True(Time.time >= 2);
        Assert.Equal(4, Lane(car));
        Assert.Equal(4, SlotMesh(4).GetComponent<entityTypes>().carSlot);
        // placed 15 ahead in the physics step; this frame's Update then closed on it
        Assert.InRange(car.transform.position.z - PlayerZ, 14.8f, 15f);
        float z = car.transform.position.z;
        Run(1);
        Assert.True(car.transform.position.z > z);
        RunUntil(() => !car.activeSelf);
        // The car goes back to the pool once the player is about 15 units beyond where the car
        // was.
        Assert.InRange(PlayerZ - z, 14.5f, 15.5f);
        Assert.Null(SlotMesh(4));
        // With the pool out of cars none is placed, play goes on, and the lanes are freed for later.
        Manager.SlotMesh1 = Manager.SlotMesh2 = Manager.SlotMesh3 = null;
        // Drains every pooled car and deactivates it without returning it; car ends up holding the
        // last copy taken.
        foreach (string type in new[] { "car_red", "car_blue" })
            for (GameObject taken; (taken = ObjectPool.instance.GetObjectForType(type, true)) != null; car = taken)
                taken.SetActive(false);
        Run(600);
        // After 600 frames with no car to place, returning one copy lets the generator place it
        // again.
        ObjectPool.instance.PoolObject(car);
        RunUntil(() => car.activeSelf);
    }

    [Fact]
    public void GemRunsLieAheadInALaneAndAllGoBackToThePool()
    {
        Disable<CarEnemyGenerator>();
        RunUntil(() => Gems().Length > 0);
        GameObject[] run = Gems();
        Assert.InRange(run.Length, 5, 15);
        // The first gem lies about 12 ahead, and each following gem is one unit further on in the
        // same lane.
        Assert.InRange(run[0].transform.position.z - PlayerZ, 11.7f, 12f);
        for (int i = 0; i < run.Length; i++)
        {
            Assert.Equal(run[0].transform.position.x, run[i].transform.position.x);
            Assert.Equal(run[0].transform.position.z + i, run[i].transform.position.z, 3);
        }
        int lane = Lane(run[0]);
        Assert.NotNull(SlotMesh(lane));
        RunUntil(() => run.All(g => !g.activeSelf));
        Assert.True(PlayerZ > run.Last().transform.position.z + 2);
        Assert.Null(SlotMesh(lane));
        Run(3600);
        // 3600 frames is 60 seconds; no active gem stays more than 20 units behind, so passed gems
        // keep going back to the pool.
        Assert.All(Gems(), gem => Assert.True(gem.transform.position.z > PlayerZ - 20));
    }

    [Fact]
    public void KeysCountFromDownToUpAndReportTheirSide()
    {
        InputManager input = InputManager.Instance;
        Input.Press(KeyCode.RightArrow);
        // The press counts for one frame, yet right still reads pressed after two frames, because
        // it lasts from key down until key up.
        Run(2);
        Assert.True(input.GetRightPressed());
        Assert.False(input.GetLeftPressed());
        Input.Release(KeyCode.RightArrow);
        Input.Press(KeyCode.A);
        Run(1);
        Assert.False(input.GetRightPressed());
        Assert.True(input.GetLeftPressed());
    }

    [Fact]
    public void TouchClickReturnAndTiltAreReadAsTheirRulesSay()
    {
        InputManager input = InputManager.Instance;
        Rect region = new Rect(10, 10, 100, 50);
        Input.mousePosition = new Vector3(50, 30, 0);
        Input.Press(KeyCode.Mouse0);
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(50, 30) }, new Touch { phase = TouchPhase.Began, position = new Vector2(10, 30) } };
        // The mouse press and the moved touch inside don't count, and a touch that began at x 10,
        // on the region's left edge, doesn't either.
        Assert.False(input.GetTouchOn(region));
        Input.touches[1].position = new Vector2(11, 30);
        Assert.True(input.GetTouchOn(region));
        Input.touches = new Touch[0];
        // With no touches, the mouse press at (50, 30) inside the region counts.
        Assert.True(input.GetTouchOn(region));
        Input.mousePosition = new Vector3(50, 60, 0);
        // y 60 equals yMax (10 + 50), and the press there doesn't count.
        Assert.False(input.GetTouchOn(region));
        Assert.False(input.GetAnyTouch());
        Input.Press(KeyCode.Return);
        Assert.True(input.GetAnyTouch());
        Input.acceleration = new Vector3(0.5f, 0, 0);
        // Tilt of 0.5 is read only on Android and iPhone; WindowsPlayer gives 0.
        Assert.Equal(0, input.GetAccelerometer());
        Application.platform = RuntimePlatform.Android;
        Assert.Equal(0.5f, input.GetAccelerometer());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(0.5f, input.GetAccelerometer());
    }

    [Fact]
    public void PlayerRidesForwardAndSteersBetweenTheOuterLanes()
    {
        Disable<CarEnemyGenerator>();
        Run(60);
        // One second, 60 frames, carries the player 16 units forward.
        Assert.Equal(16, PlayerZ, 3);
        Input.Press(KeyCode.D);
        Run(90);
        // From x -1 at 4 a second, 90 frames would reach 5; the clamp stops the player at
        // SlotPosition4's x, 3.
        Assert.Equal(3, CurrentPlayer.transform.position.x);
        Input.Release(KeyCode.D);
        Input.Press(KeyCode.LeftArrow);
        Run(120);
        // 120 frames cover up to 8 units, more than the 6 from 3 to -3, so the clamp holds at -3.
        Assert.Equal(-3, CurrentPlayer.transform.position.x);
    }

    [Fact]
    public void PoolHandsOutCopiesByNameAndTakesBackRenamedOnes()
    {
        Run(1);
        ObjectPool pool = ObjectPool.instance;
        GameObject first = pool.GetObjectForType("car_blue", true), second = pool.GetObjectForType("car_blue", true);
        Assert.True(first.activeSelf && second.activeSelf && first != second);
        Assert.Equal("car_blue", first.name);
        // The pool keeps two blue cars, so onlyPooled now gives null, while passing false makes a
        // third copy.
        Assert.Null(pool.GetObjectForType("car_blue", true));
        Assert.True(pool.GetObjectForType("car_blue", false).activeSelf);
        first.name = "car7";
        pool.PoolObject(first);
        Assert.False(first.activeSelf);
        // The pool knows the copy itself, so the renamed "car7" still goes back to car_blue and
        // comes out first.
        Assert.Same(first, pool.GetObjectForType("car_blue", true));
    }

    [Fact]
    public void LaneMarkersHideTheirRendererAtStart()
    {
        Renderer renderer = GameObject.Find("lane_marker1").GetComponent<Renderer>();
        // The renderer is still on before the first frame and is off after it.
        Assert.True(renderer.enabled);
        Run(1);
        Assert.False(renderer.enabled);
    }
}
