/*
 * Holds an integer ID paired with an integer array, marked serializable.
 */
using System;

[System.Serializable]
public class BaseReturn
{
    public int ID;
    public int[] Value;

    public BaseReturn(int id, int[] value)
    {
        ID = id;
        Value = value;
    }
}
