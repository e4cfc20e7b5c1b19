public static class Const
{
    /// <summary>
    /// Material bag events, cast to int (range 100-109). The three spell values are shared with
    /// KeyValue.SpellHero/SpellSword/SpellPet, the keys the spell counters listen on.
    /// </summary>
    public enum Event
    {
        OnExtractMaterial = 100,
        OnMaterialExtract = 101,
        OnHeroSpellsChange = 102,
        OnSewordSpellsChange = 103,
        OnPetSpellsChange = 104,
    }
}
