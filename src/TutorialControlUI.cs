/*
 * Runs the first-play tutorial as a chain of highlighted buttons. A mask covers the screen, the
 * target's Canvas overrides sorting to sit above it, and an animated arrow points at the target.
 * Each tutorial button raises OnButtonStepClicked. The handler runs a coroutine that lowers the
 * clicked canvas and then highlights the next target, chosen by which object was clicked.
 * UpdateStep(DirectMailBox) starts the chain. The final play click marks the tutorial played and
 * saves to the cloud.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialControlUI : Singleton<TutorialControlUI>
{
    /// <summary>
    /// Mask color taken from the inspector at Start; used on the steps that darken the screen.
    /// </summary>
    private Color black;

    [SerializeField]
    private Image blackMask;

    [SerializeField]
    private RectTransform arrowDirect;

    [Header("MailBox")]
    [SerializeField]
    private Canvas mailBoxIcon;
    
    /// <summary>
    /// Created at runtime on the spawned tutorial mail, so it is not serialized and not in steps.
    /// </summary>
    private Canvas mailItem;

    [SerializeField]
    private Canvas claimGiftIcon;

    [SerializeField]
    private Canvas closeMailBox;

    [SerializeField]
    [Header("MaterialExtract")]
    private Canvas bagIcon;

    [SerializeField]
    private Canvas extractDetail;

    [SerializeField]
    private Canvas btnWeaponSpells;

    [SerializeField]
    private Canvas extractField;

    [SerializeField]
    private Canvas closeRefund;

    [SerializeField]
    private Canvas closeMaterialBag;

    /// <summary>
    /// Created at runtime on the bag's material button, for the same reason.
    /// </summary>
    private Canvas material11;

    [Header("SelectWeapon")]
    [SerializeField]
    private Canvas weaponBagIcon;

    [SerializeField]
    private Canvas craftWeapon;

    [SerializeField]
    private Canvas closeWeaponBag;

    [SerializeField]
    [Header("SelectLevel")]
    private Canvas btnLevel11;

    [SerializeField]
    private Canvas btnplay;

    [SerializeField]
    private Canvas characterPosition;

    /// <summary>
    /// Canvases that HideAllSteps lowers; mailBoxIcon appears twice, which only clears its flag
    /// twice.
    /// </summary>
    private List<Canvas> steps;

    /// <summary>
    /// Last highlighted canvas; it is lowered before the next target is raised.
    /// </summary>
    private Canvas preIconShow;

    private RectTransform arrowAnim;

    /// <summary>
    /// White with near-zero alpha: the mask stays active while barely visible.
    /// </summary>
    private Color white = new Color(1f, 1f, 1f, 3.92156886E-3f);

    public TutorialStep CurrentStep { get; private set; }

    /// <summary>
    /// Editor helper, run from the component's context menu, that prepares the serialized step
    /// buttons ahead of time.
    /// </summary>
    [ContextMenu("Add button tutorial")]
    private void AddButtonTutorialInStepButton()
    {
        AddButtonTutorial(mailBoxIcon.gameObject);
        AddButtonTutorial(claimGiftIcon.gameObject);
        AddButtonTutorial(closeMailBox.gameObject);
        AddButtonTutorial(bagIcon.gameObject);
        AddButtonTutorial(extractDetail.gameObject);
        AddButtonTutorial(btnWeaponSpells.gameObject);
        AddButtonTutorial(extractField.gameObject);
        AddButtonTutorial(closeRefund.gameObject);
        AddButtonTutorial(closeMaterialBag.gameObject);
        AddButtonTutorial(weaponBagIcon.gameObject);
        AddButtonTutorial(craftWeapon.gameObject);
        AddButtonTutorial(closeWeaponBag.gameObject);
        AddButtonTutorial(btnLevel11.gameObject);
        AddButtonTutorial(btnplay.gameObject);
    }

    /// <summary>
    /// Adds any missing ButtonTutorial, Canvas and GraphicRaycaster. The raycaster lets the
    /// separately sorted canvas receive clicks. Sorting order 15 on the UI layer takes effect only
    /// while overrideSorting is true.
    /// </summary>
    private void AddButtonTutorial(GameObject b)
    {
        if (b.GetComponent<ButtonTutorial>() == null)
        {
            b.AddComponent<ButtonTutorial>();
        }
        if (b.GetComponent<Canvas>() == null)
        {
            b.AddComponent<Canvas>();
        }
        if (b.GetComponent<GraphicRaycaster>() == null)
        {
            b.AddComponent<GraphicRaycaster>();
        }
        Canvas component = b.GetComponent<Canvas>();
        component.overrideSorting = true;
        component.sortingLayerName = "UI";
        component.sortingOrder = 15;
    }

    /// <summary>
    /// Arrow setup needs blackMask and arrowDirect's first child in place. The list is built before
    /// HideAllSteps, which iterates it.
    /// </summary>
    private void Start()
    {
        Sydelio.Common.EventDispatcher.AddListener(Sydelio.Common.EventKey.OnButtonStepClicked, OnButtonStepBeClicked);
        black = blackMask.color;
        arrowAnim = arrowDirect.GetChild(0).GetComponent<RectTransform>();
        DoArrowAnim(isUp: true);
        steps = new List<Canvas>();
        steps.Add(mailBoxIcon);
        steps.Add(claimGiftIcon);
        steps.Add(mailBoxIcon);
        steps.Add(closeMailBox);
        steps.Add(bagIcon);
        steps.Add(extractDetail);
        steps.Add(btnWeaponSpells);
        steps.Add(extractField);
        steps.Add(closeRefund);
        steps.Add(closeMaterialBag);
        steps.Add(weaponBagIcon);
        steps.Add(craftWeapon);
        steps.Add(closeWeaponBag);
        steps.Add(btnLevel11);
        steps.Add(btnplay);
        HideAllSteps();
    }

    private void DoArrowAnim(bool isUp)
    {
        // Moves the arrow's child between x -20 (ease out) and -60 (ease in) over 0.5 s. Each
        // completion starts the opposite leg, so the bounce never stops on its own.
        arrowAnim.DOAnchorPosX(isUp ? (-20) : (-60), 0.5f).SetEase(isUp ? Ease.OutCubic : Ease.InCubic).OnComplete(delegate
        {
            DoArrowAnim(!isUp);
        });
    }

    private void HideAllSteps()
    {
        foreach (Canvas step in steps)
        {
            step.overrideSorting = false;
        }
    }

    private void OnDestroy()
    {
        Sydelio.Common.EventDispatcher.RemoveListener(Sydelio.Common.EventKey.OnButtonStepClicked, OnButtonStepBeClicked);
    }

    /// <summary>
    /// Logs and stores every step and makes the arrow visible, but only DirectMailBox triggers an
    /// action here.
    /// </summary>
    public void UpdateStep(TutorialStep currentStep)
    {
        Tracking.LogTutorial(currentStep);
        CurrentStep = currentStep;
        if (!arrowDirect.gameObject.activeInHierarchy)
        {
            arrowDirect.gameObject.SetActive(true);
        }
        switch (CurrentStep)
        {
            case TutorialStep.DirectMailBox:
                DirectMailBox();
                break;
        }
    }

    /// <summary>
    /// dirArrow 0 leaves the arrow where it is, which is how the previous icon is lowered without
    /// moving the arrow. btnLevel11 has nested canvases, so each one gets the same flag.
    /// </summary>
    private void ShowMaskAttachIconTarget(Canvas icon, Color maskColor, int dirArrow, bool activeIcon = true)
    {
        blackMask.color = maskColor;
        blackMask.gameObject.SetActive(true);
        icon.overrideSorting = activeIcon;
        if (icon == btnLevel11)
        {
            Canvas[] componentsInChildren = icon.GetComponentsInChildren<Canvas>();
            foreach (Canvas canvas in componentsInChildren)
            {
                canvas.overrideSorting = activeIcon;
            }
        }
        preIconShow = icon;
        if (dirArrow != 0)
        {
            SetArrowDirect(dirArrow, icon.rectTransform());
        }
    }

    private IEnumerator OnButtonStepBeClickedDelay(object obj)
    {
        // Order matters: every listed step is lowered, then the clicked canvas, then the previous
        // icon under a faint mask, and only then is the next target raised.
        HideAllSteps();
        Canvas objectBeClicked = (Canvas)obj;
        objectBeClicked.overrideSorting = false;
        if (preIconShow)
        {
            ShowMaskAttachIconTarget(preIconShow, white, 0, activeIcon: false);
        }
        if (objectBeClicked == mailBoxIcon)
        {
            // Frees the arrow from the mailbox icon before it is reparented to the new mail item.
            arrowDirect.SetParent(null);
            SpawnGiveMaterialMailBox();
            // mailItem is assigned by SpawnGiveMaterialMailBox, so that call must come first.
            ShowMaskAttachIconTarget(mailItem, white, 4);
        }
        else if (objectBeClicked == mailItem)
        {
            ShowMaskAttachIconTarget(claimGiftIcon, white, 2);
        }
        else if (objectBeClicked == claimGiftIcon)
        {
            ShowMaskAttachIconTarget(closeMailBox, white, 4);
        }
        else if (objectBeClicked == closeMailBox)
        {
            // Records the step change and switches to the dark mask for the bag.
            UpdateStep(TutorialStep.DirectBag);
            ShowMaskAttachIconTarget(bagIcon, black, 3);
        }
        else if (objectBeClicked == bagIcon)
        {
            extractDetail.overrideSorting = true;
            blackMask.color = black;
            MaterialShowUpPanel materialBag = Menu.Instance.MaterialBagPanel.showUpPanel;
            // The arrow image is hidden for 1 s while the bag panel opens, then the chain looks up
            // the material button.
            arrowDirect.GetChild(0).GetComponent<Image>().enabled = false;
            yield return Yielder.Get(1f);
            arrowDirect.GetChild(0).GetComponent<Image>().enabled = true;
            GameObject materialButton = materialBag.GetMaterialButtonTutorial("m1-1");
            if (materialButton == null)
            {
                Debug.LogError("Null material button");
                // With no button found, the chain stops here and no further target is highlighted.
                yield break;
            }
            // AddButtonTutorial then adds the raycaster and ButtonTutorial to the new canvas and
            // sets its sorting.
            material11 = materialButton.AddComponent<Canvas>();
            AddButtonTutorial(material11.gameObject);
            ShowMaskAttachIconTarget(material11, white, 4);
        }
        else if (objectBeClicked == material11)
        {
            // Fills the detail panel with tutorial values before the extract button is
            // highlighted.
            Menu.Instance.MaterialBagPanel.showUpPanel.detailMaterialPanel.SetValueInTutorial();
            ShowMaskAttachIconTarget(extractDetail, white, 1);
        }
        else if (objectBeClicked == extractDetail)
        {
            ShowMaskAttachIconTarget(btnWeaponSpells, white, 2);
        }
        else if (objectBeClicked == btnWeaponSpells)
        {
            ShowMaskAttachIconTarget(extractField, white, 3);
        }
        else if (objectBeClicked == extractField)
        {
            ShowMaskAttachIconTarget(closeRefund, white, 1);
        }
        else if (objectBeClicked == closeRefund)
        {
            // Waits 2 s before pointing at the bag's close button.
            yield return Yielder.Get(2f);
            ShowMaskAttachIconTarget(closeMaterialBag, white, 4);
        }
        else if (objectBeClicked == closeMaterialBag)
        {
            UpdateStep(TutorialStep.CraftBommerang);
            ShowMaskAttachIconTarget(weaponBagIcon, black, 3);
        }
        else if (objectBeClicked == weaponBagIcon)
        {
            arrowAnim.gameObject.SetActive(false);
            yield return Yielder.Get(0.5f);
            arrowAnim.gameObject.SetActive(true);
            ShowMaskAttachIconTarget(craftWeapon, white, 3);
        }
        else if (objectBeClicked == craftWeapon)
        {
            // Waits for weapon 6's craft duration plus 0.5 s. Example: a 3 s craft waits 3.5 s
            // before pointing at the close button.
            yield return Yielder.Get(DataManager.instance.UserWeaponData.GetWeapon(6).CraftDuration + 0.5f);
            ShowMaskAttachIconTarget(closeWeaponBag, white, 4);
        }
        else if (objectBeClicked == closeWeaponBag)
        {
            ShowMaskAttachIconTarget(btnLevel11, black, 3);
            // The marker canvas sorts at 16, above the raised level button at 15, so it stays
            // visible on top of it.
            characterPosition.sortingOrder = 16;
            btnLevel11.sortingOrder = 15;
        }
        else if (objectBeClicked == btnLevel11)
        {
            ShowMaskAttachIconTarget(btnplay, white, 4);
            // Moves both canvases down to 12 and 11 once the level is chosen.
            characterPosition.sortingOrder = 12;
            btnLevel11.sortingOrder = 11;
        }
        else if (objectBeClicked == btnplay)
        {
            // End of the chain: the mask and arrow are hidden, the level button's canvases stay
            // raised, and completion is stored and saved to the cloud.
            blackMask.gameObject.SetActive(false);
            arrowDirect.gameObject.SetActive(false);
            Canvas[] componentsInChildren = btnLevel11.GetComponentsInChildren<Canvas>();
            foreach (Canvas canvas in componentsInChildren)
            {
                canvas.overrideSorting = true;
            }
            PrefData.PlayedTutorial = true;
            Sydelio.CloudData.CloudManager.Instance.SaveDataToCloud(false, false);
        }
        yield return null;
    }

    private void OnButtonStepBeClicked(object obj)
    {
        // Runs as a coroutine so that steps can wait for panels and crafting before highlighting
        // the next target.
        StartCoroutine(OnButtonStepBeClickedDelay(obj));
    }

    /// <summary>
    /// Reparents the arrow to the target, centers it, and offsets it by half the target's size plus
    /// 50 on one side: 1 left (rotated 180), 2 right (0), 3 above (90), 4 below (-90). Example: for
    /// a 200x100 target, dir 4 gives position (0, -100). Any other value leaves the arrow centered
    /// with its previous rotation.
    /// </summary>
    private void SetArrowDirect(int dir, RectTransform rect)
    {
        Vector2 size = rect.rect.size;
        arrowDirect.SetParent(rect);
        arrowDirect.anchoredPosition = Vector2.zero;
        switch (dir)
        {
            case 1:
                arrowDirect.eulerAngles = new Vector3(0f, 0f, 180f);
                arrowDirect.anchoredPosition += Vector2.left * (size.x / 2f + 50f);
                break;
            case 2:
                arrowDirect.eulerAngles = new Vector3(0f, 0f, 0f);
                arrowDirect.anchoredPosition += Vector2.right * (size.x / 2f + 50f);
                break;
            case 3:
                arrowDirect.eulerAngles = new Vector3(0f, 0f, 90f);
                arrowDirect.anchoredPosition += Vector2.up * (size.y / 2f + 50f);
                break;
            case 4:
                arrowDirect.eulerAngles = new Vector3(0f, 0f, -90f);
                arrowDirect.anchoredPosition += Vector2.down * (size.y / 2f + 50f);
                break;
        }
    }

    /// <summary>
    /// First step: dims the screen and raises the mailbox icon with the arrow below it.
    /// </summary>
    public void DirectMailBox()
    {
        blackMask.gameObject.SetActive(true);
        mailBoxIcon.overrideSorting = true;
        SetArrowDirect(4, mailBoxIcon.rectTransform());
    }

    private void SpawnGiveMaterialMailBox()
    {
        MessageInfo messageInfo = new MessageInfo();
        messageInfo.ID = "TutorialNewbie";
        // DateTime.ToString uses the local time and current culture format.
        messageInfo.Time = System.DateTime.Now.ToString();
        messageInfo.Title = "Newbie Gift";
        messageInfo.Description = "Welcome to the hunting season. Here is a gift for you. Claim and Open!";
        messageInfo.Type = MailType.Gift;
        // Gift contents: four materials plus 3000 coins.
        messageInfo.Data.Materials = new MaterialSimpleInfo[4]
        {
            new MaterialSimpleInfo("m3-1", 11),
             new MaterialSimpleInfo("m1-1", 10),
              new MaterialSimpleInfo("m3-2", 5),
               new MaterialSimpleInfo("m5-1", 11)
        };
        messageInfo.Data.Currencies = new GiftCurrencyInfo[1]
        {
            new GiftCurrencyInfo(SMCurreny.Coin, 3000)
        };
        Menu.Instance.MailBoxPanel.mailContent.AddListMailBox(new List<MessageInfo>
        {
            messageInfo
        });
        // Takes the list's item at index 0 as the tutorial mail and prepares it as a clickable
        // tutorial button.
        mailItem = Menu.Instance.MailBoxPanel.mailContent.listMailBoxItem[0].gameObject.AddComponent<Canvas>();
        AddButtonTutorial(mailItem.gameObject);
    }
}
