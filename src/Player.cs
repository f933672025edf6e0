/*
 * Moves the player each frame once the game has started and while it is alive. Steering is the
 * tilt plus one unit for each arrow key held, at steerSpeed, clamped between the outer lanes, and
 * forward speed is GameManager.playerSpeedRatio. Touching anything that has an AICarMotor ends the
 * game once, saving the high score before GameOver.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool isAlive = true;
    public float steerSpeed = 4f; // sideways units a second
    GameManager gameManager;

    void Start()
    {
        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
    }

    // Rides forward and steers between the outer lanes while alive.
    void Update()
    {
        if (!isAlive || !gameManager.isGameStarted())
            return;
        float steer = InputManager.Instance.GetAccelerometer();
        if (InputManager.Instance.GetLeftPressed())
            steer -= 1;
        if (InputManager.Instance.GetRightPressed())
            steer += 1;
        Vector3 position = transform.position;
        // At 4 units a second, crossing from -1 to the clamp at 3 takes one second, or 60 frames.
        float x = Mathf.Clamp(position.x + steer * steerSpeed * Time.deltaTime,
            gameManager.SlotPosition1.position.x, gameManager.SlotPosition4.position.x);
        transform.position = new Vector3(x, position.y, position.z + gameManager.playerSpeedRatio * Time.deltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (isAlive && other.GetComponent<AICarMotor>())
        {
            isAlive = false;
            gameManager.setHighscore(gameManager.playerScore);
            gameManager.GameOver();
        }
    }
}
