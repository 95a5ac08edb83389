/*
 * Keeps a chain of road pieces in allRoads and lengthens it from the last piece's attachpoint
 * whenever that piece reports it is shown. Before a run only the first prefab is added; during a
 * run pieces are picked at random and may get a coin. Restart and RestartMenu clear the chain and
 * lay down six fresh pieces.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public List<GameObject> roadPrefabs = new List<GameObject>();
    public GameObject player;
    public GameObject MapGO;
    public List<GameObject> allRoads;
    public bool gameStart = false;

    public static MapManager instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    private void Update()
    {
        // allRoads must hold at least one road, or the index becomes -1 and throws; at most one
        // piece is added per frame.
        if (allRoads[allRoads.Count-1].GetComponent<Road>().isShown)
        {
            if (!gameStart)
            {
                PreSpawnRoad();
            }
            else
                SpawnRoad();
        }
    }

    void PreSpawnRoad()
    {
        GameObject tempGo = Instantiate(roadPrefabs[0], allRoads[allRoads.Count - 1].GetComponent<Road>().attachpoint.position, allRoads[allRoads.Count - 1].GetComponent<Road>().attachpoint.rotation, MapGO.transform);
        AddRoad(tempGo);
    }

    public void StartGame()
    {
        gameStart = true;
    }

    void SpawnRoad()
    {
        // Integer Range excludes the upper bound, so any index from 0 to Count - 1 can be picked.
        int randomValue = Random.Range(0, roadPrefabs.Count);
        GameObject tempGo = Instantiate(roadPrefabs[randomValue], allRoads[allRoads.Count - 1].GetComponent<Road>().attachpoint.position, allRoads[allRoads.Count - 1].GetComponent<Road>().attachpoint.rotation, MapGO.transform);
        
        if (tempGo.GetComponent<Road>().attachpoint.forward.z < 0)
        {
            tempGo.transform.Rotate(new Vector3(0, 0, 180));
        }
        AddRoad(tempGo);
        CoinManager.instance.SpawnNewCoin(tempGo.GetComponent<Road>());
    }

    void AddRoad(GameObject newRoad)
    {
        allRoads.Add(newRoad);
        newRoad.GetComponent<Road>().player = player;
    }

    public void Restart()
    {
        foreach(GameObject thing in allRoads)
        {
            Destroy(thing);
        }
        // Destroy only takes effect at the end of the frame, so the list is cleared at once.
        allRoads.Clear();
        // i takes -16, -12, -8, -4, 0 and 4, giving six pieces 4 units apart at fixed spots, not
        // chained by attachpoint.
        for (float i = -16; i < 5; i=i+4)
        {
            GameObject tempGO = Instantiate(roadPrefabs[0], new Vector3(0,0,i), Quaternion.identity, MapGO.transform);
            allRoads.Add(tempGO);
            tempGO.GetComponent<Road>().player = player;
        }
        gameStart = true;
    }

    public void RestartMenu()
    {
        foreach (GameObject thing in allRoads)
        {
            Destroy(thing);
        }
        allRoads.Clear();
        for (float i = -16; i < 5; i = i + 4)
        {
            GameObject tempGO = Instantiate(roadPrefabs[0], new Vector3(0, 0, i), Quaternion.identity, MapGO.transform);
            allRoads.Add(tempGO);
            tempGO.GetComponent<Road>().player = player;
            gameStart = false;
        }
    }

    public void RemoveRoad(GameObject road)
    {
        allRoads.Remove(road);
        Destroy(road);
    }
}
