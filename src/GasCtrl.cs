using UnityEngine;

public class GasCtrl : MonoBehaviour
{
    public SpriteRenderer Gas;
    private Color gasColor;

    private float elapsedTime;
    // Start is called before the first frame update
    void Start()
    {
        gasColor = Gas.color;
        Destroy(gameObject, 2f);
    }

    // Update is called once per frame
    void Update()
    {
        // Fades alpha from 0.59 to 0 over 2 s, which matches the destroy delay. At 1 s the alpha
        // is about 0.295.
        if (elapsedTime < 2f)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / 2f);
            gasColor = Color.Lerp(new Color(1, 1, 1, 0.59f), new Color(1, 1, 1, 0), t);
            Gas.color = gasColor;
        }
    }
}
