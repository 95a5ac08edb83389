/*
 * Per-car tuning values that GameManager copies into the spawned player.
 */
using UnityEngine;

public class CarPrefab : MonoBehaviour
{
    [Range(0.9f, 2)]
    public float speed = 1;
    [Range(0.9f, 2)]
    public float handling = 1;
}
