/*
 * Removes its own game object 0.2 seconds after it starts.
 */
using UnityEngine;

public class ClawScript : MonoBehaviour
{

    void Start()
    {
        Destroy(gameObject, 0.2f);
    }
}
