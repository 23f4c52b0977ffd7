using System.Collections;
using UnityEngine;

/// <summary>
/// Flashes the sprite's material for a moment when hit.
/// </summary>
public class DamageFlash : MonoBehaviour
{
    [SerializeField]
    private float flashTime = 0.1f;

    Material material;
    Coroutine flashCoroutine;

    private void Awake()
    {
        material = GetComponent<SpriteRenderer>().material;
    }

    public void DamageFlasherCaller()
    {
        // A new hit restarts the flash.
        if (flashCoroutine != null)
        {
            StopCoroutine(flashCoroutine);
        }
        flashCoroutine = StartCoroutine(DamageFlasher());
    }

    IEnumerator DamageFlasher()
    {
        material.SetFloat("_FlashAmount", 1f);
        yield return new WaitForSeconds(flashTime);
        material.SetFloat("_FlashAmount", 0f);
    }
}
