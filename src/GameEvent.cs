/// <summary>
/// Sword and pet list events (range 400-499).
/// </summary>
public enum GameEvent
{
    OnSwordSelectChange = 400,
    OnPetSelectChange,
}
