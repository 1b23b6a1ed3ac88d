/*
 * Holds the name entered for the ritual. Clicking the slot opens the name panel for this slot, and
 * SetName or ClearSlot update enteredName along with the 3D text that shows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class RitualNameSlot : MonoBehaviour
{
    public RitualNamePanel namePanel;
    public TextMeshPro nameText;

    public string enteredName = "";

    private void Start()
    {
        RefreshVisual();
    }

    private void OnMouseDown()
    {
        if (EventSystem.current != null &&
            EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (namePanel != null)
        {
            namePanel.Open(this);
        }
    }

    public void SetName(string newName)
    {
        enteredName = newName;
        RefreshVisual();
    }

    public void ClearSlot()
    {
        enteredName = "";
        RefreshVisual();
    }

    private void RefreshVisual()
    {
        if (nameText == null)
        {
            return;
        }

        // Whitespace-only names display as empty text.
        if (string.IsNullOrWhiteSpace(enteredName))
        {
            nameText.text = "";
            return;
        }

        nameText.text = enteredName;
    }
}
