/// <summary>
/// Pre-battle selection events (range 300-399).
/// </summary>
public enum Events
{
    CHARACTER_SELECTED = 300,
    PET_SELECTED,
}
