/*
 * Drives a TV prop's look from one selected state: screen objects on or off, screen light
 * intensity, noise animation style, and which spirit the TVSpiritSwitcher shows. Update compares
 * selectedState and contactSpirit with the last applied pair and reapplies only when either
 * changes, so both can be changed live from the inspector or from other scripts. ApplyState stops
 * any running flicker before it starts the new state's noise and flicker, so at most one flicker
 * coroutine runs. Outside play mode, OnValidate takes a reduced path that sets a steady light and
 * the spirit, with no noise or coroutine.
 */
using System.Collections;
using UnityEngine;

public class TVStateController : MonoBehaviour
{
    public enum TVState
    {
        Off,
        IdleNoise,
        WeakContact,
        StrongContact,
        SuccessContact,
        DemonContact
    }

    [Header("Manual Controls")]
    public TVState selectedState;
    /// <summary>
    /// Used only by the Weak, Strong and Success contact states. Off and IdleNoise force None, and
    /// DemonContact forces Demon regardless of this value.
    /// </summary>
    public TVSpiritSwitcher.SpiritType contactSpirit;

    [Header("References")]
    public GameObject screenBack;
    public GameObject screenGlow;
    public TVNoiseAnimator noiseAnimator;
    public TVSpiritSwitcher spiritSwitcher;
    public Light screenLight;

    [Header("Light Settings")]
    public float offLightIntensity = 0f;
    public float idleLightIntensity = 0.4f;
    public float weakContactLightIntensity = 0.9f;
    public float strongContactLightIntensity = 1.5f;
    public float successContactLightIntensity = 2f;
    public float demonContactLightIntensity = 3f;

    [Header("Noise Settings")]
    public float idleNoiseSpeed = 0.08f;
    public float weakNoiseSpeed = 0.03f;
    public float strongNoiseSpeed = 0.06f;
    public float successNoiseSpeed = 0.08f;
    public float demonNoiseSpeed = 0.1f;

    public float idleNoiseAlpha = 0.45f;
    public float weakNoiseAlpha = 0.9f;
    public float strongNoiseAlpha = 0.45f;
    public float successNoiseAlpha = 0.3f;
    public float demonNoiseAlpha = 0.08f;

    [Header("Light Flicker")]
    public bool lightFlicker = true;
    /// <summary>
    /// Seconds between random light changes while flickering. It is reread on every loop pass, so
    /// an edit takes effect at the next wait.
    /// </summary>
    public float flickerSpeed = 0.04f;

    /// <summary>
    /// Largest offset above or below the state's base intensity. For example, idle 0.4 with 0.15
    /// varies between 0.25 and 0.55.
    /// </summary>
    public float idleFlickerAmount = 0.15f;
    public float weakFlickerAmount = 0.7f;
    public float strongFlickerAmount = 0.35f;
    public float successFlickerAmount = 0.15f;
    public float demonFlickerAmount = 0.05f;

    private Coroutine flickerCoroutine;
    /// <summary>
    /// Shared with FlickerLight, which rereads them on each pass. StartFlicker writes them before
    /// it starts the coroutine.
    /// </summary>
    private float currentBaseLightIntensity;
    private float currentFlickerAmount;

    /// <summary>
    /// Last applied values, which Update compares against to detect changes.
    /// </summary>
    private TVState lastState;
    private TVSpiritSwitcher.SpiritType lastSpirit;

    private void Start()
    {
        // Seeded with the current values so Update does not apply the same state a second time on
        // the first frame.
        lastState = selectedState;
        lastSpirit = contactSpirit;
        ApplyState();
    }

    private void Update()
    {
        if (selectedState != lastState || contactSpirit != lastSpirit)
        {
            lastState = selectedState;
            lastSpirit = contactSpirit;
            ApplyState();
        }
    }

    private void OnValidate()
    {
        // During play this does nothing, because Update picks up the change. In edit mode only the
        // static path runs, and no coroutine is started.
        if (!Application.isPlaying)
        {
            ApplyStateInEditor();
        }
    }

    public void ApplyState()
    {
        // Must come first. Every state except Off starts a new flicker coroutine, and one left
        // running would keep overwriting the light with the old state's values.
        StopFlicker();

        if (selectedState == TVState.Off)
        {
            SetScreen(false);
            SetLight(offLightIntensity);
            SetSpirit(TVSpiritSwitcher.SpiritType.None);
            // Only Off stops the noise. The other states replace it by starting normal or glitch
            // noise directly.
            StopNoise();
        }
        else if (selectedState == TVState.IdleNoise)
        {
            SetScreen(true);
            SetSpirit(TVSpiritSwitcher.SpiritType.None);
            StartNormalNoise(idleNoiseSpeed, idleNoiseAlpha);
            StartFlicker(idleLightIntensity, idleFlickerAmount);
        }
        else if (selectedState == TVState.WeakContact)
        {
            SetScreen(true);
            SetSpirit(contactSpirit);
            // Weak and Strong contact use glitch noise, while the other screen-on states use
            // normal noise.
            StartGlitchNoise(weakNoiseSpeed, weakNoiseAlpha);
            StartFlicker(weakContactLightIntensity, weakFlickerAmount);
        }
        else if (selectedState == TVState.StrongContact)
        {
            SetScreen(true);
            SetSpirit(contactSpirit);
            StartGlitchNoise(strongNoiseSpeed, strongNoiseAlpha);
            StartFlicker(strongContactLightIntensity, strongFlickerAmount);
        }
        else if (selectedState == TVState.SuccessContact)
        {
            SetScreen(true);
            SetSpirit(contactSpirit);
            StartNormalNoise(successNoiseSpeed, successNoiseAlpha);
            StartFlicker(successContactLightIntensity, successFlickerAmount);
        }
        else if (selectedState == TVState.DemonContact)
        {
            SetScreen(true);
            SetSpirit(TVSpiritSwitcher.SpiritType.Demon);
            StartNormalNoise(demonNoiseSpeed, demonNoiseAlpha);
            StartFlicker(demonContactLightIntensity, demonFlickerAmount);
        }
    }

    /// <summary>
    /// Mirrors ApplyState but sets the base light intensity directly and leaves the noise
    /// untouched, so inspector edits preview the screen, light and spirit.
    /// </summary>
    private void ApplyStateInEditor()
    {
        if (selectedState == TVState.Off)
        {
            SetScreen(false);
            SetLight(offLightIntensity);
            SetSpirit(TVSpiritSwitcher.SpiritType.None);
        }
        else if (selectedState == TVState.IdleNoise)
        {
            SetScreen(true);
            SetLight(idleLightIntensity);
            SetSpirit(TVSpiritSwitcher.SpiritType.None);
        }
        else if (selectedState == TVState.WeakContact)
        {
            SetScreen(true);
            SetLight(weakContactLightIntensity);
            SetSpirit(contactSpirit);
        }
        else if (selectedState == TVState.StrongContact)
        {
            SetScreen(true);
            SetLight(strongContactLightIntensity);
            SetSpirit(contactSpirit);
        }
        else if (selectedState == TVState.SuccessContact)
        {
            SetScreen(true);
            SetLight(successContactLightIntensity);
            SetSpirit(contactSpirit);
        }
        else if (selectedState == TVState.DemonContact)
        {
            SetScreen(true);
            SetLight(demonContactLightIntensity);
            SetSpirit(TVSpiritSwitcher.SpiritType.Demon);
        }
    }

    private void SetScreen(bool isOn)
    {
        if (screenBack != null)
        {
            screenBack.SetActive(isOn);
        }

        if (screenGlow != null)
        {
            screenGlow.SetActive(isOn);
        }
    }

    private void SetLight(float intensity)
    {
        if (screenLight != null)
        {
            screenLight.intensity = intensity;
        }
    }

    private void SetSpirit(TVSpiritSwitcher.SpiritType spirit)
    {
        if (spiritSwitcher != null)
        {
            // The switcher's field is written before the call, which keeps its inspector value in
            // step with what it shows.
            spiritSwitcher.selectedSpirit = spirit;
            spiritSwitcher.ShowSelectedSpirit();
        }
    }

    private void StartNormalNoise(float frameTime, float alpha)
    {
        if (noiseAnimator == null)
        {
            return;
        }

        // Assigned before the start call so the new animation begins with this state's value.
        noiseAnimator.frameTime = frameTime;
        noiseAnimator.StartNormalNoise(alpha);
    }

    private void StartGlitchNoise(float frameTime, float alpha)
    {
        if (noiseAnimator == null)
        {
            return;
        }

        noiseAnimator.frameTime = frameTime;
        noiseAnimator.StartGlitchNoise(alpha);
    }

    private void StopNoise()
    {
        if (noiseAnimator != null)
        {
            noiseAnimator.StopNoise();
        }
    }

    private void StartFlicker(float baseIntensity, float flickerAmount)
    {
        // Stored even when flicker is off or the light is missing, so these fields always hold the
        // latest state's values.
        currentBaseLightIntensity = baseIntensity;
        currentFlickerAmount = flickerAmount;

        // With flicker disabled, the light stays at the steady base intensity.
        if (!lightFlicker)
        {
            SetLight(baseIntensity);
            return;
        }

        // With no light there is nothing to flicker, so no coroutine is started and
        // flickerCoroutine stays null.
        if (screenLight == null)
        {
            return;
        }

        flickerCoroutine = StartCoroutine(FlickerLight());
    }

    private void StopFlicker()
    {
        if (flickerCoroutine != null)
        {
            StopCoroutine(flickerCoroutine);
            flickerCoroutine = null;
        }
    }

    private IEnumerator FlickerLight()
    {
        while (true)
        {
            // Weak contact example: 0.9 plus an offset between -0.7 and 0.7 gives an intensity
            // from 0.2 to 1.6.
            float flickerOffset = Random.Range(-currentFlickerAmount, currentFlickerAmount);
            float newIntensity = currentBaseLightIntensity + flickerOffset;

            // Clamped because an amount larger than the base would ask for a negative intensity,
            // for example base 0.4 with amount 0.7 reaching -0.3.
            if (newIntensity < 0f)
            {
                newIntensity = 0f;
            }

            SetLight(newIntensity);

            // Loops until StopFlicker stops it or the object is deactivated.
            yield return new WaitForSeconds(flickerSpeed);
        }
    }
}
