using UnityEngine;

/// <summary>
/// Pet catalogue, loaded from Resources "Data/PetData".
/// </summary>
public class GPetData : ScriptableObject
{
    public GListPetData ListData = new GListPetData();
}
