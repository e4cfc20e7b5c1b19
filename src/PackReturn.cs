/*
 * Serializable pack record whose constructor sets PackID, MatID, Quantity and WSpell together.
 */
using System;

[Serializable]
public class PackReturn
{
	public string PackID;

	public string MatID;

	public int Quantity;

	public int WSpell;

	public PackReturn(string packid, string matid, int quantity, int wspell)
	{
		PackID = packid;
		MatID = matid;
		Quantity = quantity;
		WSpell = wspell;
	}
}
