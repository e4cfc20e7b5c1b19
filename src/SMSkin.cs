/*
 * Serializable skin entry holding an Id, a Name and an IsOwn flag.
 */
using System;

[Serializable]
public class SMSkin
{
	public int Id;

	public string Name;

	public bool IsOwn;
}
