using UnityEngine;

/// <summary>
/// A spinning pickup that adds one coin on contact and removes itself once the player has passed
/// it.
/// </summary>
public class Coin : MonoBehaviour
{
    GameObject player;
    public float rotateSpeed;
    // Start is called before the first frame update
    void Start()
    {
        player = GameManager.instance.player;
    }

    private void FixedUpdate()
    {
        // Runs per physics step, so rotateSpeed is degrees per fixed step.
        transform.Rotate(Vector3.right * rotateSpeed, Space.Self);
    }

    /// <summary>
    /// No collider parameter, so any trigger contact counts as a pickup.
    /// </summary>
    void OnTriggerEnter() {
        GameManager.instance.pickupMoney();
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // Despawns once the player is more than 20 units further along z.
        if (player.transform.position.z - 20 > transform.position.z) {
            Destroy(gameObject);
        }
    }
}
