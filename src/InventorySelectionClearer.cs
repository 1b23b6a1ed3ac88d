using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clears the inventory selection on a left click that lands on neither UI nor an object in
/// ignoreLayers.
/// </summary>
public class InventorySelectionClearer : MonoBehaviour
{
    public Camera mainCamera;

    // Слои тех кнопок, клики по которым НЕ должны
    // сбрасывать выбранный предмет.
    public LayerMask ignoreLayers;

    void Start()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (InventoryManager.Instance == null)
        {
            return;
        }

        if (!InventoryManager.Instance.HasSelectedItem())
        {
            return;
        }

        // Если клик был по UI — ничего не сбрасываем.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        // Если клик был по игнорируемому объекту,
        // то выбранный предмет НЕ сбрасываем.
        if (ClickedOnIgnoredObject())
        {
            return;
        }

        // Во всех остальных случаях — сбрасываем выбор.
        InventoryManager.Instance.ClearSelection();
    }

    bool ClickedOnIgnoredObject()
    {
        if (mainCamera == null)
        {
            return false;
        }

        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // Only the nearest collider hit counts; a click on empty space hits nothing and clears the
        // selection.
        if (Physics.Raycast(ray, out hit))
        {
            GameObject hitObject = hit.collider.gameObject;

            // Проверяем маску слоёв: если у объекта
            // его слой входит в ignoreLayers — считаем,
            // что это “запретный” источник сброса.
            int layerMask = 1 << hitObject.layer;

            if ((ignoreLayers.value & layerMask) != 0)
            {
                return true;
            }
        }

        return false;
    }
}
