/// <summary>
/// Enemy events, cast to int (range 700-799). Global, so it wins over UnityEngine.EventType.
/// </summary>
public enum EventType
{
    EnemyDie = 700,
}
