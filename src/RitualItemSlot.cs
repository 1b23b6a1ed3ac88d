/*
 * Lets the player put the selected inventory item on an altar slot by clicking it. The item type
 * is recorded in placedItem, a matching prefab is spawned as its visual, and the inventory
 * selection is cleared. RitualController reads placedItem when scoring and calls ClearSlot after a
 * success.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RitualItemSlot : MonoBehaviour
{
    public Transform itemSpawnPoint;

    public GameObject plushRabbitPrefab;
    public GameObject prayerBookPrefab;
    public GameObject vhsTapePrefab;
    public GameObject basketballPrefab;
    public GameObject familyPhotoPrefab;
    public GameObject nurseryKeyPrefab;
    public GameObject childDrawingPrefab;

    public Vector3 spawnedItemRotation;

    public InventoryItemType placedItem = InventoryItemType.None;

    private GameObject spawnedItem;

    /// <summary>
    /// Clicks that land on UI are ignored, so clicking an interface element over the slot does not
    /// place an item.
    /// </summary>
    private void OnMouseDown()
    {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        PlaceSelectedItem();
    }

    private void PlaceSelectedItem()
    {
        if (InventoryManager.Instance == null)
        {
            return;
        }

        // Clicking with nothing selected leaves the current item in place.
        if (!InventoryManager.Instance.HasSelectedItem())
        {
            return;
        }

        // A new item replaces the previous one; the inventory selection is cleared after the
        // visual is spawned.
        placedItem = InventoryManager.Instance.SelectedItem;
        SpawnItem();
        InventoryManager.Instance.ClearSelection();

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayRitualPartPlaced();
        }
    }

    /// <summary>
    /// Destroys any earlier visual, then spawns the prefab at the spawn point (or the slot itself)
    /// with the fixed Euler rotation and parents it there. An item with no prefab keeps placedItem
    /// set but shows nothing.
    /// </summary>
    private void SpawnItem()
    {
        if (spawnedItem != null)
        {
            Destroy(spawnedItem);
        }

        GameObject prefab = GetPrefabForItem(placedItem);

        if (prefab == null)
        {
            return;
        }

        Transform spawnPoint = itemSpawnPoint;

        if (spawnPoint == null)
        {
            spawnPoint = transform;
        }

        Quaternion spawnRotation = Quaternion.Euler(spawnedItemRotation);

        spawnedItem = Instantiate(prefab, spawnPoint.position, spawnRotation);
        // Parenting after spawning keeps the world position and rotation and makes the visual
        // follow the spawn point.
        spawnedItem.transform.SetParent(spawnPoint);
    }

    public void ClearSlot()
    {
        placedItem = InventoryItemType.None;

        if (spawnedItem != null)
        {
            Destroy(spawnedItem);
            spawnedItem = null;
        }
    }

    /// <summary>
    /// Maps each item type to its inspector prefab; None and any unlisted type return null.
    /// </summary>
    private GameObject GetPrefabForItem(InventoryItemType itemType)
    {
        if (itemType == InventoryItemType.PlushRabbit)
        {
            return plushRabbitPrefab;
        }

        if (itemType == InventoryItemType.PrayerBook)
        {
            return prayerBookPrefab;
        }

        if (itemType == InventoryItemType.VHSTape)
        {
            return vhsTapePrefab;
        }

        if (itemType == InventoryItemType.Basketball)
        {
            return basketballPrefab;
        }

        if (itemType == InventoryItemType.FamilyPhoto)
        {
            return familyPhotoPrefab;
        }

        if (itemType == InventoryItemType.NurseryKey)
        {
            return nurseryKeyPrefab;
        }

        if (itemType == InventoryItemType.ChildDrawing)
        {
            return childDrawingPrefab;
        }

        return null;
    }
}
