/*
 * Tracks the selected inventory item and its slot through a static instance. It keeps the slot
 * highlight and the inspect button in step with every selection change.
 */
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance;

    public InventoryInspectUI inspectUI;

    public InventoryItemType SelectedItem { get; private set; }

    private InventorySlotUI selectedSlot;

    void Awake()
    {
        // The most recent Awake sets the instance.
        Instance = this;
        SelectedItem = InventoryItemType.None;
    }

    public void SelectItem(InventoryItemType itemType, InventorySlotUI slot)
    {
        SelectedItem = itemType;

        // The previous slot is un-highlighted first, so reselecting the same slot still leaves it
        // highlighted.
        if (selectedSlot != null)
        {
            selectedSlot.SetSelected(false);
        }

        selectedSlot = slot;

        if (selectedSlot != null)
        {
            selectedSlot.SetSelected(true);
        }

        if (inspectUI != null)
        {
            inspectUI.ShowInspectButton(itemType);
        }
    }

    public void ClearSelection()
    {
        SelectedItem = InventoryItemType.None;

        if (selectedSlot != null)
        {
            selectedSlot.SetSelected(false);
            selectedSlot = null;
        }

        if (inspectUI != null)
        {
            inspectUI.HideInspectButton();
        }
    }

    public bool HasSelectedItem()
    {
        return SelectedItem != InventoryItemType.None;
    }
}
