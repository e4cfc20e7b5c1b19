/*
 * Unity component that opens a third or fourth chest and returns the merged materials. Awake
 * prepares the drop tree and the chest tables. OnOpenChest then walks the chest's MaterialNeed
 * list in HandleDrop, calling the tree once per duplicate and folding each result into
 * receiveChest.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropSpecialMaterialChest : MonoBehaviour
{
    GMaterialData mData;
    DropMaterialBehaviourTree dropTree;
    DropMaterialChestData dropData;
    public Dictionary<MaterialInfor, int> receiveChest;
    public KindChest kind;

    public enum KindChest
    {
        none,
        third,
        fourth,
    }

    void Awake()
    {

        mData = DataManager.instance.MaterialBaseData;

        dropData = new DropMaterialChestData();
        dropTree = new DropMaterialBehaviourTree();
        // Init must precede any drop call, since it creates the tree's weight table and output
        // map.
        dropTree.Init();
    }
    /// <summary>
    /// Lets the Inspector context menu open a chest of the kind set in the kind field.
    /// </summary>
    [ContextMenu("Test Drop Material")]
    void DoOpenChest()
    {
        OnOpenChest(kind);
    }

    public Dictionary<MaterialInfor, int> OnOpenChest(KindChest kind)
    {

        this.kind = kind;

        if (receiveChest != null && receiveChest.Count > 0)
        {
            // This empties the dictionary handed out by the previous call before a new one
            // replaces it, so callers must copy results they want to keep.
            receiveChest.Clear();
        }
        receiveChest = new Dictionary<MaterialInfor, int>();
        HandleDrop(kind);
        return receiveChest;
    }
    void HandleDrop(KindChest chest)
    {
        // none selects no list, so the returned dictionary stays empty.
        List<DropMaterialChestData.MaterialNeed> materialsNeed = chest == KindChest.third ? dropData.ReciveChest3 :
                                                                chest == KindChest.fourth ? dropData.ReciveChest4 : null;
        if (materialsNeed == null)
        {
            return;
        }
        for (int i = 0; i < materialsNeed.Count; i++)
        {
            DropMaterialChestData.MaterialNeed need = materialsNeed[i];
            for (int j = 0; j < need.duplicateTimes; j++)
            {
                // CurrentZone is treated as 1-based and turned into a row of the zone weight
                // table; values outside 1 to 4 make that lookup throw.
                Dictionary<MaterialInfor, int> sgMa = dropTree.DoDropMaterialTree(chest, PrefData.CurrentZone - 1, need.type, need.quan);
                // The tree reuses its returned map, so entries are copied here before the next
                // call clears it.
                AddMaterialToRecieved(sgMa);
            }
        }
    }
    void AddMaterialToRecieved(Dictionary<MaterialInfor, int> listMa)
    {
        foreach (KeyValuePair<MaterialInfor, int> ma in listMa)
        {
            if (receiveChest.ContainsKey(ma.Key))
            {
                receiveChest[ma.Key] += ma.Value;
            }
            else
            {
                receiveChest.Add(ma.Key, ma.Value);
            }
        }
    }
}
