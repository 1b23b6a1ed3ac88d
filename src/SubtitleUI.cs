/*
 * Shows one subtitle at a time on a panel, typed letter by letter with a looping typing sound,
 * held for a given time and then hidden. Every public ShowText overload and ShowDemonText funnels
 * into one private method that cancels the current subtitle before starting a new one, so the
 * newest call wins. Demon text differs only by its color and typing sound.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class SubtitleUI : MonoBehaviour
{
    public GameObject subtitlePanel;
    public TextMeshProUGUI subtitleText;

    public Color normalColor = Color.white;
    public Color demonColor = Color.red;

    public float defaultShowTime = 4f;

    public float lettersPerSecond = 35f;
    public bool useTypewriter = true;

    private Coroutine showCoroutine;
    private Coroutine typeCoroutine;

    /// <summary>
    /// True from the moment a subtitle routine starts until Hide runs.
    /// </summary>
    public bool IsShowing { get; private set; }

    private void Start()
    {
        Hide();
    }

    public void ShowText(string text)
    {
        ShowText(text, defaultShowTime);
    }

    public void ShowText(string text, float showTime)
    {
        ShowText(text, showTime, normalColor, false);
    }

    public void ShowDemonText(string text, float showTime)
    {
        ShowText(text, showTime, demonColor, true);
    }

    public void ShowText(string text, float showTime, Color color)
    {
        ShowText(text, showTime, color, false);
    }

    private void ShowText(string text, float showTime, Color color, bool isDemon)
    {
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
        }

        // The typing routine runs on its own, so stopping showCoroutine does not stop it.
        if (typeCoroutine != null)
        {
            StopCoroutine(typeCoroutine);
        }

        // The typing loop is stopped here because the cancelled routine never reaches its own stop
        // call.
        StopTypingSound();

        showCoroutine = StartCoroutine(ShowTextRoutine(text, showTime, color, isDemon));
    }

    /// <summary>
    /// The showTime hold starts only after typing ends. At 35 letters per second a 70-character
    /// line types for about 2 seconds, so with a 4 second hold it stays up about 6 seconds.
    /// </summary>
    private IEnumerator ShowTextRoutine(string text, float showTime, Color color, bool isDemon)
    {
        IsShowing = true;

        if (subtitlePanel != null)
        {
            subtitlePanel.SetActive(true);
        }

        if (subtitleText != null)
        {
            subtitleText.color = color;
            subtitleText.text = "";
        }

        if (useTypewriter)
        {
            StartTypingSound(isDemon);
            typeCoroutine = StartCoroutine(TypeText(text));
            yield return typeCoroutine;
            StopTypingSound();
        }
        else
        {
            if (subtitleText != null)
            {
                subtitleText.text = text;
            }
        }

        yield return new WaitForSeconds(showTime);

        Hide();
    }

    private IEnumerator TypeText(string text)
    {
        if (subtitleText == null)
        {
            yield break;
        }

        // Each letter waits at least one frame, so a low frame rate slows the typing below
        // lettersPerSecond.
        float delay = 1f / lettersPerSecond;

        for (int i = 0; i < text.Length; i++)
        {
            subtitleText.text += text[i];
            yield return new WaitForSeconds(delay);
        }
    }

    private void StartTypingSound(bool isDemon)
    {
        if (AudioManager.Instance == null)
        {
            return;
        }

        if (isDemon)
        {
            AudioManager.Instance.StartDemonTypingLoop();
        }
        else
        {
            AudioManager.Instance.StartSpiritTypingLoop();
        }
    }

    private void StopTypingSound()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopTyping();
        }
    }

    /// <summary>
    /// Clears the text, restores normalColor, stops the typing sound and hides the panel. It does
    /// not stop a running subtitle routine.
    /// </summary>
    public void Hide()
    {
        StopTypingSound();

        IsShowing = false;

        if (subtitleText != null)
        {
            subtitleText.text = "";
            subtitleText.color = normalColor;
        }

        if (subtitlePanel != null)
        {
            subtitlePanel.SetActive(false);
        }
    }
}
