using System;

// The game's own enums, with the values its code names. Where the number matters the order
// follows that use (noted on each).

[Flags]
public enum BarrelRewardType
{
    Enemy = 1,
    Coin = 2,
    Material = 4,
    HPPotion = 8
}

public enum BarrelType
{
    Chest,
    BOX,
    BARREL1,
    BARREL2,
    BARREL3
}

public enum BossEventType
{
    NONE,
    Halloween
}

public enum BossState
{
    RUNNING,
    DEAD,
    ATTACKING,
    IDLE,
    HIT
}

public enum BuffDebuffScope
{
}

public enum BuffDebuffType
{
    FREEZE,
    BURN,
    BLEEDING,
    SLOW,
    STUN,
    SHIELD,
    HEAL,
    SPEED
}

public enum CoinGemType
{
    Coin,
    Gem
}

/// <summary>
/// 0-4 index the five coin tiers.
/// </summary>
public enum CoinType
{
    BRONZE,
    SILVER,
    GOLD,
    PLATINUM,
    CRYSTAL
}

/// <summary>
/// The plain hit must be 0: a new DamageTextType[n] stands for n plain hits.
/// </summary>
public enum DamageTextType
{
    Normal,
    Crit,
    Passive
}

public enum DoorState
{
    Close,
    Show
}

public enum DropItemType
{
    MATERIAL,
    COIN,
    HP,
    MINIMODE_ITEM
}

/// <summary>
/// The int value indexes 3-entry arrays (mission amounts, mode buttons, stage sprites).
/// </summary>
public enum EnemyMode
{
    Ease = 0,
    Hard = 1,
    Hell = 2
}

public enum EnemyType
{
    NORMAL,
    MINIBOSS
}

/// <summary>
/// Names equal EnemyInfor.SID and the enemy prefab names (matched through ToString()).
/// </summary>
public enum EnemyTypeID
{
    E0,
    E1,
    E1X,
    E2,
    E3,
    E4,
    E5,
    E6,
    E7,
    E8,
    E9,
    E11,
    E12,
    E13,
    E14,
    E15,
    E16,
    E17,
    E18,
    E19,
    E20,
    E31,
    E32,
    E33,
    E35,
    E36,
    E38,
    E39,
    E40,
    E41,
    E42,
    E48,
    E49,
    E51,
    E52,
    E53,
    E55
}

public enum GameMode
{
    NormalMode,
    SpecialMode,
    MiniMode,
    Tutorial
}

public enum GameState
{
    Init,
    LoadingGame,
    Ready,
    None,
    HomeUIs,
    Playing,
    Pausing,
    Reviving,
    GameOver,
    Win,
    WinGame
}

public enum GateType
{
    Finish,
    ChangeArea,
    AutoTranferArea
}

public enum HPType
{
}

public enum InGameChestType
{
    Type1,
    Type2,
    Type3
}

public enum IngameRewardType
{
    Coin,
    WoodenBox,
    IronBox,
    GoldBox,
    HPPotion,
    Gift
}

/// <summary>
/// The ints index the tabs; the names equal SpellInfo.SpellType's (converted with Enum.Parse).
/// </summary>
public enum InventoryPageType
{
    Sword = 0,
    Hero = 1,
    Pet = 2
}

[Flags]
public enum KindZone
{
    None = 0,
    Forest = 1,
    FrozenRiver = 2,
    IcyCave = 4,
    SandKingdom = 8
}

public enum MailType
{
    Gift,
    Notice
}

public enum MapDecoType
{
    DecoBackObj
}

public enum MapGateType
{
}

public enum MapPlatformType
{
}

public enum MapType
{
    NORMAL,
    DEFAULT,
    BOSS,
    DEFEND,
    MINIMODE_MATRIX,
    MINIMODE_DEFEND,
    MINIMODE_JUMP
}

/// <summary>
/// Owned materials are sorted by the int value; S, A and B are 1, 2 and 3 as in their grade text.
/// </summary>
public enum MaterialType
{
    P,
    S,
    A,
    B
}

public enum MiniModeTargetItem
{
    TYPE1,
    TYPE2,
    TYPE3
}

/// <summary>
/// The int value indexes the mini-mode dialog list.
/// </summary>
public enum MiniModeType
{
    DEFEND,
    MATRIX,
    JUMPQUEST,
    BOSS_RUSH,
    PREVIEW
}

public enum OwnerBulletType
{
}

public enum PlayerActionState
{
    IDLING,
    RUNNING,
    JUMPINGUP,
    JUMPINGDOWN,
    LANDING,
    ATTACKING
}

public enum RewardType
{
    CHEST,
    EGG,
    MATERIAL,
    COIN,
    GEM,
    SWORD,
    MULTI_COIN,
    MULTI_DROP_RATE_S
}

/// <summary>
/// Cast to int to index the chest frames.
/// </summary>
public enum SMChestType
{
    Free,
    Normal,
    Rare,
    Epic
}

public enum SMCurreny
{
    Coin,
    Diamond,
    IAP,
    CSpells
}

public enum SMEventType
{
}

public enum SMMissionType
{
    Collection,
    Kill,
    Discovery,
    Coin
}

public enum SMScene
{
    None,
    Home,
    Shop,
    Hero,
    Pet,
    Sword,
    MaterialBag,
    Ingame,
    Rate,
    Revive,
    Win
}

public enum SMTargetType
{
    CHARACTER,
    GRUMMY_BEAR
}

public enum ScreenRatio
{
    Ratio4x3,
    Ratio16x9,
    Ratio18x9,
    Ratio19x9
}

public enum SlotInfo
{
    LEFT,
    RIGHT
}

public enum SwordEffectType
{
    S7
}

public enum SwordSkin
{
    SWORD_S1_BASIC
}

public enum TutorialStep
{
    DirectMailBox,
    DirectBag,
    CraftBommerang
}

public enum TutorialType
{
    Move,
    Attack1,
    Attack2,
    Jump,
    End
}

public enum UpgradeValueType
{
}

public enum WeaponPassiveType
{
}

public enum WeaponUnlockType
{
    Craft,
    ComingSoon
}

/// <summary>
/// Zones are 1-based: cast from the zone int and back.
/// </summary>
public enum ZoneName
{
    None = 0,
    Forest = 1,
    FrozenRiver = 2,
    IcyCave = 3,
    SandKingdom = 4
}
