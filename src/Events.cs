/// <summary>
/// Pre-battle selection events (range 300-399).
/// </summary>
public enum Events
{
    CHARACTER_SELECTED = 300,
    PET_SELECTED,
    OWNED_PET_OPENED,
    OWNED_CHARACTER_OPENED,
    OWNED_CHARACTER_OPENED_UPGRADE_SUCCESS,
    EQUIP_WEAPON,
    SHOW_EQUPMENT_PANEL_PRE_BATTLE,
}
