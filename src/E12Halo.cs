/*
 * Declares E12Halo as a subclass of Enemy12 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class E12Halo : Enemy12
{
}
