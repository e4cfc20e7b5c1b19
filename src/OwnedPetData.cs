using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pets the player owns with their levels, saved as JSON in PrefData.OwnedPetData on every
/// change.
/// </summary>
[Serializable]
public class OwnedPetData
{
    public List<PetSimpleData> SimpleData = new List<PetSimpleData>();

    public bool IsOwnedPet(int id)
    {
        return SimpleData.Exists(p => p.ID == id);
    }

    /// <summary>
    /// A new pet starts at level 0; an owned one is left as it is.
    /// </summary>
    public void AddOwnPet(int id)
    {
        if (IsOwnedPet(id))
        {
            return;
        }
        SimpleData.Add(new PetSimpleData { ID = id, CurrentLevel = 0 });
        Save();
    }

    public void UpdateOwnPet(int id, int level)
    {
        var pet = SimpleData.Find(p => p.ID == id);
        if (pet == null)
        {
            return;
        }
        pet.CurrentLevel = level;
        Save();
    }

    void Save()
    {
        PrefData.OwnedPetData = JsonUtility.ToJson(this);
    }
}

[Serializable]
public class PetSimpleData
{
    public int ID;
    public int CurrentLevel;
}
