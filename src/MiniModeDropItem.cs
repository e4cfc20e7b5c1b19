/*
 * Marks a dropped object with the mini-mode target item type it represents.
 */
using UnityEngine;

public class MiniModeDropItem : MonoBehaviour
{
    public MiniModeTargetItem Type;
}
