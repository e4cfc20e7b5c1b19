/// <summary>
/// Game flow events (range 500-599).
/// </summary>
public enum GlobalEvent
{
    ON_GO_HOME = 500,
    ON_GAME_RESUME,
}
