/*
 * Shows one mission row. SetInfor writes the description, progress text and target icon, and
 * replaces the star sprite only when one is given. GetReference, run from the inspector's context
 * menu, wires the fields by child name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Monster item equipment.
/// </summary>
public class MonsterItemEquipment : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI content; //Monster 50 kills
    [SerializeField]
    TextMeshProUGUI quantity; //0/50
    [SerializeField]
    Image monsterIcon;
    [SerializeField]
    Image star;

    public void SetInfor(string content, string quantity, Sprite monsterIcon, Sprite star = null)
    {
        this.content.text = content;
        this.quantity.text = quantity;
        this.monsterIcon.sprite = monsterIcon;
        // A null star keeps whatever sprite the star image already has.
        if (star != null)
        {
            this.star.sprite = star;
        }
        // Refits the icon after its sprite changes.
        this.monsterIcon.GetComponent<FitSizeTool>().OnFitSize();
    }

    [ContextMenu("Get Reference")]
    void GetReference()
    {
        // Expects children named Content and Quantity, plus Icon/Border/Icon and Icon/Star.
        content = transform.Find("Content").GetComponent<TextMeshProUGUI>();
        quantity = transform.Find("Quantity").GetComponent<TextMeshProUGUI>();
        monsterIcon = transform.Find("Icon")
            .Find("Border")
            .Find("Icon")
            .GetComponent<Image>();
        star = transform.Find("Icon")
          .Find("Star")
          .GetComponent<Image>();

    }
}
