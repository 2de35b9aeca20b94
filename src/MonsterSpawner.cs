using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{
    /// <summary>
    /// Declared but never filled or read.
    /// </summary>
    Transform[] MonsterLocations;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
