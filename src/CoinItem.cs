using UnityEngine;

/// <summary>
/// A dropped coin of one tier. Bonus coins come from the weapon's coin passive.
/// </summary>
public class CoinItem : DropItem
{
    public CoinType CoinType;

    public bool IsBonusCoin { get; set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        Type = DropItemType.COIN;
        IsBonusCoin = false;
    }
}
