/*
 * Shows an inspection view for the selected inventory item. A button appears when an item is
 * selected; opening it looks up the item's entry, fills the name and description texts and spawns
 * the item's model under a spawn point. While the panel is open, a left-button drag that starts
 * inside the rotate area turns the model about world axes. Spawning and closing both destroy the
 * previous model first, so only one exists at a time.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspection entry for one item. GetItemData returns the first entry in itemData whose itemType
/// matches.
/// </summary>
[Serializable]
public class InventoryInspectItemData
{
    public InventoryItemType itemType;

    public string itemName;
    [TextArea]
    public string description;

    public GameObject modelPrefab;

    /// <summary>
    /// Euler angles applied as the model's local rotation under the spawn point; modelScale becomes
    /// a uniform local scale.
    /// </summary>
    public Vector3 modelRotation;
    public float modelScale = 1f;
}

public class InventoryInspectUI : MonoBehaviour
{
    public GameObject inspectButton;

    public GameObject inspectPanel;

    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI descriptionText;

    public Transform modelSpawnPoint;

    public RectTransform rotateArea;

    public Canvas canvas;

    public float rotationSpeed = 0.4f;

    public InventoryInspectItemData[] itemData;

    private InventoryItemType selectedItem = InventoryItemType.None;
    private GameObject currentModel;

    private bool isDragging = false;
    private Vector3 lastMousePosition;

    void Start()
    {
        HideInspectButton();
        CloseInspectPanel();
    }

    void Update()
    {
        if (inspectPanel == null)
        {
            return;
        }

        if (!inspectPanel.activeSelf)
        {
            return;
        }

        if (currentModel == null)
        {
            return;
        }

        // A drag can only begin on the press frame and inside the rotate area, so clicks elsewhere
        // on the panel do not spin the model.
        if (Input.GetMouseButtonDown(0))
        {
            if (CanStartDrag())
            {
                isDragging = true;
                lastMousePosition = Input.mousePosition;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }

        if (isDragging)
        {
            // Each frame's mouse movement is multiplied by rotationSpeed. Moving 10 pixels right
            // at speed 0.4 turns the model -4 degrees about world up, and vertical movement turns
            // it about world right.
            Vector3 delta = Input.mousePosition - lastMousePosition;

            currentModel.transform.Rotate(
                Vector3.up,
                -delta.x * rotationSpeed,
                Space.World
            );

            currentModel.transform.Rotate(
                Vector3.right,
                delta.y * rotationSpeed,
                Space.World
            );

            lastMousePosition = Input.mousePosition;
        }
    }

    public void ShowInspectButton(InventoryItemType itemType)
    {
        selectedItem = itemType;

        if (inspectButton != null)
        {
            // Passing None hides the button instead of showing it.
            inspectButton.SetActive(itemType != InventoryItemType.None);
        }
    }

    public void HideInspectButton()
    {
        selectedItem = InventoryItemType.None;

        if (inspectButton != null)
        {
            inspectButton.SetActive(false);
        }
    }

    public void OpenSelectedItem()
    {
        if (selectedItem == InventoryItemType.None)
        {
            return;
        }

        InventoryInspectItemData data = GetItemData(selectedItem);

        // An item with no entry in itemData leaves the panel closed.
        if (data == null)
        {
            return;
        }

        OpenInspectPanel(data);
    }

    public void CloseInspectPanel()
    {
        if (inspectPanel != null)
        {
            inspectPanel.SetActive(false);
        }

        ClearModel();
    }

    void OpenInspectPanel(InventoryInspectItemData data)
    {
        if (inspectPanel != null)
        {
            inspectPanel.SetActive(true);
        }

        if (itemNameText != null)
        {
            itemNameText.text = data.itemName;
        }

        if (descriptionText != null)
        {
            descriptionText.text = data.description;
        }

        SpawnModel(data);
    }

    void SpawnModel(InventoryInspectItemData data)
    {
        ClearModel();

        if (data.modelPrefab == null)
        {
            return;
        }

        if (modelSpawnPoint == null)
        {
            return;
        }

        // After parenting, the local position is zeroed so the model sits on the spawn point, and
        // the entry's rotation replaces the spawn point's rotation.
        currentModel = Instantiate(
            data.modelPrefab,
            modelSpawnPoint.position,
            modelSpawnPoint.rotation
        );

        currentModel.transform.SetParent(modelSpawnPoint);
        currentModel.transform.localPosition = Vector3.zero;
        currentModel.transform.localRotation = Quaternion.Euler(data.modelRotation);
        currentModel.transform.localScale = Vector3.one * data.modelScale;
    }

    void ClearModel()
    {
        if (currentModel != null)
        {
            // Destroy takes effect at the end of the frame, so the reference is cleared at once.
            Destroy(currentModel);
            currentModel = null;
        }

        // Reset so a newly spawned model does not inherit a drag that was in progress.
        isDragging = false;
    }

    InventoryInspectItemData GetItemData(InventoryItemType itemType)
    {
        for (int i = 0; i < itemData.Length; i++)
        {
            if (itemData[i].itemType == itemType)
            {
                return itemData[i];
            }
        }

        return null;
    }

    bool CanStartDrag()
    {
        if (rotateArea == null)
        {
            return true;
        }

        Camera cam = null;

        // A screen-space overlay canvas needs a null camera for the point test; the other render
        // modes need the canvas camera.
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            cam = canvas.worldCamera;
        }

        return RectTransformUtility.RectangleContainsScreenPoint(
            rotateArea,
            Input.mousePosition,
            cam
        );
    }
}
