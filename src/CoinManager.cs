using UnityEngine;

/// <summary>
/// Scene singleton that decides whether a freshly spawned road piece gets a coin.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public GameObject coinPrefab;
    public static CoinManager instance;
    public int changePercentage;

    void Awake()
    {
        instance = this;
    }

    public void SpawnNewCoin(Road road)
    {
        // Integer Range excludes the upper bound, so the roll is 1 to 100; a changePercentage of 30
        // spawns on rolls 1 to 30, and 0 never spawns.
        int num = Random.Range(1, 101);
        if(num <= changePercentage)
        {
            Vector3 attachPoint = road.attachpoint.position;
            attachPoint.y = attachPoint.y + 0.3f;
            // Parented to the attach point so the coin is destroyed along with its road piece.
            Instantiate(coinPrefab, attachPoint, Quaternion.Euler(new Vector3(0, 0, 90)), road.attachpoint);
            
        }
    }
}
