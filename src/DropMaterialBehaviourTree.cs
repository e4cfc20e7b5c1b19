/*
 * Rolls random material drops for a chest and returns them as a map from material to count. Init
 * must run first, because it fills the per-zone weight rows and the shared outputDrop map that
 * every later call clears and refills. For most requests DoDropMaterialTree makes one weighted
 * zone roll and gives quan units of a single material of the requested type from that zone. A
 * fourth chest asking for S instead gets 20 single-unit draws through Drop4SPath1 and Drop4SPath2.
 * Weighted choices go through GetRandom and uniform picks through RandomMaterial.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;


public class DropMaterialBehaviourTree
{
    /// <summary>
    /// Weights for each Drop4SPath1 draw: index 0 gives an S material from the rolled zone, index 1
    /// one of the specialM ids.
    /// </summary>
    int[] dropableChest4S1 = new int[] { 98, 2 };
    /// <summary>
    /// Weights for each Drop4SPath2 draw: index 0 runs one Drop4SPath1 draw, index 1 picks from
    /// specialM and specialP together.
    /// </summary>
    int[] dropableChest4S2 = new int[] { 60, 40 };
    string[] specialM = new string[] { "m41-1", "m42-1" };
    string[] specialP = new string[] { "m45-1", "m46-1", "m47-1" };

    //Value drop base in each zone
    //Zone 1 : Forest,2:FrozenRiver,3:IcyCave,4:Kingdom
    int[][] percentDropZone;
    /// <summary>
    /// Reused across calls: DoDropMaterialTree returns this same instance, so its contents are only
    /// valid until the next call clears it.
    /// </summary>
    Dictionary<MaterialInfor, int> outputDrop;
    GMaterialData data;
    DropSpecialMaterialChest.KindChest kind;
    public void Init()
    {
        // Row is the zone index passed to DoDropMaterialTree, column is the zone whose material
        // list gets used; each row sums to 100.
        percentDropZone = new int[][]{
        new int[] {55,20,20,5},
        new int[] {25,45,20,10},
        new int[] {20,25,45,10},
        new int[] {18,18,19,45},
        };
        data = DataManager.instance.MaterialBaseData;
        outputDrop = new Dictionary<MaterialInfor, int>();
    }

    public Dictionary<MaterialInfor, int> DoDropMaterialTree(DropSpecialMaterialChest.KindChest kind, int indexCurrentZone, MaterialType type, int quan)
    {
        this.kind = kind;
        outputDrop.Clear();
        // indexCurrentZone must be 0 to 3, or this lookup throws.
        int[] precentDropArray = percentDropZone[indexCurrentZone];

        if (kind == DropSpecialMaterialChest.KindChest.fourth && type == MaterialType.S)
        {
            // quan is not used on this path: 15 draws here plus 5 below give 20 single units in
            // total.
            Drop4SPath1(precentDropArray, 15);
            Drop4SPath2(precentDropArray, 5);
        }
        else
            DoPathNormal(precentDropArray, type, quan);
        return outputDrop;
    }
    void DoPathNormal(int[] precentDropArray, MaterialType type, int quan)
    {
        int randomByPercentZone = GetRandom(precentDropArray);

        List<MaterialInfor> materialByZone = null;
        // GetRandom returns 0 to 3 here, shifted by one to match the ZoneName values the cases
        // test.
        switch ((ZoneName)(randomByPercentZone + 1))
        {
            case ZoneName.Forest:
                materialByZone = data.ListZone1;
                break;
            case ZoneName.FrozenRiver:
                materialByZone = data.ListZone2;
                break;
            case ZoneName.IcyCave:
                materialByZone = data.ListZone3;
                break;
            case ZoneName.SandKingdom:
                materialByZone = data.ListZone4;
                break;
        }
        // Any type other than S, A or B returns before anything is added, leaving the output
        // empty.
        List<MaterialInfor> materialByType = type == MaterialType.S ? data.ListTypeS :
                                            type == MaterialType.A ? data.ListTypeA :
                                            type == MaterialType.B ? data.ListTypeB : null;
        if (materialByType == null)
        {
            return;
        }
        var additionMaterial = data.MaterialsIntersect(materialByType, materialByZone);
        // One material is picked and receives all quan units, e.g. quan 5 adds 5 of a single
        // material.
        AddMaterialToRecieved(RandomMaterial(additionMaterial), quan);
    }
    void Drop4SPath1(int[] precentDropArray, int quan)
    {
        for (int i = 0; i < quan; i++)
        {
            int randomByPercentZone = GetRandom(precentDropArray);
            List<MaterialInfor> materialByZone = null;
            switch ((ZoneName)(randomByPercentZone + 1))
            {
                case ZoneName.Forest:
                    materialByZone = data.ListZone1;
                    break;
                case ZoneName.FrozenRiver:
                    materialByZone = data.ListZone2;
                    break;
                case ZoneName.IcyCave:
                    materialByZone = data.ListZone3;
                    break;
                case ZoneName.SandKingdom:
                    materialByZone = data.ListZone4;
                    break;
            }
            var additionMaterial = data.MaterialsIntersect(data.ListTypeS, materialByZone);

            //Random 98-2
            int randomByPercenS = GetRandom(dropableChest4S1);
            if (randomByPercenS == 0)
            {
                AddMaterialToRecieved(RandomMaterial(additionMaterial), 1);
            }
            else
            {
                var specialM_ = data.MaterialsIntersect(specialM.ToList());
                AddMaterialToRecieved(RandomMaterial(specialM_), 1);
            }
        }
    }
    void Drop4SPath2(int[] precentDropArray, int quan)
    {
        Debug.Log("======= Start path 2");
        for (int i = 0; i < quan; i++)
        {
            int randomByPercenS = GetRandom(dropableChest4S2);
            if (randomByPercenS == 0)
            {
                // Passing 1 makes exactly one zone-weighted S draw, including its own 98/2 roll.
                Drop4SPath1(precentDropArray, 1);
            }
            else
            {
                var add = specialM.ToList();
                add.AddRange(specialP.ToList());
                var specialMList = data.MaterialsIntersect(add);
                AddMaterialToRecieved(RandomMaterial(specialMList), 1);
            }
        }
    }
    void AddMaterialToRecieved(MaterialInfor ma, int count)
    {
        // Counts accumulate, so a material picked twice in one call ends up with the sum.
        if (outputDrop.ContainsKey(ma))
        {
            outputDrop[ma] += count;
        }
        else
        {
            outputDrop.Add(ma, count);
        }
    }
    //Random with precent
    int GetRandom(int[] perc)
    {
        // Integer Range excludes the max, so ra is 0 to 100 (101 values), and index i wins when ra
        // is at or below the running sum. With {98, 2}, ra 0..98 gives 0 and 99..100 gives 1. If
        // ra exceeds the total, 0 is returned.
        int ra = UnityEngine.Random.Range(0, 101);
        int sumPreview = 0;
        for (int i = 0; i < perc.Length; i++)
        {
            sumPreview += perc[i];
            if (ra <= sumPreview)
            {
                return i;
            }
        }
        return 0;
    }
    MaterialInfor RandomMaterial(List<MaterialInfor> materials)
    {
        if (materials.Count == 0)
        {
            Debug.LogError("Count == 0");
        }
        // Uniform index over the whole list; on an empty list the error above is logged and then
        // the indexer throws.
        var mtemp = materials[UnityEngine.Random.Range(0, materials.Count)];
        return mtemp;
    }

}
