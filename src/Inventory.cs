/*
 * Writes the names of the items held in the children of slots into inventoryText, separated by " -
 * ". This runs once at Start and again on every HasChanged call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;

public class Inventory : MonoBehaviour, IHasChanged
{

    [SerializeField]
    Transform slots;

    [SerializeField]
    Text inventoryText;

    // Use this for initialization
    void Start()
    {

        HasChanged();
    }

    public void HasChanged()
    {

        var sb = new StringBuilder();

        sb.Append(" - ");
        // Every direct child of slots must carry a Slot component, and slots without an item are
        // skipped. Items A and B give " - A - B - ".
        foreach (Transform slot in slots)
        {
            GameObject item = slot.GetComponent<Slot>().item;
            if (item)
            {

                sb.Append(item.name);
                sb.Append(" - ");
            }
        }
        inventoryText.text = sb.ToString();
    }
}
