using UnityEngine;

/// <summary>
/// A road piece; the next piece attaches at attachpoint.
/// </summary>
public class Road : MonoBehaviour
{
    public Transform attachpoint;
    public GameObject player;
    public bool isShown = false;
    public float viewDistance = 30;

    void Update()
    {
        if (Vector3.Distance(transform.position, player.transform.position) < viewDistance) {
            isShown = true;
        }
        // Removed once more than the view distance behind the player along z, as coins are.
        if (player.transform.position.z - viewDistance > transform.position.z) {
            MapManager.instance.RemoveRoad(gameObject);
        }
    }
}
