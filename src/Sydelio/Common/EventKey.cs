namespace Sydelio.Common
{
    /// <summary>
    /// Home and data events. EventDispatcher keys every set by its int, so each set keeps its own
    /// range (this one 0-99).
    /// </summary>
    public enum EventKey
    {
        OnHeroLevelUp = 0,
        OnUpdateAchievement = 1,
        OnUpdateMap = 2,
        OnCraftPet = 3,
        OnUpgradePet = 4,
        OnGotNewMessage = 5,
        OnCraftNewSword = 6,
        OnNewWeaponSkinUnlocked = 7,
        UpdateMapCompleted = 8,
        OnUpgradeWeapon = 9,
        OnChangeGemCoin = 10,
        OnRateStars = 11,
        OnButtonStepClicked = 12,
        OnUnlockNewHero = 14,
        OnChangedWeaponSkin = 15,
    }
}
