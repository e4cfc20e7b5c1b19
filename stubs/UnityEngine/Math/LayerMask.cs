// Stand-in for UnityEngine.LayerMask: a plain bit mask. The project settings are not here, so the layer
// names the game uses get fixed numbers: Unity's built-in layers, then the game's from 8 on.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Ground", "Character", "Enemy", "EnemyBullet", "Sword", "SwordEffectSkill", "DeadZone", "GroundDamage",
            "Rock", "SkillItems", "Trap", "Gate", "DropItem", "EnemyWeapon", "Boss",
        };

        int m_Mask;


        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }


        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
