/*
 * Serializable pairing of a ScreenRatio with a scale vector, so it can be edited inside serialized
 * fields in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleSetting
{
    public ScreenRatio Ratio;
    public Vector3 Scale;
}
