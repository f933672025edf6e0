using UnityEngine;

public class AICarMotor : MonoBehaviour
{
    public float speed = 8f; // slower than the player, who closes on the cars placed ahead

    // Update is called once per frame while enabled
    void Update()
    {
        Vector3 position = transform.position;
        transform.position = new Vector3(position.x, position.y, position.z + speed * Time.deltaTime);
    }
}
