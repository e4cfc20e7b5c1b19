/// <summary>
/// In-level event ids (range 200-299). Plain int constants, so Dispatch&lt;int&gt;(EventID.X, ...)
/// takes them as its key.
/// </summary>
public static class EventID
{
    public const int OnBossDead = 200;
    public const int OnMBossDeadSpawnSword = 201;
    public const int MBH_OnUseWeapon = 202;
    public const int OnBossTakeDamage = 203;
    public const int ENEMY_ON_DAMAGED_BY_PLAYER = 204;
    public const int MONSTER_KILLED = 205;
    public const int BOOST_COIN = 206;
    public const int EndAttack = 207;
    public const int HP_Low10 = 208;
    public const int HP_Low60 = 209;
    public const int PlayerHPChange = 210;
    public const int PlayerLanding = 211;
    public const int PlayerStartJump = 212;
    public const int UpdateItem = 213;
    public const int ON_LEVEL_SELECTED_CHANGE = 214;
    public const int ON_TICKET_TIME_UPDATED = 217;
}
