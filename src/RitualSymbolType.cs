/// <summary>
/// Names the ritual symbols; None, first, is the default value.
/// </summary>
public enum RitualSymbolType
{
    None,
    Sun,
    ClosedDoor,
    Eye,
    Spiral,
    Moon,
    Cross,
    Triangle,
    Hand
}
