/*
 * Shows at most one of five manually assigned spirit objects, chosen by selectedSpirit, and
 * deactivates the rest. ShowSelectedSpirit hides every slot first, then turns on the one that
 * matches the enum. None matches no branch, so all slots stay hidden. It runs on Start, on
 * inspector edits through OnValidate, and whenever another component sets selectedSpirit and calls
 * it.
 */
using UnityEngine;

public class TVSpiritSwitcher : MonoBehaviour
{
    public enum SpiritType
    {
        None,
        Timmy,
        Eliza,
        Steve,
        Sarah,
        Demon
    }

    [Header("Choose One")]
    public SpiritType selectedSpirit;

    [Header("Manual Spirit Slots")]
    public GameObject timmySpirit;
    public GameObject elizaSpirit;
    public GameObject steveSpirit;
    public GameObject sarahSpirit;
    public GameObject demonSpirit;

    private void Start()
    {
        ShowSelectedSpirit();
    }

    private void OnValidate()
    {
        ShowSelectedSpirit();
    }

    /// <summary>
    /// Public so a controller can assign selectedSpirit and then call this. Null slots are skipped
    /// when hiding and showing, so an unassigned spirit simply never appears.
    /// </summary>
    public void ShowSelectedSpirit()
    {
        HideAllSpirits();

        if (selectedSpirit == SpiritType.Timmy)
        {
            ShowSpirit(timmySpirit);
        }
        else if (selectedSpirit == SpiritType.Eliza)
        {
            ShowSpirit(elizaSpirit);
        }
        else if (selectedSpirit == SpiritType.Steve)
        {
            ShowSpirit(steveSpirit);
        }
        else if (selectedSpirit == SpiritType.Sarah)
        {
            ShowSpirit(sarahSpirit);
        }
        else if (selectedSpirit == SpiritType.Demon)
        {
            ShowSpirit(demonSpirit);
        }
    }

    private void HideAllSpirits()
    {
        HideSpirit(timmySpirit);
        HideSpirit(elizaSpirit);
        HideSpirit(steveSpirit);
        HideSpirit(sarahSpirit);
        HideSpirit(demonSpirit);
    }

    private void ShowSpirit(GameObject spirit)
    {
        if (spirit != null)
        {
            spirit.SetActive(true);
        }
    }

    private void HideSpirit(GameObject spirit)
    {
        if (spirit != null)
        {
            spirit.SetActive(false);
        }
    }
}
