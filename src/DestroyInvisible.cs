/*
 * Removes an object when it leaves the main camera's view, or when it touches a target picked by
 * the current GameMgr.GameMode. HitPlayer is a static flag reset to false in both Awake and Start;
 * nothing in this class sets it to true.
 */
using UnityEngine;

public class DestroyInvisible : MonoBehaviour
{
    Camera mainCamera;
    public static bool HitPlayer = false;
    void Awake()
    {
        HitPlayer = false;
    }
    void Start()
    {
        mainCamera = Camera.main;
        HitPlayer = false;
    }

    void Update()
    {
        // Viewport coordinates run from 0 to 1 across the visible screen, so x = 1.05 means just
        // past the right edge and the object is destroyed.
        Vector3 viewport = mainCamera.WorldToViewportPoint(transform.position);
        if ((viewport.x < 0) || (viewport.x > 1) || (viewport.y < 0) || (viewport.y > 1))
        {
            Destroy(gameObject);
        }

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Action mode reacts only to colliders tagged "Combatant".
        if (GameMgr.GameMode == GameMode.Action)
        {
            if (other.CompareTag("Combatant"))
            {
                Destroy(this.gameObject);
            }
        }
        if (GameMgr.GameMode == GameMode.TurnBase)
        {
            if (other.CompareTag("SelectedMonster")) 
            {
                Destroy(this.gameObject);
            }
            if (other.name == "Player")
            {
                // In TurnBase the clone named "MissilePrefab(Clone)" lingers 0.3 s after touching
                // the player; any object with another name is destroyed at once.
                if (this.gameObject.name == "MissilePrefab(Clone)")
                {
                    Destroy(this.gameObject, 0.3f);
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
        }
        // Ready mode reacts to the same targets as TurnBase but always destroys immediately.
        if (GameMgr.GameMode == GameMode.Ready)
        {
            if (other.CompareTag("SelectedMonster"))
            {
                Destroy(this.gameObject);
            }
            if (other.name == "Player")
            {
                Destroy(this.gameObject);
            }
        }

    }
}
