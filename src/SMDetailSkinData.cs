/*
 * Serializable list of SMSkin entries; the list starts empty, not null.
 */
using System.Collections.Generic;

[System.Serializable]
public class SMDetailSkinData
{
	public List<SMSkin> ListSkin = new List<SMSkin>();
}
