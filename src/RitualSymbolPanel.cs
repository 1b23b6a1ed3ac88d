/*
 * A panel for choosing one of eight symbols for a RitualSymbolSlot. Open stores the slot, clears
 * the choice and shows the panel. Each public Select method routes through SelectSymbol, which
 * records the choice and redraws the highlight frames. ConfirmSelection writes the choice to the
 * slot, plays the placement sound and closes. Start hides the panel at scene start.
 */
using UnityEngine;

public class RitualSymbolPanel : MonoBehaviour
{
    public GameObject sunFrame;
    public GameObject closedDoorFrame;
    public GameObject eyeFrame;
    public GameObject spiralFrame;
    public GameObject moonFrame;
    public GameObject crossFrame;
    public GameObject triangleFrame;
    public GameObject handFrame;

    private RitualSymbolSlot currentSlot;
    private RitualSymbolType selectedSymbol;

    void Start()
    {
        Close();
    }

    public void Open(RitualSymbolSlot slot)
    {
        currentSlot = slot;
        // Resetting to None means a choice from an earlier opening never carries over, so all
        // frames start unhighlighted.
        selectedSymbol = RitualSymbolType.None;

        RefreshSelection();

        gameObject.SetActive(true);
    }

    public void SelectSun()
    {
        SelectSymbol(RitualSymbolType.Sun);
    }

    public void SelectClosedDoor()
    {
        SelectSymbol(RitualSymbolType.ClosedDoor);
    }

    public void SelectEye()
    {
        SelectSymbol(RitualSymbolType.Eye);
    }

    public void SelectSpiral()
    {
        SelectSymbol(RitualSymbolType.Spiral);
    }

    public void SelectMoon()
    {
        SelectSymbol(RitualSymbolType.Moon);
    }

    public void SelectCross()
    {
        SelectSymbol(RitualSymbolType.Cross);
    }

    public void SelectTriangle()
    {
        SelectSymbol(RitualSymbolType.Triangle);
    }

    public void SelectHand()
    {
        SelectSymbol(RitualSymbolType.Hand);
    }

    public void ConfirmSelection()
    {
        // With no symbol picked, confirming leaves the slot unchanged and plays no sound, but
        // still closes the panel.
        if (currentSlot != null && selectedSymbol != RitualSymbolType.None)
        {
            currentSlot.SetSymbol(selectedSymbol);

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlayRitualPartPlaced();
            }
        }

        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void SelectSymbol(RitualSymbolType symbol)
    {
        selectedSymbol = symbol;
        RefreshSelection();
    }

    /// <summary>
    /// At most one frame is shown, the one matching selectedSymbol; with None, every frame is
    /// hidden.
    /// </summary>
    private void RefreshSelection()
    {
        SetFrame(sunFrame, selectedSymbol == RitualSymbolType.Sun);
        SetFrame(closedDoorFrame, selectedSymbol == RitualSymbolType.ClosedDoor);
        SetFrame(eyeFrame, selectedSymbol == RitualSymbolType.Eye);
        SetFrame(spiralFrame, selectedSymbol == RitualSymbolType.Spiral);
        SetFrame(moonFrame, selectedSymbol == RitualSymbolType.Moon);
        SetFrame(crossFrame, selectedSymbol == RitualSymbolType.Cross);
        SetFrame(triangleFrame, selectedSymbol == RitualSymbolType.Triangle);
        SetFrame(handFrame, selectedSymbol == RitualSymbolType.Hand);
    }

    private void SetFrame(GameObject frame, bool isActive)
    {
        // Frames left unassigned in the Inspector are skipped, so the panel still works with fewer
        // symbols wired up.
        if (frame != null)
        {
            frame.SetActive(isActive);
        }
    }
}
