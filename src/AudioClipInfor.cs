using System;
using UnityEngine;

/// <summary>
/// A sound clip with the volume it plays at.
/// </summary>
[Serializable]
public class AudioClipInfor
{
    public AudioClip Clip;
    public float Volume = 1f;
}
