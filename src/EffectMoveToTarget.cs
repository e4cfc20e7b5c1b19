/*
 * Component with one public method that takes a duration and a list of 2D points.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EffectMoveToTarget : MonoBehaviour
{
    public void DoMoveToTarget(float duration , List<Vector2> node)
    {
        
    }
}
