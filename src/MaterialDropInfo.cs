/*
 * Serializable drop entry: material id, quantity, minimum quantity and a 0–100 drop rate.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

[System.Serializable]
public class MaterialDropInfo
{
    public string MaterialId = "m1-1";
    [Range(0, 30)]
    public int Quantity = 1;
    [Range(0, 100)]
    public float DropRates;
    [Range(0, 30)]
    public int QuantityMin;
}
