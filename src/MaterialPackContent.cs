/*
 * Shows up to three crafting material slots for one recipe, a detail popup for the tapped slot,
 * and particles that fly from the slots to a target. Update3Materials looks up each material id,
 * hides slots by count, moves the pipe graphic under the first or second slot, fills the visible
 * slots and rebinds their clicks. OnMaterialClicked reparents the single popup onto the tapped
 * slot and opens the collect panel. Each frame, Update destroys finished particle objects and
 * closes the popup on a press outside it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MaterialPackContent : MonoBehaviour
{
    [Header("Rich text")]
    [SerializeField] private Transform effectCraftTarget;
    [SerializeField] private RectTransform extendPanelMaterial = null;
    [SerializeField] private InventoryMaterialItem[] listBtnMaterial = null;
    [SerializeField] private RectTransform iPipeLine = null;
    [SerializeField] private string colorMaterial = "#ff3300";

    [SerializeField, Header("Extend Content Panel")] private InventoryCollectMaterial collectMaterial = null;

    /// <summary>
    /// Zero means the popup's original scale has not been read yet; the first click records it so
    /// later reparenting can restore it.
    /// </summary>
    private float originScaleExtend = 0;
    private List<MaterialInfor> materialInfors = new List<MaterialInfor>();
    /// <summary>
    /// Index of the slot whose popup is open, or -1 when none; a second click on the same index
    /// closes the popup.
    /// </summary>
    int preIndexMaterialClicked = -1;
    /// <summary>
    /// Particle objects spawned by DoEffectRiseToTarget, kept so Update can destroy them once they
    /// go inactive.
    /// </summary>
    List<BezierLines> berLineses = new List<BezierLines>();

    /// <summary>
    /// Does nothing without a target. For every slot active in the hierarchy, it spawns one craft
    /// particle under the slot and sends it along a four-point Bezier to the target.
    /// </summary>
    public void DoEffectRiseToTarget()
    {
        if (effectCraftTarget == null)
        {
            return;
        }
        GameObject par = Global.Instance.PrefabCache.CraftParticle;
        for (int i = 0; i < listBtnMaterial.Length; i++)
        {
            var mat = listBtnMaterial[i];
            if (mat.gameObject.activeInHierarchy)
            {
                var pr = par.Spawn(mat.transform, mat.transform.position, Quaternion.identity);
                pr.transform.localScale = Vector3.one;
                pr.transform.localPosition = Vector3.zero;

                // Both middle control points are random within 4 units either side of the start's
                // x and 2 to 10 units above its y, at the start's z; a start at (0,0) gives x in
                // -4..4 and y in 2..10.
                var pa = new Vector3[4];
                pa[0] = pr.transform.position;
                pa[3] = effectCraftTarget.transform.position;
                pa[1] = new Vector3(Random.Range(pa[0].x - 4f, pa[0].x + 4f), Random.Range(pa[0].y + 2, pa[0].y + 10), pr.transform.position.z);
                pa[2] = new Vector3(Random.Range(pa[0].x - 4f, pa[0].x + 4f), Random.Range(pa[0].y + 2, pa[0].y + 10), pr.transform.position.z);
                pr.AddComponent<BezierLines>().DoMoveWithBezier(pa);
                berLineses.Add(pr.GetComponent<BezierLines>());
            }
        }
    }

    private void Update()
    {
        RemoveAllBezierLine();

        if (Input.GetMouseButton(0))
        {
            if (extendPanelMaterial.gameObject.activeSelf)
            {
                // Only an active popup is tested, against the main camera, so presses inside it
                // leave it open.
                if (!RectTransformUtility.RectangleContainsScreenPoint(extendPanelMaterial, Input.mousePosition, Camera.main))
                {
                    extendPanelMaterial.gameObject.SetActive(false);
                    // A press on the open slot keeps its index so its click still closes the popup.
                    if (preIndexMaterialClicked < 0 || !RectTransformUtility.RectangleContainsScreenPoint(listBtnMaterial[preIndexMaterialClicked].transform as RectTransform, Input.mousePosition, Camera.main))
                    {
                        preIndexMaterialClicked = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null entry is removed from the list; an entry whose object is inactive in the hierarchy
    /// has its object destroyed and is removed.
    /// </summary>
    void RemoveAllBezierLine()
    {
        for (int i = 0; i < berLineses.Count; i++)
        {
            var line = berLineses[i];
            if (line == null)
            {
                berLineses.Remove(null);
            }
            else
            if (!line.gameObject.activeInHierarchy)
            {
                Destroy(line.gameObject);
                berLineses.Remove(line);
            }
        }
    }

    /// <summary>
    /// A null recipe clears all click listeners, hides every slot and returns; the panel itself is
    /// activated first either way.
    /// </summary>
    public void Update3Materials(MaterialCraftInfo materialInfo, bool allowShowDetailMaterial = true, bool allowShowPar = false)
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        if (materialInfo == null)
        {
            for (int i = 0; i < listBtnMaterial.Length; i++)
            {
                listBtnMaterial[i].GetComponent<ButtonBase>().onClick.RemoveAllListeners();
                listBtnMaterial[i].gameObject.SetActive(false);
            }
            return;
        }

        if (allowShowPar)
        {
            DoEffectRiseToTarget();
        }

        // An empty id yields a null entry instead of a lookup, and the list always holds three
        // entries in id order so slot indices match.
        var firstMaterialInfor = materialInfo.FirstMatId != string.Empty ? DataManager.instance.GetMaterial(materialInfo.FirstMatId) : null;
        var secondMaterialInfor = materialInfo.SecondMatId != string.Empty ? DataManager.instance.GetMaterial(materialInfo.SecondMatId) : null;
        var thirdMaterialInfor = materialInfo.ThirdMatId != string.Empty ? DataManager.instance.GetMaterial(materialInfo.ThirdMatId) : null;

        materialInfors.Clear();
        materialInfors.Add(firstMaterialInfor);
        materialInfors.Add(secondMaterialInfor);
        materialInfors.Add(thirdMaterialInfor);

        var neededMaterialCount = 0;
        if (firstMaterialInfor != null)
        {
            neededMaterialCount++;
        }
        if (secondMaterialInfor != null)
        {
            neededMaterialCount++;
        }
        if (thirdMaterialInfor != null)
        {
            neededMaterialCount++;
        }

        for (int i = 0; i < listBtnMaterial.Length; i++)
        {
            listBtnMaterial[i].gameObject.SetActive(true);
        }

        // Number of slots without a material. With three slots, three materials give 0 and all
        // show; two give 1 and slot 2 hides; one gives 2 and slots 1 and 2 hide. Which slots hide
        // depends only on the count, not on which id was empty.
        var countActiveMat = listBtnMaterial.Length - neededMaterialCount;
        if (countActiveMat == 1)
        {
            listBtnMaterial[2].gameObject.SetActive(false);
        }
        else
        if (countActiveMat == 2)
        {
            listBtnMaterial[1].gameObject.SetActive(false);
            listBtnMaterial[2].gameObject.SetActive(false);
            if (iPipeLine)
            {
                iPipeLine.SetParent(listBtnMaterial[1].transform);
                iPipeLine.localPosition = Vector2.zero;
                iPipeLine.SetAsFirstSibling();
            }
        }
        // With zero or one empty slot, the pipe graphic goes under slot 0, placed as first child
        // so it draws behind the slot's contents.
        if (iPipeLine)
        {
            if (countActiveMat == 1 || countActiveMat == 0)
            {
                iPipeLine.SetParent(listBtnMaterial[0].transform);
                iPipeLine.localPosition = Vector2.zero;
                iPipeLine.SetAsFirstSibling();
            }
        }
        if (listBtnMaterial.Length >= 1 && listBtnMaterial[0].gameObject.activeInHierarchy)
        {
            listBtnMaterial[0].UpdateInfo(materialInfors[0], materialInfors[0] != null ? materialInfors[0].Type
            : string.Empty, DataManager.instance.GetOwnedMaterialCount(materialInfo.FirstMatId) + "/" + materialInfo.FirstMatQuantity
            , Global.Instance.SpriteCache.GetDropItemIcon(materialInfo.FirstMatId), allowShowDetailMaterial);
        }
        if (listBtnMaterial.Length >= 2 && listBtnMaterial[1].gameObject.activeInHierarchy)
        {
            listBtnMaterial[1].UpdateInfo(materialInfors[1], materialInfors[1] != null ? materialInfors[1].Type
            : string.Empty, DataManager.instance.GetOwnedMaterialCount(countActiveMat == 2 ? materialInfo.FirstMatId : materialInfo.SecondMatId) + "/"
            + (countActiveMat == 2 ? materialInfo.FirstMatQuantity : materialInfo.SecondMatQuantity)
            , Global.Instance.SpriteCache.GetDropItemIcon(countActiveMat == 2 ? materialInfo.FirstMatId : materialInfo.SecondMatId), allowShowDetailMaterial);
        }
        if (listBtnMaterial.Length >= 3 && listBtnMaterial[2].gameObject.activeInHierarchy)
        {
            listBtnMaterial[2].UpdateInfo(materialInfors[2], materialInfors[2] != null ? materialInfors[2].Type
            : string.Empty, DataManager.instance.GetOwnedMaterialCount(materialInfo.ThirdMatId) + "/" + materialInfo.ThirdMatQuantity
            , Global.Instance.SpriteCache.GetDropItemIcon(materialInfo.ThirdMatId), allowShowDetailMaterial);
        }

        // Listeners are cleared before adding so repeated refreshes do not stack handlers; _i is
        // copied per iteration so each handler keeps its slot.
        for (int i = 0; i < listBtnMaterial.Length; i++)
        {
            var _i = i;
            listBtnMaterial[_i].GetComponent<ButtonBase>().onClick.RemoveAllListeners();
            listBtnMaterial[_i].GetComponent<ButtonBase>().onClick.AddListener(
                delegate
                {
                    OnMaterialClicked(_i, materialInfors[_i]);
                });
        }
    }

    /// <summary>
    /// A click on a new slot moves and fills the shared popup, records the index and opens the
    /// collect panel with the slot's stored data. A click on the already open slot hides it and
    /// resets the index to -1.
    /// </summary>
    void OnMaterialClicked(int index, MaterialInfor materialInfo)
    {
        if (index != preIndexMaterialClicked)
        {
            extendPanelMaterial.gameObject.SetActive(true);
            if (originScaleExtend == 0)
            {
                originScaleExtend = extendPanelMaterial.transform.localScale.x;
            }
            // The popup becomes the slot's first child, centered with anchors at 0.5, and is
            // rescaled to the recorded original because reparenting keeps world scale.
            extendPanelMaterial.transform.SetParent(listBtnMaterial[index].transform);
            extendPanelMaterial.transform.SetAsFirstSibling();
            extendPanelMaterial.anchorMax = Vector2.one * 0.5f;
            extendPanelMaterial.anchorMin = Vector2.one * 0.5f;
            extendPanelMaterial.anchoredPosition = Vector2.zero;
            extendPanelMaterial.localScale = Vector2.one * originScaleExtend;
            // These lookups depend on the popup's child layout: name text under child 0, source
            // text and enemy icon under child 1.
            var materialName = extendPanelMaterial.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
            var materialSource = extendPanelMaterial.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();
            var enemyIcon = extendPanelMaterial.GetChild(1).GetChild(1).GetComponent<Image>();

            // A null material leaves the previous texts and icon in place. Otherwise the name is
            // wrapped in a color tag, and the enemy icon key is the letter e followed by EnemyID.
            // Both the source text and the icon hide when no sprite is found.
            if (materialInfo != null)
            {
                materialName.text = string.Format("<color={0}>{1}</color>", colorMaterial, materialInfo.Name);
                var enemyKey = "e" + materialInfo.EnemyID;
                var icon = Global.Instance.SpriteCache.GetEnemyIcon(enemyKey);
                enemyIcon.enabled = icon != null;
                materialSource.enabled = icon != null;
                if (icon)
                {
                    enemyIcon.sprite = icon;
                }
            }
            preIndexMaterialClicked = index;
            OnAddMaterialClicked(listBtnMaterial[index].Data);
        }
        else
        {
            extendPanelMaterial.gameObject.SetActive(false);
            preIndexMaterialClicked = -1;
        }
    }

    void OnAddMaterialClicked(MaterialInfor infor)
    {
        collectMaterial.OnOpenAndUpdateCollectPanel(infor);
    }
}
