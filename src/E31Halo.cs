/*
 * Declares E31Halo as a subclass of Enemy31 that adds or overrides nothing.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class E31Halo : Enemy31
{
}
