/*
 * Pulses a glow on a sprite's own material. StartGlowEffect stops any running pulse and starts an
 * endless coroutine. The coroutine sets the material colour to the given colour divided by
 * instensity, then ramps _Amounth from 0 to 1 over one second and back to 0 over the next,
 * repeating until it is stopped.
 */
using System.Collections;
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
    [SerializeField]
    private float instensity;

    private Color colorReady = new Color(2f, 191f, 0f);
    private Color colorStop = new Color(255f, 0f, 0f);
    private Color colorLoading = new Color(191f, 98f, 0f);

    SpriteRenderer spriteRenderer;
    Material material;
    Coroutine glowCoroutine;
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Reading renderer.material gives this renderer its own material instance, so the glow
        // changes only this sprite.
        material = spriteRenderer.material;
    }
    void Start()
    {
        
    }

    public void StartGlowEffect(Color color) {
        // Keeping the handle lets a new call replace the old pulse, so two loops never write to
        // one material.
        if (glowCoroutine != null) { 
            StopCoroutine(glowCoroutine);
        }
        glowCoroutine=StartCoroutine(ObjectGlowEffect(color));
    }
    


    IEnumerator ObjectGlowEffect(Color color) {

     
        while (true)
        {
            // For example, colour (255,0,0) with instensity 2 sends (127.5,0,0) to the shader.
            material.SetColor("_Color", color / instensity);
            float elapsedTime = 0f;
            while (elapsedTime <= 1f)
            {
                elapsedTime += Time.deltaTime;

                material.SetFloat("_Amounth", Mathf.Lerp(0f, 1f, elapsedTime / 1f));
                yield return null;

            }
            elapsedTime = 0f;
            while (elapsedTime <= 1f)
            {
                elapsedTime += Time.deltaTime;

                material.SetFloat("_Amounth", Mathf.Lerp(1f, 0f, elapsedTime / 1f));
                yield return null;
            }

        }
        
    }
}
