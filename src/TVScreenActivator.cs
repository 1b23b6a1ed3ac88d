/*
 * Turns a click on the TV screen into a ritual attempt by calling RitualController.ActivateRitual,
 * and ignores clicks that land on UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TVScreenActivator : MonoBehaviour
{
    public RitualController ritualController;

    private void OnMouseDown()
    {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (ritualController != null)
        {
            ritualController.ActivateRitual();
        }
    }
}
