/*
 * Animates TV static by showing one GameObject frame at a time from either the normal or the
 * glitch set, switching every frameTime seconds in a loop. Starting either set first sets that
 * set's alpha, then restarts the single animation coroutine. StopNoise ends the coroutine and
 * hides every frame of both sets.
 */
using UnityEngine;
using System.Collections;

public class TVNoiseAnimator : MonoBehaviour
{
    public GameObject[] normalNoiseFrames;
    public GameObject[] glitchNoiseFrames;

    /// <summary>
    /// Seconds each frame stays visible; with 5 frames and 0.06 a full cycle takes 0.3 seconds.
    /// </summary>
    public float frameTime = 0.06f;

    private Coroutine animationCoroutine;
    private GameObject[] currentFrames;

    private void Start()
    {
        HideAll();
    }

    public void StartNormalNoise(float alpha)
    {
        currentFrames = normalNoiseFrames;
        SetFramesAlpha(normalNoiseFrames, alpha);
        StartNoise();
    }

    public void StartGlitchNoise(float alpha)
    {
        currentFrames = glitchNoiseFrames;
        SetFramesAlpha(glitchNoiseFrames, alpha);
        StartNoise();
    }

    public void StopNoise()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
            animationCoroutine = null;
        }

        HideAll();
    }

    /// <summary>
    /// Stops any running loop and hides everything first, so switching sets never leaves a frame
    /// from the other set visible. A missing or empty set starts no animation.
    /// </summary>
    private void StartNoise()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }

        HideAll();

        if (currentFrames == null || currentFrames.Length == 0)
        {
            return;
        }

        animationCoroutine = StartCoroutine(AnimateNoise());
    }

    /// <summary>
    /// Hides all frames, shows the current one, then wraps the index back to 0 after the last
    /// frame; a null entry gives a blank step.
    /// </summary>
    private IEnumerator AnimateNoise()
    {
        int index = 0;

        while (true)
        {
            HideAll();

            if (currentFrames[index] != null)
            {
                currentFrames[index].SetActive(true);
            }

            index++;

            if (index >= currentFrames.Length)
            {
                index = 0;
            }

            yield return new WaitForSeconds(frameTime);
        }
    }

    private void HideAll()
    {
        HideFrames(normalNoiseFrames);
        HideFrames(glitchNoiseFrames);
    }

    private void HideFrames(GameObject[] frames)
    {
        if (frames == null)
        {
            return;
        }

        for (int i = 0; i < frames.Length; i++)
        {
            if (frames[i] != null)
            {
                frames[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the alpha of each frame's renderer material and skips frames without a renderer.
    /// Accessing renderer.material gives that renderer its own material instance, so the change
    /// affects only these frames.
    /// </summary>
    private void SetFramesAlpha(GameObject[] frames, float alpha)
    {
        if (frames == null)
        {
            return;
        }

        for (int i = 0; i < frames.Length; i++)
        {
            if (frames[i] == null)
            {
                continue;
            }

            Renderer renderer = frames[i].GetComponent<Renderer>();

            if (renderer == null)
            {
                continue;
            }

            Color color = renderer.material.color;
            color.a = alpha;
            renderer.material.color = color;
        }
    }
}
