using System;

/// <summary>
/// A skin's id and whether the player owns it.
/// </summary>
[Serializable]
public class SkinBaseInfo
{
    public int Id;
    public bool IsOwn;
}
