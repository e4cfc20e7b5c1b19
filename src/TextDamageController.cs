/*
 * Shows one floating damage number per entry of dmgs, 0.1 seconds apart, from a coroutine that
 * ShowDamage starts. Each number picks its prefab from Global's PrefabCache by its DamageTextType,
 * spawns through the object pool beside the target, and moves under GameManager's text area when
 * there is one. Awake keeps the last-woken component in the static instance.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Spawns the floating damage numbers over a hit target, one per hit, 0.1 s apart.
/// </summary>
public class TextDamageController : MonoBehaviour
{
    public static TextDamageController instance;

    private void Awake()
    {
        instance = this;
    }

    public void ShowDamage(float[] dmgs, DamageTextType[] types, Transform target, Vector3 scale)
    {
        if (dmgs == null || target == null) return;
        StartCoroutine(IEShowDamage(dmgs, types, target, scale));
    }

    IEnumerator IEShowDamage(float[] dmgs, DamageTextType[] types, Transform target, Vector3 scale)
    {
        var cache = Global.Instance.PrefabCache;
        for (int i = 0; i < dmgs.Length; i++)
        {
            // The target may be destroyed during a wait, so the numbers not yet shown are dropped.
            if (target == null) yield break;
            var type = types != null && i < types.Length ? types[i] : DamageTextType.Normal;
            var prefab = type == DamageTextType.Crit ? cache.EnemyDamageCritTextEffect
                : type == DamageTextType.Passive ? cache.EnemyDamagePassiveTextEffect
                : cache.EnemyDamageTextEffect;
            // Later hits stack upwards, odd ones shifted right and nearer in z.
            float x = i % 2 == 1 ? .4f : 0f;
            // For example, the first three hits sit at heights 2.2, 3 and 4.
            float y = i > 0 ? 2 + i : 2.2f;
            float z = target.position.z - .1f * i;
            var text = ObjectPoolExtensions.Spawn(prefab, target, new Vector3(x, y, z));
            text.GetComponent<TextDamage>().init((int)dmgs[i], .3f / (i + 1), scale);
            if (GameManager.Instance != null && GameManager.Instance.TextEffectAreaTran != null)
            {
                text.transform.parent = GameManager.Instance.TextEffectAreaTran;
            }
            yield return new WaitForSeconds(.1f);
        }
    }
}
