using TMPro;
using UnityEngine;

/// <summary>
/// One skin card of the weapon skin tab: name, lock when not owned, and a selected state.
/// </summary>
public class WeaponSkinsItem : MonoBehaviour
{
    [SerializeField] private TMP_Text txtName;
    [SerializeField] private GameObject lockIcon;
    [SerializeField] private GameObject selectedMark;

    public WeaponSkin Data { get; private set; }

    public void UpdateStateButton(WeaponSkin data, bool isOwn, bool selected, string name)
    {
        Data = data;
        txtName.text = name;
        lockIcon.SetActive(!isOwn && !data.IsDefaultSkin);
        SelectButton(selected);
    }

    public void SelectButton(bool selected)
    {
        selectedMark.SetActive(selected);
    }
}
