/// <summary>
/// Names the inventory items; None, first, is the default value.
/// </summary>
public enum InventoryItemType
{
    None,
    PlushRabbit,
    PrayerBook,
    VHSTape,
    Basketball,
    FamilyPhoto,
    NurseryKey,
    ChildDrawing
}
