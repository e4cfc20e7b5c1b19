using Sydelio.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added to each tutorial target: while the tutorial is played, a click on the target's button
/// reports the target's Canvas.
/// </summary>
public class ButtonTutorial : MonoBehaviour
{
    private void Start()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnClicked);
        }
    }

    private void OnClicked()
    {
        if (PrefData.PlayedTutorial) return;
        EventDispatcher.Dispatch(EventKey.OnButtonStepClicked, GetComponent<Canvas>());
    }
}
