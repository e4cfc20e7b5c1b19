/*
 * Holds serialized skin, weapon and pack bonus tables and looks entries up by ID. Skin and pack
 * lookups return null when nothing matches; weapon lookups turn a level into one value.
 */
using System;

[Serializable]
public class OldDataReturn
{
	public BaseReturn[] SkinBonus;

	public BaseReturn[] WeaponBonus;

	public PackReturn[] PackBonus;

	public int[] SkinReturn(int id)
	{
		BaseReturn baseReturn = Array.Find(SkinBonus, (BaseReturn i) => i.ID == id);
		return (baseReturn != null) ? baseReturn.Value : null;
	}

	public int WeaponReturn(int id, int level)
	{
		BaseReturn baseReturn = Array.Find(WeaponBonus, (BaseReturn i) => i.ID == id);
		if (baseReturn == null || level < 0)
		{
			return 0;
		}
		// Levels past the end reuse the last value: with Value {5, 10, 20}, level 7 gives 20 and
		// level 1 gives 10.
		return (level >= baseReturn.Value.Length) ? baseReturn.Value[baseReturn.Value.Length - 1] : baseReturn.Value[level];
	}

	public PackReturn PackReturn(string id)
	{
		return Array.Find(PackBonus, (PackReturn i) => i.PackID.Equals(id));
	}
}
