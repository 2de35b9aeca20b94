using UnityEngine;

public class Alarmed : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Lives only half a second after it appears.
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
