using UnityEngine;

public class ElectricuteTrigger : MonoBehaviour
{
    public bool PlayerisOnPlatform;
    /// <summary>
    /// Static: one trigger signal is shared by every trap, and the first trap that fires with the
    /// player on it clears it.
    /// </summary>
    public static bool PlayerTriggered;

    Transform parentTransform;
    Transform childTransform;

    void Start()
    {
        PlayerisOnPlatform = false;
        PlayerTriggered = false;

        // 이 GameObject의 Transform 가져오기
        parentTransform = this.transform;

        // 이 GameObject의 첫 번째 자식 Transform 가져오기
        childTransform = parentTransform.GetChild(0);


    }
    private void Update()
    {
        // The child stays active for one frame per trigger; the else turns it off on the next
        // frame.
        if (PlayerisOnPlatform && PlayerTriggered) 
        {
            // 부모의 첫 번째 자식 GameObject 활성화
            childTransform.gameObject.SetActive(true);
            PlayerTriggered = false;
        }
        else
        {
            // 부모의 첫 번째 자식 GameObject 비활성화
            childTransform.gameObject.SetActive(false);
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.name == "Player")
        {
            PlayerisOnPlatform = true;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.name == "Player")
        {
            PlayerisOnPlatform = false;
        }
    }

}
