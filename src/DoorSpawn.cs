/*
 * Each frame, shows Door1 only while a local username is set and hides it otherwise.
 */
using UnityEngine;

public class DoorSpawn : MonoBehaviour
{
    public GameObject Door1;
    void Update()
    {
        if (NetworkMgr.LocalUsername == null)
        {
            Door1.gameObject.SetActive(false);
        }

        if (NetworkMgr.LocalUsername != null)
        {
            Door1.gameObject.SetActive(true);
        }
    }
}
