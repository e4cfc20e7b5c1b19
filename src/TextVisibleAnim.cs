/*
 * Typewriter reveal for a TextMeshProUGUI. On enable, and whenever TextMeshPro reports this
 * component's text changed to a new string, it first shows all the text. After a 0.1 s wait it
 * then reveals one more character each frame through maxVisibleCharacters. onStopAnim shows
 * everything, resets the counter and sets hasStopAnim, which ends any reveal loop still running.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextVisibleAnim : MonoBehaviour
{
    private int totalVisibleCharacters;

    private TextMeshProUGUI textInfo;

    private int visibleCount;

    private string preContent;

    private bool hasStopAnim;
    Action onStopAnim;

    private void Awake()
    {
        textInfo = GetComponent<TextMeshProUGUI>();
        if (textInfo == null)
        {
            Debug.LogErrorFormat("Null TMP_Text Component in {0}", this.gameObject.name);
            return;
        }
        // TextMeshPro raises this event for every text object, so the handler filters for this
        // component.
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        preContent = textInfo.text;
        // Resetting visibleCount to 0 makes the next reveal start from no characters.
        onStopAnim = () =>
        {
            textInfo.maxVisibleCharacters = textInfo.textInfo.characterCount;
            visibleCount = 0;
            hasStopAnim = true;
        };
    }


    private void OnEnable()
    {
        OnVisibleText();
    }

    private void OnDestroy()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
    }

    private void ON_TEXT_CHANGED(UnityEngine.Object obj)
    {
        TextMeshProUGUI tempObj = obj as TextMeshProUGUI;
        // Events whose text matches the last revealed content are ignored, so a repeated refresh
        // of the same string does not restart the reveal.
        if (tempObj != null && tempObj.Equals(textInfo) && preContent != tempObj.text)
        {
            OnVisibleText();
        }
    }

    private void OnVisibleText()
    {
        // Stopping first ends any earlier loop before a new coroutine starts.
        onStopAnim();
        StartCoroutine(onVisibleText());
    }

    private IEnumerator onVisibleText()
    {
        yield return Yielder.Get(0.1f);
        hasStopAnim = false;
        preContent = textInfo.text;
        totalVisibleCharacters = textInfo.textInfo.characterCount;
        // The loop runs characterCount + 1 frames: for 5 characters the limit goes 0, 1, 2, 3, 4,
        // 5, and then onStopAnim runs.
        while (visibleCount <= totalVisibleCharacters && !hasStopAnim)
        {
            textInfo.maxVisibleCharacters = visibleCount;
            visibleCount++;
            yield return null;
        }
        onStopAnim();
    }
}
