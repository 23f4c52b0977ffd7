/*
 * Drives screen feedback for the player through the scene's global post-processing Volume and a
 * Cinemachine camera. Awake finds the Player and the first Volume and takes its
 * ChromaticAberration and Vignette overrides. Every Update reads the player's Health and turns
 * both effects on below a third of max health, and off otherwise. CameraOutZoom restarts a
 * coroutine that eases the orthographic size toward 5.53, holds for one real second, then eases
 * back toward 5.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class PlayerFeedback : MonoBehaviour
{
    Volume globalVolume;
    ChromaticAberration chromaticAberration;
    Vignette vignette;
    Player player;

    [SerializeField]
    CinemachineCamera cvCamera;
    Coroutine zoomCoroutine;
    private void Awake() {
        player = FindFirstObjectByType<Player>();
        globalVolume = FindFirstObjectByType<Volume>();
        if (globalVolume.profile.TryGet<ChromaticAberration>(out ChromaticAberration ca))
        {
            chromaticAberration = ca;
        }
        if (globalVolume.profile.TryGet<Vignette>(out Vignette v))
        {
            vignette = v;
        }
    }

    private void Start() {
       
    }


    private void Update() {
        LowHealthFeedBack();
    }
    void LowHealthFeedBack() {
        float health = player.gameObject.GetComponent<Health>().health;
        if (player.playerMaxHealth / 3 > health)
        {
            // Lerp with t of 1 returns its end value, so this sets the vignette to 0.42 and the
            // aberration to 0.18 at once, and the else branch sets both to 0. With max health 90,
            // the effect shows below 30.
            vignette.intensity.value = Mathf.Lerp(0, .42f, 1);
            chromaticAberration.intensity.value = Mathf.Lerp(0, 0.18f, 1);
            

        }
        else {
            vignette.intensity.value = Mathf.Lerp( .42f,0, 1);
            chromaticAberration.intensity.value = Mathf.Lerp(0.18f, 0, 1);
        }

    }


    public void CameraOutZoom() {
        // Stopping the previous zoom keeps two coroutines from writing the lens size at the same
        // time.
        if (zoomCoroutine != null) { 
            StopCoroutine(zoomCoroutine);
        }
        zoomCoroutine=StartCoroutine(STCameraOutZoom());
    
    }

    IEnumerator STCameraOutZoom()
    {
        float elapsedTime = 0f;
        while (elapsedTime  <= 0.5f)
        {
            elapsedTime += Time.deltaTime;
            // Each step lerps from the current size, so the change eases in and lands on 5.53 once
            // elapsed/0.5 reaches 1.
            cvCamera.Lens.OrthographicSize = Mathf.Lerp(cvCamera.Lens.OrthographicSize, 5.53f, elapsedTime / 0.5f );
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSecondsRealtime(1f);
        elapsedTime = 0f;
        while (elapsedTime <= 1f)
        {
            elapsedTime += Time.deltaTime;
            cvCamera.Lens.OrthographicSize = Mathf.Lerp(cvCamera.Lens.OrthographicSize, 5, elapsedTime / 1f);
            yield return new WaitForEndOfFrame();
        }
    }


}
