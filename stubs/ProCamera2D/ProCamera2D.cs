// Stand-in for the ProCamera2D plug-in (namespace Com.LuisPedroFonseca.ProCamera2D), written from the
// game's calls. Plain: the components hold their settings; nothing follows targets, shakes or fades.
// Each Instance is the one such component in the scene, as in the plug-in (the host puts them on the
// scene's camera).
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType { EaseInOut, EaseOut, EaseIn, Linear }

    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;

        public static ProCamera2D Instance
        {
            get { return instance != null ? instance : (instance = FindObjectOfType<ProCamera2D>()); }
        }

        public bool FollowHorizontal = true;
        public bool FollowVertical = true;
        public float VerticalFollowSmoothness = 0.15f;

        // There are no camera targets here, so there is nothing to centre on.
        public void Reset(bool centerOnTargets = true, bool resetSize = true, bool resetExtensions = true)
        {
        }

        // The size is set at once, without easing.
        public void UpdateScreenSize(float newSize, float duration = 0f, EaseType easeType = EaseType.EaseInOut)
        {
            var cam = GetComponent<Camera>();
            if (cam != null) cam.orthographicSize = newSize;
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        static ProCamera2DShake instance;

        public static ProCamera2DShake Instance
        {
            get { return instance != null ? instance : (instance = FindObjectOfType<ProCamera2DShake>()); }
        }

        public void ShakeUsingPreset(int presetIndex)
        {
        }
    }

    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        static ProCamera2DTransitionsFX instance;

        public static ProCamera2DTransitionsFX Instance
        {
            get { return instance != null ? instance : (instance = FindObjectOfType<ProCamera2DTransitionsFX>()); }
        }

        public void TransitionEnter()
        {
        }

        public void TransitionExit()
        {
        }
    }
}
