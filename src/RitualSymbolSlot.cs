/*
 * Holds the ritual symbol. A click on this object opens the symbol panel, SetSymbol records the
 * choice in selectedSymbol and spawns its prefab, and ClearSlot resets both. Clicks are detected
 * by a raycast each frame rather than by mouse events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RitualSymbolSlot : MonoBehaviour
{
    public RitualSymbolType selectedSymbol = RitualSymbolType.None;

    public RitualSymbolPanel symbolPanel;

    public Transform symbolSpawnPoint;

    public GameObject sunPrefab;
    public GameObject closedDoorPrefab;
    public GameObject eyePrefab;
    public GameObject spiralPrefab;
    public GameObject moonPrefab;
    public GameObject crossPrefab;
    public GameObject trianglePrefab;
    public GameObject handPrefab;

    private GameObject spawnedSymbol;

    /// <summary>
    /// Cached once in Start; if no main camera exists then, the slot never opens.
    /// </summary>
    private Camera mainCamera;

    private void Start()
    {
        mainCamera = Camera.main;
    }

    /// <summary>
    /// On a left-click not over UI, casts a ray from the camera through the cursor. The panel opens
    /// only when the nearest collider hit belongs to this object, so anything in front of the slot
    /// blocks the click.
    /// </summary>
    private void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (EventSystem.current != null &&
            EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (mainCamera == null)
        {
            return;
        }

        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject == gameObject)
            {
                OpenPanel();
            }
        }
    }

    private void OpenPanel()
    {
        if (symbolPanel != null)
        {
            symbolPanel.Open(this);
        }
    }

    public void SetSymbol(RitualSymbolType symbol)
    {
        selectedSymbol = symbol;
        SpawnSymbol();
    }

    /// <summary>
    /// Replaces any earlier visual with the prefab for selectedSymbol, placed and rotated like the
    /// spawn point (or the slot when none is set) and parented to it. None or an unassigned prefab
    /// leaves the slot without a visual.
    /// </summary>
    private void SpawnSymbol()
    {
        if (spawnedSymbol != null)
        {
            Destroy(spawnedSymbol);
        }

        GameObject prefab = GetPrefabForSymbol(selectedSymbol);

        if (prefab == null)
        {
            return;
        }

        Transform spawnPoint = symbolSpawnPoint;

        if (spawnPoint == null)
        {
            spawnPoint = transform;
        }

        spawnedSymbol = Instantiate(prefab, spawnPoint.position, spawnPoint.rotation);
        spawnedSymbol.transform.SetParent(spawnPoint);
    }

    public void ClearSlot()
    {
        selectedSymbol = RitualSymbolType.None;

        if (spawnedSymbol != null)
        {
            Destroy(spawnedSymbol);
            spawnedSymbol = null;
        }
    }

    /// <summary>
    /// Maps each symbol to its inspector prefab; None and any unlisted value return null.
    /// </summary>
    private GameObject GetPrefabForSymbol(RitualSymbolType symbol)
    {
        if (symbol == RitualSymbolType.Sun)
        {
            return sunPrefab;
        }

        if (symbol == RitualSymbolType.ClosedDoor)
        {
            return closedDoorPrefab;
        }

        if (symbol == RitualSymbolType.Eye)
        {
            return eyePrefab;
        }

        if (symbol == RitualSymbolType.Spiral)
        {
            return spiralPrefab;
        }

        if (symbol == RitualSymbolType.Moon)
        {
            return moonPrefab;
        }

        if (symbol == RitualSymbolType.Cross)
        {
            return crossPrefab;
        }

        if (symbol == RitualSymbolType.Triangle)
        {
            return trianglePrefab;
        }

        if (symbol == RitualSymbolType.Hand)
        {
            return handPrefab;
        }

        return null;
    }
}
