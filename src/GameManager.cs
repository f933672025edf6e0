/*
 * Holds the shared lane data and runs the in-game HUD. Four lane transforms sit beside SlotMesh
 * occupancy fields that the car and gem generators claim and clear. The score grows by one each
 * frame while the player is alive and not paused, and OnGUI draws an on-screen clock. A sound
 * toggle and the high score persist through PlayerPrefs, and button handlers cover pause, game
 * over and scene loads. Start scales the panels, restores sound, then finds the Player that
 * Update, OnGUI and pauseGame depend on.
 */
using UnityEngine;

[AddComponentMenu("DalleRio/SpeedRun/Game Manager")]
public class GameManager : MonoBehaviour {

    public Transform SlotPosition1;
    public Transform SlotPosition2;
    public Transform SlotPosition3;
    public Transform SlotPosition4;
	/// <summary>
	/// A non-null SlotMesh means its lane holds a live car or gem run; the generators set it when
	/// spawning and null it once the player passes.
	/// </summary>
	public GameObject SlotMesh1;
	public GameObject SlotMesh2;
	public GameObject SlotMesh3;
	public GameObject SlotMesh4;

    public int playerScore; //Player Score
    public int playerHighScore;
    Player player; //our player

    public GUISkin HUDSkin; //Our GUI

    //menus
    [SerializeField]
    GameObject panelGameOver;
    [SerializeField]
    GameObject panelGamePause;
    [SerializeField]
    GameObject panelGameScore;
    [SerializeField]
    GameObject pauseLabel;
    //controls
    [SerializeField]
    Texture soundOn;
    [SerializeField]
    Texture soundOff;

    [SerializeField]
    GameObject soundButton;
    //labels
    [SerializeField]
    UILabel scoreLabel;
    [SerializeField]
    UILabel yourScoreLabel;
    [SerializeField]
    UILabel highScoreLabel;

    [SerializeField]
    GameObject Player1;
    [SerializeField]
    GameObject Player2;
    [SerializeField]
    GameObject Player3;

    float scaleX, scaleY;
    bool isSoundOn = false;


    int sec, min, hour;
    int timer;
    string sSec, sMin, sHour;
    void Awake()
    {
      
    }

    void Start()
    {
        MasterCenter_IOS.Instance.ShowAd();
        SetControlsScale();
        if (soundButton != null)
        {
            float volume = 1f;
            // float.TryParse writes 0 to volume when it fails, so the fallback is needed to start
            // with sound on when no valid value is stored. Sound counts as on only for exactly 1.
            if (!float.TryParse(PlayerPrefs.GetString("MotorHighWaySound"), out volume))
                volume = 1f;
            AudioListener.volume = volume;
            isSoundOn = volume == 1f;
            Texture soundTexture = isSoundOn ? soundOn : soundOff;
            soundButton.GetComponent<UITexture>().mainTexture = soundTexture;
        }
        player = (Player)FindObjectOfType(typeof(Player));
    }

    void SetControlsScale()
    {
        // Scales the three panels against a 480 by 320 reference screen. On 960 by 640 both
        // factors are 2, doubling panel width and height while z stays unchanged. The game-over
        // panel and pause label then start hidden.
        scaleX = Screen.width / 480f;
        scaleY = Screen.height / 320f;
        Vector3 scale = panelGameOver.transform.localScale;
        panelGameOver.transform.localScale = new Vector3(scale.x * scaleX, scale.y * scaleY, scale.z);
        scale = panelGamePause.transform.localScale;
        panelGamePause.transform.localScale = new Vector3(scale.x * scaleX, scale.y * scaleY, scale.z);
        scale = panelGameScore.transform.localScale;
        panelGameScore.transform.localScale = new Vector3(scale.x * scaleX, scale.y * scaleY, scale.z);
        panelGameOver.SetActive(false);
        pauseLabel.SetActive(false);
    }

    public void OnSoundButtonClick()
    {
        isSoundOn = !isSoundOn;
        AudioListener.volume = isSoundOn ? 1f : 0f;
        Texture soundTexture = isSoundOn ? soundOn : soundOff;
        soundButton.GetComponent<UITexture>().mainTexture = soundTexture;
        // The volume, 1 or 0, is stored as text and read back by Start.
        PlayerPrefs.SetString("MotorHighWaySound", AudioListener.volume.ToString());
    }

    void timeManager()
    {
        if (player.isAlive)
        {
            // Time.time is sampled only while the player lives, so the clock freezes at death.
            // Example: timer 3725 gives sec 5 and min 62, then hour 1 and min 2, shown as
            // 01:02:05, with single digits zero-padded.
            timer = Mathf.RoundToInt(Time.time);
        }
        sec = timer % 60;
        min = timer / 60;
        hour = min / 60;
        min %= 60;
        if (sec.ToString().Length == 1)
            sSec = "0" + sec.ToString();
        else
            sSec = sec.ToString();
        if (min.ToString().Length == 1)
            sMin = "0" + min.ToString();
        else
            sMin = min.ToString();
        if (hour.ToString().Length == 1)
            sHour = "0" + hour.ToString();
        else
            sHour = hour.ToString();
        GUI.Label(new Rect(Screen.width - 200, 10, 200, 30), sHour + ":" + sMin + ":" + sSec);
    }

    void OnGUI()
    {
        GUI.skin = HUDSkin;
        timeManager();
    }

    public bool isGameStarted()
    {
        return true;
    }
    public void GetHighscore()
    {
        playerHighScore = PlayerPrefs.GetInt("MotorHighWayScore");
    }
    public void setHighscore(int score)
    {
        GetHighscore();
        // The saved high score is reread before comparing and is written only when beaten; both
        // labels show the result either way.
        if (playerHighScore < score)
        {
            playerHighScore = score;
            PlayerPrefs.SetInt("MotorHighWayScore", score);
        }
        yourScoreLabel.text = "Your Score: \n" + score;
        highScoreLabel.text = "High Score: \n" + playerHighScore;
    }
    public void GameOver()
    {
        MasterCenter_IOS.Instance.ShowAd();
        panelGameOver.SetActive(true);
    }
    public void OnRestartClick()
    {
        Application.LoadLevel("Level");
    }
    public void OnMoreGamesClick()
    {
        MasterCenter_IOS.Instance.ShowAd();
    }
    public void OnMainMenuClick()
    {
        Application.LoadLevel("MainMenu");
    }
    public void OnGameCenterClick()
    {

    }
    public bool paused = false;
    public void pauseGame()
    {

        // The toggle flips only while the player is alive; otherwise the current state is
        // reapplied. Pausing slows Time.timeScale to 0.00001 while Update keeps running, which is
        // why Update checks paused itself.
        if (player.isAlive)
        {
            paused = !paused;
        }
        if (paused)
        {
            MasterCenter_IOS.Instance.ShowAd();
            pauseLabel.SetActive(true);
            Time.timeScale = 0.00001f;
        }
        else
        {
            pauseLabel.SetActive(false);
            Time.timeScale = 1;
        }
    }

    public int playerSpeedRatio = 16;
    public void addScore(int score)
    {
        playerScore += score;
        scoreLabel.text = "Score: " + playerScore.ToString();
    }


    //updatng the score
    void Update()
    {
        // One point per rendered frame, so the scoring rate follows the frame rate.
        if (player.isAlive)
        {
            if (!paused)
            addScore(1);
        }
    }
}
