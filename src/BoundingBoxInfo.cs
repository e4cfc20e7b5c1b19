using UnityEngine;

/// <summary>
/// Sits on an enemy's or boss's hit box and points at its owner.
/// </summary>
public class BoundingBoxInfo : MonoBehaviour
{
    public Enemy rootParent;
    public Boss bossInfo;

    private void Awake()
    {
        // Owners left empty in the inspector are taken from the parents.
        if (rootParent == null)
        {
            rootParent = GetComponentInParent<Enemy>();
        }
        if (bossInfo == null)
        {
            bossInfo = GetComponentInParent<Boss>();
        }
    }
}
