/*
 * Spawns a damage number over this object. showDamage nudges the shared FloatingTexts parent
 * sideways by a random amount, instantiates the text prefab under it, and places the copy at this
 * object's screen position.
 */
using TMPro;
using UnityEngine;

public class FloatingDamageTextController : MonoBehaviour
{
    RectTransform floatingTexts;

    [SerializeField]
    TextMeshProUGUI floatingText;

    Vector2 textCurrentLocataion;

    SpriteRenderer spriteRenderer;

    private void Awake() {
        floatingTexts = GameObject.Find("FloatingTexts").GetComponent<RectTransform>();
    }


    public void showDamage(float damage) {
        Transform parentTransform = floatingTexts.transform;
        // Random.Range with ints excludes the upper bound, so the shift is -15 to 14. It is added
        // to the shared parent's position on every call.
        int offset = Random.Range(-15, 15);
        parentTransform.position += new Vector3(offset, 0, 0);

        TextMeshProUGUI text = Instantiate(floatingText, parentTransform);
        text.rectTransform.transform.position = Camera.main.WorldToScreenPoint(transform.position);
        text.text = damage.ToString();
        
        textCurrentLocataion = text.rectTransform.localPosition;

    }

}
