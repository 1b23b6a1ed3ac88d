/*
 * Plays a one-shot ending. After a delay it stops the music, fades a full-screen image to black
 * and shows an end message panel. It then switches on a bad-TV effect with its sound, then shows a
 * no-signal object with its own sound, and finally loads the menu scene. StartFinalSequence
 * launches FinalRoutine, which runs these steps in order with timed waits between them, after
 * Start has put every piece into its hidden or off state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class FinalSequenceController : MonoBehaviour
{
    public Image fadeImage;

    public string menuSceneName = "MainMenuScene";

    public float delayBeforeFade = 1f;
    public float fadeDuration = 4f;
    public float endPanelDuration = 4f;
    public float badTVDuration = 3f;
    public float returnToMenuDelay = 5f;

    [TextArea]
    public string endMessage = "ИРВЕЛАСУ ВСПОМНИЛ СВОЁ ИМЯ\n\nСИГНАЛ ОСВОБОЖДЁН";

    public BadTVEffect badTVEffect;

    public GameObject noSignalObject;
    public Image noSignalImage;

    public GameObject endPanel;
    public TextMeshProUGUI endText;

    /// <summary>
    /// Set on the first StartFinalSequence call, so later calls cannot start a second, overlapping
    /// routine.
    /// </summary>
    private bool started = false;

    void Start()
    {
        if (fadeImage != null)
        {
            Color color = fadeImage.color;
            color.a = 0f;
            fadeImage.color = color;
            // The overlay starts transparent, inactive and ignored by raycasts, so it never
            // catches UI clicks.
            fadeImage.raycastTarget = false;
            fadeImage.gameObject.SetActive(false);
        }

        SetBadTV(false);

        if (noSignalObject != null)
        {
            noSignalObject.SetActive(false);
        }

        if (endPanel != null)
        {
            endPanel.SetActive(false);
        }
    }

    public void StartFinalSequence()
    {
        if (started)
        {
            return;
        }

        started = true;
        StartCoroutine(FinalRoutine());
    }

    IEnumerator FinalRoutine()
    {
        // WaitForSeconds uses scaled time, so these waits do not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(delayBeforeFade);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopMusic();
        }

        if (fadeImage != null)
        {
            fadeImage.gameObject.SetActive(true);
            fadeImage.raycastTarget = false;
        }

        yield return StartCoroutine(FadeToBlack());

        ShowEndPanel();
        yield return new WaitForSeconds(endPanelDuration);

        HideEndPanel();

        SetBadTV(true);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StartBadTV();
        }

        yield return new WaitForSeconds(badTVDuration);

        ShowNoSignal();

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopBadTV();
            AudioManager.Instance.PlayNoSignal();
        }

        // Waits one frame, so the no-signal object appears while the bad-TV effect is still on,
        // before the effect is switched off.
        yield return null;
        SetBadTV(false);

        // Дать игроку увидеть сообщение, а затем вернуться в меню
        yield return new WaitForSeconds(returnToMenuDelay);
        ReturnToMainMenu();
    }

    IEnumerator FadeToBlack()
    {
        if (fadeImage == null)
        {
            yield break;
        }

        float timer = 0f;

        // Alpha follows elapsed time over duration. With fadeDuration 4 and 0.5-second frames,
        // alpha goes 0.125, 0.25 and so on. If fadeDuration is 0 or less, the loop is skipped.
        while (timer < fadeDuration)
        {
            timer += Time.deltaTime;
            float progress = timer / fadeDuration;

            Color color = fadeImage.color;
            color.a = progress;
            fadeImage.color = color;

            yield return null;
        }

        // Forces full opacity, since the last frame's progress usually overshoots 1 or the loop
        // may not have run at all.
        Color finalColor = fadeImage.color;
        finalColor.a = 1f;
        fadeImage.color = finalColor;
    }

    void SetBadTV(bool isOn)
    {
        if (badTVEffect != null)
        {
            badTVEffect.on = isOn;
        }
    }

    void ShowEndPanel()
    {
        if (endPanel != null)
        {
            endPanel.SetActive(true);
        }

        if (endText != null)
        {
            endText.text = endMessage;
        }
    }

    void HideEndPanel()
    {
        if (endPanel != null)
        {
            endPanel.SetActive(false);
        }
    }

    void ShowNoSignal()
    {
        if (noSignalObject != null)
        {
            noSignalObject.SetActive(true);
        }
    }

    void ReturnToMainMenu()
    {
        // Time scale persists across scene loads, so it is reset here to keep the menu from
        // opening frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(menuSceneName);
    }
}
