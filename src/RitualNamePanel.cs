/*
 * A panel for naming one RitualNameSlot. Open stores the slot, shows the panel and loads the
 * slot's current name into the input field. ConfirmName writes the field back and plays the
 * placement sound before hiding. Start hides the panel at scene start.
 */
using TMPro;
using UnityEngine;

public class RitualNamePanel : MonoBehaviour
{
    public TMP_InputField nameInput;

    private RitualNameSlot currentSlot;

    void Start()
    {
        Close();
    }

    public void Open(RitualNameSlot slot)
    {
        currentSlot = slot;

        gameObject.SetActive(true);

        if (nameInput != null)
        {
            nameInput.text = currentSlot.enteredName;
            nameInput.ActivateInputField();
        }
    }

    public void ConfirmName()
    {
        // Confirming before any Open has set a slot only closes the panel.
        if (currentSlot == null)
        {
            Close();
            return;
        }

        if (nameInput != null)
        {
            currentSlot.SetName(nameInput.text);
        }

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayRitualPartPlaced();
        }

        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
