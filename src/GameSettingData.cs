using System;
using UnityEngine;

/// <summary>
/// Game play settings held by GameManager.
/// </summary>
public class GameSettingData : ScriptableObject
{
    public CameraSetting CamSetting = new CameraSetting();

    [Serializable]
    public class CameraSetting
    {
        public float FollowYSmoothness;
    }
}
