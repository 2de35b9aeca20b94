using UnityEngine;

public class CameraVisible : MonoBehaviour
{
    public bool SeenByCamera = true;

    private Camera mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 monsterViewPos = mainCamera.WorldToViewportPoint(transform.position);

        // The flag is only ever set false here, so once the object leaves the viewport it stays
        // false.
        if (monsterViewPos.x < 0 || monsterViewPos.x > 1f || monsterViewPos.y < 0 || monsterViewPos.y > 1f)
        {
            SeenByCamera = false;
        }
    }
}
