/*
 * Confirmation dialog for leaving to the menu: asking shows the panel, cancelling hides it, and
 * confirming loads the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseExitToMenuUI : MonoBehaviour
{
    public GameObject confirmPanel;

    public string menuSceneName = "MainMenuScene";

    void Start()
    {
        HideConfirmPanel();
    }

    public void AskExitToMenu()
    {
        if (confirmPanel != null)
        {
            confirmPanel.SetActive(true);
        }
    }

    public void ConfirmExitToMenu()
    {
        // A time scale of 0 would carry over into the menu scene, so it is restored before
        // loading.
        Time.timeScale = 1f;
        SceneManager.LoadScene(menuSceneName);
    }

    public void CancelExitToMenu()
    {
        HideConfirmPanel();
    }

    void HideConfirmPanel()
    {
        if (confirmPanel != null)
        {
            confirmPanel.SetActive(false);
        }
    }
}
