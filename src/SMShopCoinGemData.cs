/*
 * Shop asset that lists coin and gem offers. Each entry carries display strings, its type and
 * event, the value received, its cost and a layout position, and isOn starts true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "SMShopCoinGemData", menuName = "GameData/SMShopCoinGemData", order = 2)]
public class SMShopCoinGemData : ScriptableObject
{
    public List<SMShopCoinGem> ListGemCoin = new List<SMShopCoinGem>();
}

[Serializable]
public class SMShopCoinGem
{
    public string Id;
    public string Name;
    public string Title;
    public string Image;
    public CoinGemType type;
    public SMEventType EventType;
    public int receiveValue;
    public float cost;


    public int IntValue1;
    public int IntValue2;

    public float yPos;

    public bool isOn = true;
}
