/*
 * Shows a random line from _dataSource.ListDialog in a TextMeshPro text and reveals it one
 * character per frame. A new line is picked and revealed on every enable, and on a click of
 * _btnCatNPC once the previous reveal has finished. _canClick is false while a reveal runs. A
 * TextMeshPro text-changed listener, registered only while the object is enabled, sets
 * hasTextChanged so the running reveal re-reads the character count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

public class NPCDialog : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private Button _btnCatNPC;

    [SerializeField] private TMP_Text _txtContent;

    [Header("DataSource")]
    [SerializeField] private DialogData _dataSource;

    private TextVisibleAnim textVisibleAnim;
    private bool _canClick = true;
    private bool hasTextChanged;
    private int visibleCount;


    void Awake()
    {
        textVisibleAnim = GetComponent<TextVisibleAnim>();
    }
    private void Start()
    {
        _btnCatNPC.onClick.AddListener(OnCatNPCClicked);
    }


    void OnEnable()
    {
        // The listener is removed again in OnDisable, so it only fires while the object is active.
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        StopAllCoroutines();
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // be picked; an empty ListDialog has no valid index.
        _txtContent.text = _dataSource.ListDialog[Random.Range(0, _dataSource.ListDialog.Count)];
        StartCoroutine(RevealCharacters(_txtContent));
    }

    private void OnDisable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
    }

    private void OnCatNPCClicked()
    {
        // _canClick turns false as soon as a reveal starts, because StartCoroutine runs it up to
        // its first yield. It returns to true only after every character is shown and the short
        // wait has passed.
        if (_canClick == false)
        {
            return;
        }
        StopCoroutine(RevealCharacters(_txtContent));
        // Clears a stale change flag left from the previous line before the new text is set.
        hasTextChanged = false;
        _txtContent.text = _dataSource.ListDialog[Random.Range(0,_dataSource.ListDialog.Count)];
        StartCoroutine(RevealCharacters(_txtContent));
    }

    void ON_TEXT_CHANGED(Object obj)
    {
        hasTextChanged = true;
    }

    IEnumerator RevealCharacters(TMP_Text textComponent)
    {
        // ForceMeshUpdate builds textInfo right away, so characterCount matches the new text
        // before the first frame. The same textInfo object is read again whenever a change is
        // flagged.
        textComponent.ForceMeshUpdate();
        TMP_TextInfo textInfo = textComponent.textInfo;
        int totalVisibleCharacters = textInfo.characterCount;
        visibleCount = 0;

        _canClick = false;
        while (true)
        {
            if (hasTextChanged)
            {
                totalVisibleCharacters = textInfo.characterCount; // Update visible character count.
                hasTextChanged = false;
            }
            // Each frame shows visibleCount characters and then increments it. A 20-character line
            // takes 21 frames (0 through 20) before visibleCount reaches 21 and the loop ends.
            if (visibleCount > totalVisibleCharacters)
            {
                // After the short Yielder.Get(0.1f) wait, clicks are enabled again.
                yield return Yielder.Get(0.1f);
                // Only the counter resets; maxVisibleCharacters keeps its last value, so the full
                // line stays on screen.
                visibleCount = 0;
                _canClick = true;
                yield break;
            }


            textComponent.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?
            visibleCount += 1;
            yield return null;
        }
    }

    /// <summary>
    /// Reveals the text word by word every 0.1 s, holds the full text one extra second, then starts
    /// again from nothing, looping forever. Its local visibleCount is separate from the field of
    /// the same name.
    /// </summary>
    IEnumerator RevealWords(TMP_Text textComponent)
    {

        textComponent.ForceMeshUpdate();

        int totalWordCount = textComponent.textInfo.wordCount;
        int totalVisibleCharacters = textComponent.textInfo.characterCount; // Get # of Visible Character in text object
        int counter = 0;
        int currentWord = 0;
        int visibleCount = 0;

        while (true)
        {
            // A cycle has totalWordCount + 1 steps. With 3 words, step 0 shows nothing, steps 1
            // and 2 show through the end of the first and second word, step 3 shows every
            // character, and step 4 wraps to 0.
            currentWord = counter % (totalWordCount + 1);

            if (currentWord == 0) // Display no words at the beginning of the sequence.
                visibleCount = 0;
            else if (currentWord < totalWordCount) // Display # of visible character up to the last character of the current word.
                visibleCount = textComponent.textInfo.wordInfo[currentWord - 1].lastCharacterIndex + 1;
            else if (currentWord == totalWordCount) // Last word revealed
                visibleCount = totalVisibleCharacters;

            textComponent.maxVisibleCharacters = visibleCount; // How many characters should TextMeshPro display?

            // Once the last character has been revealed, wait bit before replaying the sequence.
            if (visibleCount >= totalVisibleCharacters)
            {
                yield return new WaitForSeconds(1.0f);
            }

            counter += 1;

            yield return new WaitForSeconds(0.1f);
        }


    }

}
