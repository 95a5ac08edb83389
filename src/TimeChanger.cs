using UnityEngine;

/// <summary>
/// Sits on the sun light and sets the time of day.
/// </summary>
public class TimeChanger : MonoBehaviour
{
    public static TimeChanger instance;

    void Awake()
    {
        instance = this;
    }

    public void ChangeTime()
    {
        // A random elevation between sunrise and sunset.
        transform.rotation = Quaternion.Euler(new Vector3(Random.Range(10f, 170f), 0, 0));
    }
}
