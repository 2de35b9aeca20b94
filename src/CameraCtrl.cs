/*
 * Letterboxes the camera to a 16:9 viewport and records that viewport's world-space corners in
 * static fields. Each frame it snaps the camera's height to 10-unit bands that follow the player.
 */
using UnityEngine;

public class CameraCtrl : MonoBehaviour
{

    public Transform PlayerLocation;

    public MonsterCtrl[] MonsterLocation;

    // 보이는 화면의 모서리 지점 (월드 좌표계)
    public static Vector3 m_ScreenWMin = new Vector3(-10, -5f, 0);
    public static Vector3 m_ScreenWMax = new Vector3(10, 5f, 0);

    // Max Y value for camera to move to
    private float maxY = 80;

    // Speed at which the camera zooms in/out when the scroll wheel is used
    public float zoomSpeed = 1.0f;

    // Maximum and minimum zoom levels
    public float maxZoomSize = 5.0f;
    public float minZoomSize = 3.0f;

    private Camera a_Cam;

    private void Start()
    {
        a_Cam = GetComponent<Camera>();

        Rect rect = a_Cam.rect;
        // On a 4:3 screen scaleheight is 1.333/1.778 = 0.75, so the viewport gets height 0.75
        // centred at y 0.125; on a 21:9 screen it is about 1.33, giving width 0.75 at x 0.125.
        float scaleheight = ((float)Screen.width / Screen.height) / (16f/9f);
        float scalewidth = 1f / scaleheight;
        if (scaleheight < 1)
        {
            rect.height = scaleheight;
            rect.y = (1f - scaleheight) / 2f;
        }
        else
        {
            rect.width = scalewidth;
            rect.x = (1f - scalewidth) / 2f;
        }

        a_Cam.rect = rect;
        m_ScreenWMin = a_Cam.ViewportToWorldPoint(Vector3.zero);
        m_ScreenWMax = a_Cam.ViewportToWorldPoint(Vector3.one);
    }

    public void Update()
    {
        CameraMove();
        

    }

    private void CameraMove()
    {
        // Example: player y 23 gives 28/10 = 2.8, truncated to 2, so the camera sits at 20;
        // results are clamped to 0..maxY, so the camera switches bands at y 5, 15, 25 and so on.
        float newY = Mathf.Clamp((int)((PlayerLocation.position.y + 5) / 10) * 10, 0, maxY);
        transform.position = new Vector3(0, newY, -10);
    }


    private void ZoomIn()
    {
        a_Cam.orthographicSize -= zoomSpeed;
        a_Cam.orthographicSize = Mathf.Clamp(a_Cam.orthographicSize, minZoomSize, maxZoomSize);
    }

    private void ZoomOut()
    {
        a_Cam.orthographicSize += zoomSpeed;
        a_Cam.orthographicSize = Mathf.Clamp(a_Cam.orthographicSize, minZoomSize, maxZoomSize);
    }

}
