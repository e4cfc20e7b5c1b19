/*
 * Maps keys made of three floats to parameterless actions; the map starts empty and can be
 * replaced.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AffectSpecCharacter
{
    
    public Dictionary<UniRx.Tuple<float, float, float>, Action> Dics;
    public AffectSpecCharacter() {
        Dics = new Dictionary<UniRx.Tuple<float, float, float>, Action>();
    }

}
