/*
 * Holds the material catalogue and finds materials by Id. LoadData must run before the grade and
 * zone lists are read, because those lists are filled only by it. The two MaterialsIntersect
 * overloads filter either a given list or the whole catalogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Material catalogue. LoadData sorts Datas into the grade and zone lists.
/// </summary>
public class GMaterialData : ScriptableObject
{
    public List<MaterialInfor> Datas = new List<MaterialInfor>();

    /// <summary>
    /// NonSerialized, so these lists are not stored in the asset and stay empty until LoadData
    /// runs.
    /// </summary>
    [NonSerialized] public List<MaterialInfor> ListTypeS = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListTypeA = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListTypeB = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListTypeP = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListZone1 = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListZone2 = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListZone3 = new List<MaterialInfor>();
    [NonSerialized] public List<MaterialInfor> ListZone4 = new List<MaterialInfor>();

    public void LoadData()
    {
        ListTypeS = Datas.FindAll(m => m.MatType == MaterialType.S);
        ListTypeA = Datas.FindAll(m => m.MatType == MaterialType.A);
        ListTypeB = Datas.FindAll(m => m.MatType == MaterialType.B);
        ListTypeP = Datas.FindAll(m => m.MatType == MaterialType.P);
        // Zones are 1 to 4; a material with any other Zone value lands in no zone list.
        ListZone1 = Datas.FindAll(m => m.Zone == 1);
        ListZone2 = Datas.FindAll(m => m.Zone == 2);
        ListZone3 = Datas.FindAll(m => m.Zone == 3);
        ListZone4 = Datas.FindAll(m => m.Zone == 4);
    }

    public MaterialInfor GetItem(string id)
    {
        // Returns the first material with that Id, or null when none matches.
        return Datas.Find(m => m.Id == id);
    }

    /// <summary>
    /// The materials of the first list that are also in the second.
    /// </summary>
    public List<MaterialInfor> MaterialsIntersect(List<MaterialInfor> first, List<MaterialInfor> second)
    {
        if (first == null || second == null)
        {
            return new List<MaterialInfor>();
        }
        // Matches by Id and keeps the first list's order: first [a, b, c] with second [c, a] gives
        // [a, c].
        return first.FindAll(m => second.Exists(s => s.Id == m.Id));
    }

    /// <summary>
    /// The catalogue's materials with the given ids.
    /// </summary>
    public List<MaterialInfor> MaterialsIntersect(List<string> ids)
    {
        // The result follows catalogue order, not the order of ids; unknown ids are ignored, and a
        // repeated id still yields its material once.
        return Datas.FindAll(m => ids.Contains(m.Id));
    }
}
