/*
 * Floats a damage label 20 units upward while fading it to fully transparent over 0.3 seconds,
 * then removes the label. MoveAndFade starts two independent coroutines on this component, and the
 * move coroutine destroys the label's object when it finishes. Awake also schedules this
 * component's own object to be destroyed 0.3 s later, the same span as the animations.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DamageText : MonoBehaviour
{
    /// <summary>
    /// Each new DamageText overwrites Instance in Awake, so it points at the most recently created
    /// one.
    /// </summary>
    public static DamageText Instance;
    void Awake()
    {
        Instance = this;
        Destroy(gameObject, 0.3f);
    }
    public void MoveAndFade(TextMeshProUGUI textMesh)
    {
        float fadeDuration = 0.3f; // 페이드아웃 시간
        float moveDuration = 0.3f; // 이동 시간

        // 투명도 감소 설정
        Color initialColor = textMesh.color;
        // Only alpha changes and the RGB channels are kept, so the text fades without its tint
        // shifting.
        Color targetColor = new Color(initialColor.r, initialColor.g, initialColor.b, 0f);

        // 이동 목표 위치 설정
        Vector2 targetPosition = textMesh.rectTransform.anchoredPosition + Vector2.up * 20f;

        // 코루틴을 사용하여 투명도 감소와 이동을 따로 수행
        StartCoroutine(FadeOutCoroutine(textMesh, targetColor, fadeDuration));
        // Both coroutines start in the same frame and run side by side; neither waits for the
        // other.
        StartCoroutine(MoveCoroutine(textMesh, targetPosition, moveDuration));
    }

    static IEnumerator FadeOutCoroutine(TextMeshProUGUI textMesh, Color targetColor, float duration)
    {
        float elapsedTime = 0f;
        Color startColor = textMesh.color;

        // The loop ends once elapsed time reaches the duration; at about 0.0167 s per frame (60
        // fps), 0.3 s takes roughly 18 frames.
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Clamp01 pins the last step at the target; e.g. elapsed 0.32 over 0.3 still gives t =
            // 1.
            float t = Mathf.Clamp01(elapsedTime / duration);
            textMesh.color = Color.Lerp(startColor, targetColor, t);
            yield return null;
        }
    }
    static IEnumerator MoveCoroutine(TextMeshProUGUI textMesh, Vector2 targetPosition, float duration)
    {
        float elapsedTime = 0f;
        Vector2 startPosition = textMesh.rectTransform.anchoredPosition;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            float t = Mathf.Clamp01(elapsedTime / duration);
            textMesh.rectTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, t);
            yield return null;
        }
        // This destroys the label's object, not the DamageText object that ran the coroutine.
        Destroy(textMesh.gameObject);
    }
}
