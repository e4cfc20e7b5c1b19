/*
 * Plays a chest-opening effect, then builds the chest's rewards, credits them to the player's
 * owned materials and fills a horizontal strip of reward icons. After that, each press of the gray
 * button (or Back) reveals one material in a bouncing panel until all are shown, and the next
 * press hides the popup. Start wires the button and launches Reset, which reads chestInfo only
 * after a 1.5 s wait, so the value stored by Show is expected by then. listMat holds the rewards
 * in reveal order, and listIcon maps each reward to its spawned icon for scrolling and fading.
 * _isAnimating blocks presses while a reveal tween runs, and _currentMatIndex counts finished
 * reveals.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Sydelio.Common;
using System.Linq;
using TMPro;

public class OpenChestPopup : MonoFrame
{
    private enum State
    {
        ShowChest,
        ShowMaterial,
        Ended
    }

    /// <summary>
    /// Start colours for the cloud particles: index 0 for Epic, 1 for Rare, 2 for every other chest
    /// type, so at least three entries are needed.
    /// </summary>
    [SerializeField]
    Color[] colorCloudEffect;
    [SerializeField]
    ParticleSystem cloudEffect;
    [SerializeField]
    GameObject mainContent;
    [SerializeField]
    private TextMeshProUGUI txtChestTitle;
    [SerializeField]
    private TextMeshProUGUI txtMaterialName;
    [SerializeField]
    private TextMeshProUGUI txtMaterialAmount;
    [SerializeField]
    private Image imgMatType;
    [SerializeField]
    private Image imgChest;
    [SerializeField]
    private Image imgMaterial;
    [SerializeField]
    private Image imgMatBg;
    [SerializeField]
    private Image imgMatEF;
    [SerializeField]
    private Image imgSMatEF;
    [SerializeField]
    private Button btnGray;
    /// <summary>
    /// Tier badges indexed 0 B, 1 A, 2 S, 3 P.
    /// </summary>
    [SerializeField]
    private Sprite[] matTypeSprite;
    /// <summary>
    /// Reveal panel backgrounds, used only for B (0) and A (1); S and P hide the panel image
    /// instead.
    /// </summary>
    [SerializeField]
    private Sprite[] matBGSprite;
    /// <summary>
    /// Glow sprites: 0 for tier A, 1 shared by S and P.
    /// </summary>
    [SerializeField]
    private Sprite[] matBGEFSprite;
    /// <summary>
    /// Icon backgrounds in the reward strip: 0 for B and unknown types, 1 for A, 2 for both S and
    /// P.
    /// </summary>
    [SerializeField]
    private Sprite[] bgMaterialReceive;
    [SerializeField]
    private RectTransform receivedContent;
    [SerializeField]
    private GameObject itemReceive;
    [SerializeField]
    private Animator animtorShowingEF;
    [SerializeField]
    private Animator showingParticle;

    /// <summary>
    /// Reveal order follows this dictionary's enumeration order, read through ElementAt in
    /// ShowNextMat; Add throws on a key already present, so every reward object must be distinct.
    /// </summary>
    Dictionary<MaterialInfor, int> listMat = new Dictionary<MaterialInfor, int>();
    /// <summary>
    /// Filled in the same order as the strip's icons; ScrollToMaterial and showOneByOne search it
    /// by material type.
    /// </summary>
    Dictionary<MaterialInfor, GameObject> listIcon = new Dictionary<MaterialInfor, GameObject>();
    State state;
    /// <summary>
    /// Number of materials fully revealed; it is advanced only in the final tween callback, not
    /// when a reveal starts.
    /// </summary>
    int _currentMatIndex;
    bool _isAnimating;
    SMChest chestInfo;
    ScrollRect scroll;

    protected override void Start()
    {
        base.Start();
        btnGray.onClick.AddListener(ShowNextMat);
        StartCoroutine(Reset());
    }

    public override void Show(object arrayData = null, bool animated = false)
    {
        // The as cast leaves chestInfo null when the data is not an SMChest.
        chestInfo = arrayData as SMChest;
        base.Show(arrayData, animated);
    }

    /// <summary>
    /// Back never closes the popup directly: it only advances the reveal, and only while the button
    /// is interactable.
    /// </summary>
    public override void Back(bool animate = true)
    {
        if (btnGray.interactable)
        {
            ShowNextMat();
        }
    }

    IEnumerator Reset()
    {
        SoundManager.instance.PlaySE(SoundManager.instance.OpenRewardAC);
        mainContent.SetActive(false);
        // Disabling and re-enabling the animator resets it, so Play starts the effect from the
        // beginning on every reset.
        showingParticle.enabled = false;
        showingParticle.enabled = true;

        showingParticle.Play(0);

        // The main content stays hidden for 1.5 s while the opening effect plays.
        yield return new WaitForSeconds(1.5f);
        mainContent.SetActive(true);
        ChangeColorCloude(chestInfo);
        imgChest.sprite = Global.Instance.SpriteCache.GetShopUISprite(chestInfo.ImageName);
        imgChest.SetNativeSize();
        state = State.ShowChest;
        txtMaterialName.text = string.Empty;
        imgMatType.enabled = false;
        imgMatBg.gameObject.SetActive(false);
        btnGray.gameObject.SetActive(false);
        animtorShowingEF.gameObject.SetActive(false);
        txtChestTitle.text = chestInfo.Name;
        // Free chests and any unlisted type share the white title.
        switch (chestInfo.Type)
        {
            case SMChestType.Rare:
                txtChestTitle.color = Utilities.hexToColor("00ABFFFF");
                break;
            case SMChestType.Epic:
                txtChestTitle.color = Utilities.hexToColor("FFCA15FF");
                break;
            case SMChestType.Free:
                txtChestTitle.color = Utilities.hexToColor("FFFFFFFF");
                break;
            case SMChestType.Normal:
                txtChestTitle.color = Utilities.hexToColor("65DD2CFF");
                break;
            default:
                txtChestTitle.color = Utilities.hexToColor("FFFFFFFF");
                break;
        }
        // Normal chest: each tier draws one material per turn, with turn i using entry i of that
        // tier's amount list, so each list needs at least as many entries as the turn count. Ids
        // drawn so far in the current tier are passed with every call, and the list is cleared
        // between tiers. Tiers are added B, then A, then S, which fixes the reveal order.
        if (!chestInfo.SpecialChest)
        {
            var list = new List<string>();
            for (int i = 0; i < chestInfo.BMatTurns; i++)
            {
                var record = DataManager.instance.GetRandomBMaterial(chestInfo.ListBMatAmount[i], -1, true, list.ToArray());
                list.Add(record.Id);
                listMat.Add(record, record.Count);
            }

            list.Clear();
            for (int i = 0; i < chestInfo.AMatTurns; i++)
            {
                var record = DataManager.instance.GetRandomAMaterial(chestInfo.ListAMatAmount[i], -1, true, list.ToArray());
                list.Add(record.Id);
                listMat.Add(record, record.Count);
            }

            list.Clear();
            for (int i = 0; i < chestInfo.SMatTurns; i++)
            {
                var record = DataManager.instance.GetRandomSMaterial(chestInfo.ListSMatAmount[i], -1, true, list.ToArray());
                list.Add(record.Id);
                listMat.Add(record, record.Count);
            }
            AddAllMaterialReceieved(listMat);
        }
        else
        {
            // Only special chest ids 3 and 4 produce drops; any other special chest leaves listMat
            // empty, so ShowNextMat returns at once.
            var id = chestInfo.Id == 3 ? DropSpecialMaterialChest.KindChest.third :
                     chestInfo.Id == 4 ? DropSpecialMaterialChest.KindChest.fourth : DropSpecialMaterialChest.KindChest.none;
            if (id != DropSpecialMaterialChest.KindChest.none)
            {
                var dropst = gameObject.AddComponent<DropSpecialMaterialChest>();

                dropst.kind = id;
                // The drop is sorted by MatType descending, and First throws unless the result
                // holds at least one B, one A and one S entry. Only the first entry of each tier
                // goes to listMat for reveal, while the whole sorted dictionary is credited and
                // shown as icons.
                var sortedDict = from entry in dropst.OnOpenChest(id) orderby entry.Key.MatType descending select entry;
                var sort = sortedDict.ToDictionary(x => x.Key, x => x.Value);
                var dicpair1 = sort.First(x => x.Key.MatType == MaterialType.B);
                var dicpair2 = sort.First(x => x.Key.MatType == MaterialType.A);
                var dicpair3 = sort.First(x => x.Key.MatType == MaterialType.S);

                listMat.Add(dicpair1.Key, dicpair1.Value);
                listMat.Add(dicpair2.Key, dicpair2.Value);
                listMat.Add(dicpair3.Key, dicpair3.Value);

                if (HasPKey(sort))
                {
                    var dicpair4 = sort.First(x => x.Key.MatType == MaterialType.P);
                    listMat.Add(dicpair4.Key, dicpair4.Value);
                }
                AddAllMaterialReceieved(sort);
            }
        }
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(StartProcess());
    }

    /// <summary>
    /// Linear scan; true as soon as any key has type P.
    /// </summary>
    bool HasPKey(Dictionary<MaterialInfor, int> dic)
    {
        foreach (var d in dic)
        {
            if (d.Key.MatType == MaterialType.P)
            {
                return true;
            }
        }
        return false;
    }

    void ChangeColorCloude(SMChest chest)
    {
        ParticleSystem.MainModule system = cloudEffect.main;
        if (chest.Type == SMChestType.Epic)
        {
            system.startColor = colorCloudEffect[0];
        }
        else if (chest.Type == SMChestType.Rare)
        {
            system.startColor = colorCloudEffect[1];
        }
        else
        {
            system.startColor = colorCloudEffect[2];
        }
    }

    /// <summary>
    /// Rebuilds the reward strip and credits every record to OwnedMaterials immediately, before any
    /// reveal. Each icon is named by its 1-based position and its first child by its MatType name;
    /// ScrollToMaterial relies on both names. The ScrollRect is taken from the content's
    /// grandparent, so that hierarchy must hold.
    /// </summary>
    void AddAllMaterialReceieved(Dictionary<MaterialInfor, int> list)
    {
        receivedContent.transform.ClearChilds();
        scroll = receivedContent.parent.parent.GetComponent<ScrollRect>();
        listIcon.Clear();
        int index = 1;
        foreach (var record in list)
        {
            var item = itemReceive.Spawn(receivedContent.transform);
            item.transform.localScale = Vector3.one;
            var type = record.Key.MatType;
            item.GetComponent<Image>().sprite = type == MaterialType.B ? bgMaterialReceive[0] :
                                                type == MaterialType.A ? bgMaterialReceive[1] :
                                                type == MaterialType.S ? bgMaterialReceive[2] :
                                                type == MaterialType.P ? bgMaterialReceive[2] : bgMaterialReceive[0];
            var img = item.transform.GetChild(0).GetComponent<Image>();
            img.sprite = Global.Instance.SpriteCache.GetDropItemIcon(record.Key.Id);
            img.name = record.Key.MatType.ToString();
            item.name = index.ToString();
            listIcon.Add(record.Key, item.gameObject);
            var txtMat = item.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
            txtMat.text = "x" + record.Value;
            DataManager.instance.OwnedMaterials.AddItem(record.Key, record.Value, SMScene.Shop);
            index++;
        }
        // The icon animation starts from here, so it runs alongside the rest of Reset.
        StartCoroutine(ShowListIcon(listIcon.Values.ToList()));
    }

    /// <summary>
    /// Waits 0.1 s, resizes every icon, then slides the strip left by its full width over 3.5 s.
    /// Whenever the ScrollRect's normalized position reaches 0 or 1, DOKill(true) completes the
    /// tween early. That still fires OnComplete, so the gray button appears either way.
    /// </summary>
    IEnumerator ShowListIcon(List<GameObject> listIcon)
    {
        yield return Yielder.Get(0.1f);
        foreach (var l in listIcon)
        {
            l.GetComponentInChildren<FitSizeTool>().OnFitSize();
        }
        receivedContent.DOAnchorPos(new Vector2(-receivedContent.sizeDelta.x, receivedContent.anchoredPosition.y), 3.5f)
                        .OnUpdate(() =>
                        {
                            float v = scroll.horizontalNormalizedPosition;
                            if (v >= 1 || v <= 0)
                            {
                                receivedContent.DOKill(true);
                            }
                        })
                        .OnComplete(() =>
                        {

                            btnGray.gameObject.SetActive(true);
                        });
    }

    /// <summary>
    /// Scrolls to the first icon of a type by its position name. Example: icon "5" gives index (5 -
    /// 1) / 2 = 2, so x = -(2 * cellSize.x + 1 * spacing.x). Icons "1" and "2" give index 0, so x =
    /// +spacing.x. The same edge check as ShowListIcon stops the tween at either end.
    /// </summary>
    void ScrollToMaterial(MaterialType type)
    {
        // First throws if no icon of this type exists.
        var item = listIcon.First(x => x.Value.transform.GetChild(0).name == type.ToString());
        var index = (int.Parse(item.Value.transform.name) - 1) / 2;
        var grid = receivedContent.GetComponent<GridLayoutGroup>();
        var toMove = new Vector2(-(index * grid.cellSize.x + (index - 1) * grid.spacing.x), receivedContent.anchoredPosition.y);
        receivedContent.DOAnchorPos(toMove, 0.3f)
                        .OnUpdate(() =>
                        {
                            float v = scroll.horizontalNormalizedPosition;
                            if (v >= 1 || v <= 0)
                            {
                                receivedContent.DOKill(true);
                            }
                        });
        StartCoroutine(showOneByOne(type));
    }

    /// <summary>
    /// Fades the third child of each icon of the given type to transparent, one icon every 0.068 s,
    /// skipping any already at zero alpha.
    /// </summary>
    IEnumerator showOneByOne(MaterialType type)
    {
        var types = listIcon.Where(x => x.Key.MatType == type).Select(x => x.Value);
        foreach (GameObject t in types)
        {
            var img = t.transform.GetChild(2).GetComponent<Image>();
            if (img.color.a != 0)
            {
                img.DOFade(0, 0.05f);
            }
            yield return Yielder.Get(0.068f);
        }
    }

    /// <summary>
    /// Shakes the chest once, 1 s after Reset finishes building the rewards.
    /// </summary>
    IEnumerator StartProcess()
    {
        yield return new WaitForSeconds(1f);
        imgChest.GetComponent<Animator>().SetTrigger("Shake");
    }

    public void ShowNextMat()
    {
        if (listMat.Count == 0 || _isAnimating)
        {
            return;
        }

        // All materials have been revealed, so this press slides the popup to y = 0 and hides it.
        if (_currentMatIndex >= listMat.Count)
        {
            imgMatBg.gameObject.SetActive(false);
            this.rectTransform().DOAnchorPosY(0, 0.2f).OnComplete(() =>
            {
                Hide(true);
            });
            return;
        }

        state = State.ShowMaterial;
        btnGray.gameObject.SetActive(true);

        // The key at the current index is fetched by enumeration, so each call walks the
        // dictionary from the start.
        MaterialInfor matInfo = listMat.Keys.ElementAt(_currentMatIndex);
        int materialAmount = listMat[matInfo];
        imgMatBg.rectTransform.DOAnchorPosY(230, 0.2f);

        // Each branch sets the tier's badge, background and glow. S and P hide the panel image and
        // show the glow at half scale plus the extra S effect.
        if (matInfo != null)
        {
            _isAnimating = true;
            txtMaterialAmount.enabled = false;
            if (matInfo.MatType == MaterialType.B)
            {
                imgMatType.sprite = matTypeSprite[0];
                imgMatBg.sprite = matBGSprite[0];
                imgMatBg.enabled = true;
                imgMatEF.gameObject.SetActive(false);
                imgMatEF.transform.localScale = Vector2.one;
                imgSMatEF.gameObject.SetActive(false);
            }
            else if (matInfo.MatType == MaterialType.A)
            {
                imgMatType.sprite = matTypeSprite[1];
                imgMatBg.sprite = matBGSprite[1];
                imgMatBg.enabled = true;
                imgMatEF.sprite = matBGEFSprite[0];
                imgMatEF.gameObject.SetActive(true);
                imgMatEF.transform.localScale = Vector2.one;
                imgSMatEF.gameObject.SetActive(false);
            }
            else if (matInfo.MatType == MaterialType.S)
            {
                imgMatType.sprite = matTypeSprite[2];
                imgMatBg.enabled = false;
                imgMatEF.sprite = matBGEFSprite[1];
                imgMatEF.gameObject.SetActive(true);
                imgMatEF.transform.localScale = Vector2.one * 0.5f;
                imgSMatEF.gameObject.SetActive(true);
            }
            else if (matInfo.MatType == MaterialType.P)
            {
                imgMatType.sprite = matTypeSprite[3];
                imgMatBg.enabled = false;
                imgMatEF.sprite = matBGEFSprite[1];
                imgMatEF.gameObject.SetActive(true);
                imgMatEF.transform.localScale = Vector2.one * 0.5f;
                imgSMatEF.gameObject.SetActive(true);
            }
            SoundManager.instance.PlaySE(SoundManager.instance.ShowMaterialAC);
            txtMaterialName.text = matInfo.Name;
            txtMaterialAmount.text = "x" + materialAmount;
            imgMaterial.sprite = Global.Instance.SpriteCache.GetDropItemIcon(matInfo.Id);
            imgMatType.enabled = true;
            imgMatBg.gameObject.SetActive(true);
            imgMatEF.SetNativeSize();
            imgMatBg.SetNativeSize();
            imgChest.SetNativeSize();
            imgMatType.SetNativeSize();
            imgMaterial.SetNativeSize();
            // Each reveal shakes the chest again and scrolls the strip to that tier's first icon,
            // which also starts fading that tier's overlays.
            imgChest.GetComponent<Animator>().SetTrigger("Shake");
            ScrollToMaterial(matInfo.MatType);
            animtorShowingEF.gameObject.SetActive(true);

            // Bounce from 280 back to 230 over 0.4 s in total. The index advances and _isAnimating
            // clears only when the bounce finishes, so presses during the bounce are ignored.
            imgMatBg.rectTransform.DOAnchorPosY(280, 0.2f).OnComplete(() =>
            {
                imgMatBg.rectTransform.DOAnchorPosY(230, 0.2f).OnComplete(() =>
                {
                    txtMaterialAmount.enabled = true;
                    _currentMatIndex++;
                    animtorShowingEF.gameObject.SetActive(false);
                    _isAnimating = false;
                    // After the last reveal, the overlays of all four tiers fade together.
                    if (_currentMatIndex == listMat.Count)
                    {
                        StartCoroutine(showOneByOne(MaterialType.P));
                        StartCoroutine(showOneByOne(MaterialType.S));
                        StartCoroutine(showOneByOne(MaterialType.A));
                        StartCoroutine(showOneByOne(MaterialType.B));
                    }
                });
            });
        }
        else
        {
            // A null key skips the reveal and hides the popup the same way as the end of the list.
            imgMatBg.gameObject.SetActive(false);
            this.rectTransform().DOAnchorPosY(0, 0.2f).OnComplete(() =>
            {
                Hide(true);
            });
        }
    }
}
