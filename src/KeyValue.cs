/// <summary>
/// Currency counter keys, cast to int. The spell values equal Const.Event.On*SpellsChange.
/// </summary>
public enum KeyValue
{
    Coin = 110,
    Gem = 111,
    SpellHero = (int)Const.Event.OnHeroSpellsChange,
    SpellSword = (int)Const.Event.OnSewordSpellsChange,
    SpellPet = (int)Const.Event.OnPetSpellsChange,
}
