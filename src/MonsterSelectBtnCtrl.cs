using UnityEngine;
using UnityEngine.UI;

public class MonsterSelectBtnCtrl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Select buttons only exist in turn-based mode; the button removes itself when real-time
        // mode starts.
        if(GameMgr.GameMode == GameMode.RealTime){
            Destroy(this.gameObject);
        }
        
    }
}
