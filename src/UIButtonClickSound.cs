/*
 * Adds a click sound to the Button on the same GameObject by sending each click to
 * AudioManager.Instance. No listener is added if there is no Button, and no sound plays if there
 * is no manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonClickSound : MonoBehaviour
{
    private Button button;

    private void Awake()
    {
        button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(PlayClick);
        }
    }

    private void PlayClick()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayButtonClick();
        }
    }
}
