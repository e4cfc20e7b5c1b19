using System;

/// <summary>
/// A material named by id in shop pack data.
/// </summary>
[Serializable]
public class MaterialResource
{
    public string id;
}
