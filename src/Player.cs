using UnityEngine;

/// <summary>
/// Drives the car along its heading on the road and turns it while a steering button is held.
/// </summary>
public class Player : MonoBehaviour
{
    public float speedMult = 1;
    public float movementMult = 1;
    public float rotateMult = 1;
    public CarPrefab carModel;
    // Units and degrees per second at multipliers of 1: a turn held from the entry of a turn piece
    // carries the car through it.
    public float speed = 5;
    public float rotateSpeed = 180;
    int turning = 0;
    bool dead = false;

    public void rotate(bool toLeft) {
        turning = toLeft ? -1 : 1;
    }

    public void stopRotate() {
        turning = 0;
    }

    private void FixedUpdate()
    {
        if (dead)
            return;
        transform.Rotate(Vector3.up * (turning * rotateSpeed * rotateMult * Time.fixedDeltaTime), Space.World);
        Vector3 next = transform.position + transform.forward * (speed * speedMult * movementMult * Time.fixedDeltaTime);
        RaycastHit hit;
        // Cast from inside the player's own collider, so it is not hit itself.
        if (Physics.Raycast(next + Vector3.up * 0.5f, Vector3.down, out hit, 10))
        {
            transform.position = hit.point;
        }
        else
        {
            // Off the road: the car stops for good.
            dead = true;
            GameManager.instance.Die();
        }
    }
}
