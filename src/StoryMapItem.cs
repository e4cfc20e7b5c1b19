/*
 * Base class for clickable story map entries. It swaps the locked and unlocked groups, wires the
 * main button only when the entry is unlocked, and parents the player marker under the selected
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class StoryMapItem : MonoBehaviour
{
    [SerializeField]
    protected Button mainButton;

    [SerializeField]
    private GameObject lockGroup;

    [SerializeField]
    protected GameObject unLockedGroup;

    /// <summary>
    /// Read from the unlocked group's visibility, so it reflects the last UpdateLockStatus call.
    /// </summary>
    public bool Unlocked => unLockedGroup.activeSelf;

    public virtual void UpdateLockStatus(bool locked)
    {
        // Listeners are removed first so repeated calls don't stack OnClicked handlers; locked
        // entries stay non-interactable.
        mainButton.interactable = false;
        mainButton.onClick.RemoveAllListeners();
        lockGroup.SetActive(locked);
        unLockedGroup.SetActive(!locked);
        if (!locked)
        {
            mainButton.interactable = true;
            mainButton.onClick.AddListener(OnClicked);
        }
    }

    public virtual void SetSelected(Transform currentCharacter)
    {
        // The marker is placed last among the group's children and reset to the origin at unit
        // scale under its new parent.
        currentCharacter.SetParent(unLockedGroup.transform);
        currentCharacter.SetAsLastSibling();
        currentCharacter.localPosition = Vector3.zero;
        currentCharacter.localScale = Vector3.one;
    }

    public virtual void OnClicked()
    {
        Global.Instance.SetGameMode(GameMode.NormalMode);
    }

    public virtual void SetReferenceObject(GameObject mainBtn, GameObject lockGr, GameObject unlockGr)
    {
        mainButton = mainBtn.GetComponent<Button>();
        lockGroup = lockGr;
        unLockedGroup = unlockGr;
    }
}
