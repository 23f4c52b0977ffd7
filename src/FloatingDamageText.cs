/*
 * Keeps a damage number pinned to a point in the world while the camera moves. Awake caches the
 * text and its rect transform, and Start turns the text's starting screen position into a world
 * point once. Every Update projects that world point back to screen space, so the label follows
 * the scene rather than staying fixed on the screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class FloatingDamageText : MonoBehaviour
{
    [SerializeField]
    private float visibleTimer = 0;
    TextMeshProUGUI floatingText;
    RectTransform textRectTransform;
    Vector2 textCurrentScreenLocataion;
    Vector2 textCurrentWorldLocataion;
    Player player;


    private void Awake() {
        player = FindFirstObjectByType<Player>();
        floatingText = GetComponent<TextMeshProUGUI>();
        textRectTransform = GetComponent<RectTransform>();
    }

    private void Start() {
        textCurrentScreenLocataion = floatingText.rectTransform.position;
        // This world point is computed once here, and Update reads it every frame, so it must be
        // set in Start before the first Update.
        textCurrentWorldLocataion = Camera.main.ScreenToWorldPoint(textCurrentScreenLocataion);
    }
    private void Update() {
        textRectTransform.position = Camera.main.WorldToScreenPoint(textCurrentWorldLocataion);

        StartCoroutine(textShakeAndDestroy(floatingText));
    }

    IEnumerator textShakeAndDestroy(TextMeshProUGUI text) {
        float elapsedTime = 0f;


        while (elapsedTime < 1f)
        {

            int randomNumber = Random.Range(-1, 1);
            // Elapsed time only grows while timeScale is exactly 1. While the level-up screen sets
            // it to 0, the loop keeps waiting.
            if (Time.timeScale == 1f) { 
                elapsedTime += Time.deltaTime;
            }

            yield return null;
        }
    }
    /// <summary>
    /// Awake takes the text from this same object, so this destroys the object this component lives
    /// on.
    /// </summary>
    public void DeleteFloatingText() {
        Destroy(floatingText.gameObject); 
    }
}
