/*
 * Makes a button act as an inventory slot. A click reports the slot's item type and the slot
 * itself to InventoryManager, which calls SetSelected to toggle the highlight frame. The slot
 * starts unhighlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlotUI : MonoBehaviour
{
    public InventoryItemType itemType;

    public GameObject selectedFrame;

    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(SelectThisItem);
        }

        SetSelected(false);
    }

    void SelectThisItem()
    {
        if (InventoryManager.Instance != null)
        {
            InventoryManager.Instance.SelectItem(itemType, this);
        }
    }

    public void SetSelected(bool isSelected)
    {
        if (selectedFrame != null)
        {
            selectedFrame.SetActive(isSelected);
        }
    }
}
