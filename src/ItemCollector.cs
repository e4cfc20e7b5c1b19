
/*
 * Shows dropped items in a fixed set of ItemSlot views. AddDropItem picks a slot and activates the
 * collector. Each slot calls checkStatus as it hides, and the collector deactivates once no slot
 * is showing. The static instance is whichever collector ran Awake last.
 */
using DG.Tweening;

using Sydelio.Common;

using System.Collections.Generic;


using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class ItemCollector : MonoBehaviour {
    public static ItemCollector instance { get; set; }
    public List<ItemSlot> listSlot;


	private void Awake() {
        instance = this;
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
   public void OnShow()
    {
        gameObject.SetActive(true);
    }
    public void checkStatus()
    {
        // Returns at the first slot still showing; an empty list falls through and hides the
        // collector.
        foreach (var a in listSlot)
        {
            if(a.isShowing)
            {
                return;
            }
            else
            {
                continue;
            }
        }
        this.gameObject.SetActive(false);
    }
    public void AddDropItem(MaterialInfor item)
     {
        // A slot already showing this item id adds one to its count. Otherwise the first idle slot
        // is used. When every slot is busy the item is not shown, though the collector still
        // activates.
        var check = listSlot.Find(s =>  s.isShowing && s.matIdShowing == item.Id);
        if(check != null)
        {
            check.OnShow(item, 1);
        }
        else
        {
            var slot = listSlot.Find(s =>  !s.isShowing);
            if (slot != null)
            {
                slot.OnShow(item, 1);
            }
        }


            OnShow();
     }
}
