/*
 * Builds the scene "Level" in code and registers that builder under its name, so
 * `Application.LoadLevel("Level")` clears the scene list and then runs `Build`. `Build` creates
 * the GameManager with four lane transforms, a HUD skin and UI objects, and writes the private
 * fields by reflection. It then adds the player in lane 2, the input manager, the car and gem
 * generators, and four lane markers. The generators' inactive prefabs are also handed to the
 * object pool. `Build` only creates objects: each `AddComponent` runs `Awake` at once, while
 * `Start` waits for the first `Engine.Frame`.
 */
using System.Reflection;
using UnityEngine;

// The scene "Level", built in code as the editor would have saved it. Art is blank.
public static class Level
{
    public static void Register()
    {
        // The builder is stored rather than called, so every LoadLevel makes fresh objects;
        // calling Register again overwrites the entry instead of throwing on a duplicate key.
        Application.levels["Level"] = Build;
    }

    static void Build()
    {
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        // Lanes sit two units apart at x -3, -1, 1 and 3, so `(x + 5) / 2` gives lanes 1 to 4; for
        // example, x 1 gives 6 / 2 = 3.
        gameManager.SlotPosition1 = Lane("SlotPosition1", -3);
        gameManager.SlotPosition2 = Lane("SlotPosition2", -1);
        gameManager.SlotPosition3 = Lane("SlotPosition3", 1);
        gameManager.SlotPosition4 = Lane("SlotPosition4", 3);
        gameManager.HUDSkin = new GUISkin { name = "HUD" };
        Set(gameManager, "panelGameOver", new GameObject("panel_gameover"));
        Set(gameManager, "panelGamePause", new GameObject("panel_pause"));
        Set(gameManager, "panelGameScore", new GameObject("panel_score"));
        Set(gameManager, "pauseLabel", new GameObject("label_pause"));
        Set(gameManager, "soundOn", new Texture { name = "sound_on" });
        Set(gameManager, "soundOff", new Texture { name = "sound_off" });
        GameObject soundButton = new GameObject("button_sound");
        soundButton.AddComponent<UITexture>();
        Set(gameManager, "soundButton", soundButton);
        Set(gameManager, "scoreLabel", new GameObject("label_score").AddComponent<UILabel>());
        Set(gameManager, "yourScoreLabel", new GameObject("label_yourscore").AddComponent<UILabel>());
        Set(gameManager, "highScoreLabel", new GameObject("label_highscore").AddComponent<UILabel>());

        GameObject player = new GameObject("Player");
        // Vector3 is a struct, so the player gets a copy of lane 2's position (x -1) and doesn't
        // move with the lane.
        player.transform.position = gameManager.SlotPosition2.position;
        // The player needs a box collider for Engine's overlap test to pair it with the cars and
        // send OnTriggerEnter.
        player.AddComponent<BoxCollider>();
        player.AddComponent<Player>();
        new GameObject("InputManager").AddComponent<InputManager>();

        CarEnemyGenerator cars = new GameObject("CarEnemyGenerator").AddComponent<CarEnemyGenerator>();
        cars.carMesh = new[] { Car("car_red"), Car("car_blue") };
        // The first car is placed no earlier than Time.time 2, as the car test checks.
        cars.timeBeginCreateCars = 2;
        GemGenerator gems = new GameObject("GemGenerator").AddComponent<GemGenerator>();
        gems.gemMesh = new[] { Prefab("gem_blue"), Prefab("gem_green") };
        ObjectPool pool = new GameObject("ObjectPool").AddComponent<ObjectPool>();
        // Prefabs are matched by name in GetObjectForType, and amountToBuffer lines up by index: 2
        // copies of each car and 15 of each gem.
        pool.objectPrefabs = new[] { cars.carMesh[0], cars.carMesh[1], gems.gemMesh[0], gems.gemMesh[1] };
        pool.amountToBuffer = new[] { 2, 2, 15, 15 };

        for (int i = 1; i <= 4; i++)
        {
            GameObject marker = new GameObject("lane_marker" + i);
            marker.AddComponent<Renderer>();
            // DisableRenderes switches off this Renderer by the first frame, as the marker test
            // shows.
            marker.AddComponent<DisableRenderes>();
        }
    }

    static Transform Lane(string name, float x)
    {
        Transform lane = new GameObject(name).transform;
        lane.position = new Vector3(x, 0, 0);
        return lane;
    }

    // An inactive object serves as a prefab.
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // Inactive, the prefab stays in the scene list but is skipped by Find, FindObjectsOfType
        // and every engine message.
        prefab.SetActive(false);
        return prefab;
    }

    static GameObject Car(string name)
    {
        GameObject car = Prefab(name);
        car.AddComponent<entityTypes>();
        // Instantiate copies field values, so pooled cars start with their motor disabled and
        // don't move until it is enabled.
        car.AddComponent<AICarMotor>().enabled = false;
        // A car is 2 long, so it overlaps the 1-long player when their z values differ by less
        // than 1.5, since |dz| * 2 < 1 + 2.
        car.AddComponent<BoxCollider>().size = new Vector3(1, 1, 2);
        return car;
    }

    // Sets a private [SerializeField] field, as Unity's loader does.
    static void Set(object target, string field, object value)
    {
        // A field name that doesn't exist makes GetField return null and SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
