/*
 * On start, sets this object's local scale from the first setting matching the global screen
 * ratio, or otherwise removes this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoScaleByScreen : MonoBehaviour
{
    [SerializeField]
    private List<ScaleSetting> _scaleSettings;

    private void Start()
    {
        // With duplicate ratios, the earliest entry in the list wins.
        var setting = _scaleSettings.Find(s => s.Ratio == Global.Instance.ScreenRatio);
        if (setting != null)
            transform.localScale = setting.Scale;
        else
            DestroyImmediate(this);
    }

    private void Update()
    {

    }
}
