/*
 * Builds and runs a paged monster encyclopedia: one button per enemy in monsterData, laid out 25
 * per grid page, with a container that slides horizontally between pages and a difficulty selector
 * that switches which stat set is shown. Awake works out the page count, clones grids and buttons,
 * wires the listeners and selects the first monster; Start then resizes every icon, which depends
 * on the buttons already existing. Selection state lives in currentMonsterButton,
 * currentEnemy3Info and CurrentLOD, and each difficulty change redraws the selected monster
 * through OnBtnMonsterClicked. Button i refers to ListEnemyDatas[i] because buttons are created in
 * page order.
 */
using DG.Tweening;
using Sydelio.Common;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonsterPediaPanel : MonoFrame
{
    [SerializeField]
    [Header("Data")]
    private GEnemyLevelData monsterData;

    [SerializeField]
    [Header("Mode Buttons")]
    private ButtonBase btnPreMode;

    [SerializeField]
    private ButtonBase btnNextMode;

    [SerializeField]
    private TextMeshProUGUI modeName;

    [SerializeField]
    private TextMeshProUGUI monsterName;

    [SerializeField]
    [Header("Page Buttons")]
    private ButtonBase btnPrePageMonster;

    [SerializeField]
    private ButtonBase btnNextPageMonster;

    [SerializeField]
    private TextMeshProUGUI pageName;

    [SerializeField]
    [Header("Info Enemy")]
    private TextMeshProUGUI txtMonsterName;

    [SerializeField]
    private TextMeshProUGUI txtMonsterZone;

    [SerializeField]
    private TextMeshProUGUI txtMonsterDesc;

    [SerializeField]
    private TextMeshProUGUI txtHealth;

    [SerializeField]
    private TextMeshProUGUI txtDamge;

    [SerializeField]
    private TextMeshProUGUI txtCoin;

    [SerializeField]
    private TextMeshProUGUI txtMoveSpeed;

    [SerializeField]
    [Header("Group Layout")]
    private RectTransform gridContainerTrans;

    [SerializeField]
    private RectTransform gridMonster;

    /// <summary>
    /// Page grids in order; AssignVariable adds gridMonster as page 0 and SpawnButton appends the
    /// clones.
    /// </summary>
    [SerializeField]
    private List<RectTransform> listRectMonsterContainer;

    [SerializeField]
    private ButtonBase monsterButton;

    [SerializeField]
    private Image selectCard;
    /// <summary>
    /// Filled by SpawnButton in the same order as ListEnemyDatas, so list positions line up with
    /// enemy indices.
    /// </summary>
    private List<ButtonBase> listMonsterButton;

    private int IndexPage
    {
        get
        {
            return indexPage;
        }

        // Only values below numberPage are stored, but the "page/total" label is rewritten on
        // every set; index 1 of 3 shows "2/3".
        set
        {
            if (value < numberPage && indexPage >= 0)
            {
                indexPage = value;
            }
            pageName.text = (indexPage + 1) + "/" + numberPage;
        }
    }

    private LevelOfDifficult CurrentLOD
    {
        get
        {
            return currentLOD;
        }

        // Setting the difficulty also writes its enum name to the mode label.
        set
        {
            currentLOD = value;
            modeName.text = currentLOD.ToString();
        }
    }

    private int indexPage;
    private int numberPage;
    private LevelOfDifficult currentLOD;
    private float firstAnchorContainer;
    private EnemyInfor3Level currentEnemy3Info;
    private ButtonBase currentMonsterButton;

    /// <summary>
    /// Clones gridMonster until there is one grid per page, each shifted right by its own width
    /// times its page index, so page 2 sits two widths to the right of the original.
    /// </summary>
    private void SpawnButton()
    {
        while (numberPage > listRectMonsterContainer.Count)
        {
            RectTransform grid = Instantiate(gridMonster, gridContainerTrans);
            grid.anchoredPosition += Vector2.right * (listRectMonsterContainer.Count * grid.sizeDelta.x);
            listRectMonsterContainer.Add(grid);
        }

        listMonsterButton = new List<ButtonBase>(gridContainerTrans.childCount);

        // Every page except the last gets exactly 25 buttons, and the last takes the remainder: 60
        // enemies give 25, 25 and 10.
        for (var i = 0; i < numberPage - 1; i++)
        {
            for (var t = 0; t < 25; t++)
            {
                var btnItem = Instantiate(monsterButton, listRectMonsterContainer[i]);
                listMonsterButton.Add(btnItem);
            }
        }

        int remainNum = monsterData.ListEnemyDatas.Count - listMonsterButton.Count;

        for (int i = 0; i < remainNum; i++)
        {
            var btnItem = Instantiate(monsterButton, listRectMonsterContainer[numberPage - 1]);
            listMonsterButton.Add(btnItem);
        }

        // Starts on the first page with the back button hidden; OnChangePage(0, 0) only logs
        // because the two indices are equal.
        IndexPage = 0;
        btnPrePageMonster.gameObject.SetActive(false);

        OnChangePage(0, 0);
    }

    private void AssignVariable()
    {
        CurrentLOD = LevelOfDifficult.Easy;

        // Ceiling division by 25: 60 enemies give 60 / 25 = 2, plus one for the remainder of 10,
        // so 3 pages; 50 enemies give exactly 2.
        numberPage = monsterData.ListEnemyDatas.Count / 25;

        if (monsterData.ListEnemyDatas.Count % 25 != 0)
        {
            numberPage++;
        }
        // The original grid must be page 0 before SpawnButton compares numberPage with the list
        // count.
        listRectMonsterContainer.Add(gridMonster);

        SpawnButton();
    }

    private void AssignEventButton()
    {
        // Assign Mode Buttons Event
        btnPreMode.onClick.AddListener(OnPreModeClicked);

        btnNextMode.onClick.AddListener(OnNextModeClicked);

        // Assign Page Action Buttons Event
        btnPrePageMonster.onClick.AddListener(OnPrePageMonsterClicked);

        btnNextPageMonster.onClick.AddListener(OnNextPageMonsterClicked);

        // Assign Monster Item Button Event
        for (var i = 0; i < listMonsterButton.Count; i++)
        {
            // A per-iteration copy, so each listener captures its own index instead of the final
            // value of i.
            var index = i;
            listMonsterButton[index].onClick.AddListener(() =>
            {
                OnBtnMonsterClicked(listMonsterButton[index], monsterData.ListEnemyDatas[index], CurrentLOD);
            });
            // The icon sits on the button's first child and is looked up by the enemy's SID.
            listMonsterButton[index].transform.GetChild(0)
                .GetComponent<Image>().sprite = Global.Instance.SpriteCache
                .GetEnemyIcon(monsterData.ListEnemyDatas[index].SID);
        }
        // Selects the first enemy so the detail labels are filled on open; this needs at least one
        // enemy and one button.
        OnBtnMonsterClicked(listMonsterButton[0], monsterData.ListEnemyDatas[0], CurrentLOD);
    }


    /// <summary>
    /// The order matters: AssignEventButton reads listMonsterButton, which exists only after
    /// AssignVariable has spawned the buttons.
    /// </summary>
    void Awake()
    {
        AssignVariable();

        AssignEventButton();
    }

    protected override void Start()
    {
        base.Start();
         // Runs after Awake has spawned the buttons; each button needs an MPediaItem component.
         for (var i = 0; i < listMonsterButton.Count; i++)
            {
                listMonsterButton[i].GetComponent<MPediaItem>().OnNativesizeIcon();
            }
    }

    private void OnPreModeClicked()
    {
        // Steps the difficulty down one level and hides the back button at Easy; at Easy the
        // switch does nothing and the monster is only redrawn.
        switch (CurrentLOD)
        {
            case LevelOfDifficult.Hard:
                CurrentLOD = LevelOfDifficult.Easy;
                btnPreMode.gameObject.SetActive(false);
                break;

            case LevelOfDifficult.Hell:
                CurrentLOD = LevelOfDifficult.Hard;
                btnPreMode.gameObject.SetActive(true);
                btnNextMode.gameObject.SetActive(true);
                break;

            default:
                break;
        }

        // Redraws the selected monster with the stats of the new difficulty.
        OnBtnMonsterClicked(currentMonsterButton, currentEnemy3Info, CurrentLOD);
    }

    private void OnNextModeClicked()
    {
        // Steps the difficulty up one level, showing both buttons at Hard and hiding the forward
        // button at Hell.
        switch (CurrentLOD)
        {
            case LevelOfDifficult.Easy:
                CurrentLOD = LevelOfDifficult.Hard;
                btnPreMode.gameObject.SetActive(true);
                btnNextMode.gameObject.SetActive(true);
                break;

            case LevelOfDifficult.Hard:
                CurrentLOD = LevelOfDifficult.Hell;
                btnNextMode.gameObject.SetActive(false);
                break;

            default:
                break;
        }

        OnBtnMonsterClicked(currentMonsterButton, currentEnemy3Info, CurrentLOD);
    }
    private void OnPrePageMonsterClicked()
    {
        int currentIndex = IndexPage;
        // The guard keeps the index at 0 or above; the back button hides once the first page is
        // reached.
        if (IndexPage > 0)
        {
            IndexPage--;
            OnChangePage(currentIndex, IndexPage);

            btnNextPageMonster.gameObject.SetActive(true);

            if (IndexPage == 0)
            {
                btnPrePageMonster.gameObject.SetActive(false);
            }
        }
    }

    private void OnNextPageMonsterClicked()
    {
        int currentIndex = IndexPage;
        // The guard keeps the index at numberPage - 1 or below; the forward button hides on the
        // last page.
        if (IndexPage < numberPage - 1)
        {
            IndexPage++;
            OnChangePage(currentIndex, IndexPage);

            btnPrePageMonster.gameObject.SetActive(true);
            if (IndexPage == numberPage - 1)
            {
                btnNextPageMonster.gameObject.SetActive(false);
            }
        }
    }

    private void OnChangePage(int currentIndex, int nextIndex)
    {
        Debug.LogFormat("CurrentIndex {0} NextIndex {1}", currentIndex, nextIndex);
        if (nextIndex != currentIndex)
        {
            // Going forward moves the container left (m = -1) by its own width, and going back
            // moves it right; a width of 800 at x 0 going forward tweens to -800 over 0.383 s.
            int m = nextIndex > currentIndex ? -1 : 1;
            // Completes any running slide first, so the new target is computed from a settled
            // position and quick clicks still land on whole pages.
            gridContainerTrans.DOKill(true);
            firstAnchorContainer = gridContainerTrans.anchoredPosition.x + gridContainerTrans.sizeDelta.x;
            gridContainerTrans.DOAnchorPosX(gridContainerTrans.anchoredPosition.x + gridContainerTrans.sizeDelta.x * m, .383f);

            // Clicks the first child of the new page so that page's first monster becomes the
            // selection.
            listRectMonsterContainer[nextIndex].transform.GetChild(0).GetComponent<ButtonBase>().onClick.Invoke();
        }
    }

    private void OnBtnMonsterClicked(ButtonBase monsterButton, EnemyInfor3Level enemy3Info, LevelOfDifficult lOD)
    {
        if (!selectCard.gameObject.activeInHierarchy)
        {
            selectCard.gameObject.SetActive(true);
        }
        // The highlight moves under the chosen button as its first child, so it draws behind the
        // button's other children; local position and scale are reset because reparenting keeps
        // the world transform.
        selectCard.transform.SetParent(monsterButton.transform);
        selectCard.transform.SetAsFirstSibling();
        selectCard.transform.localPosition = Vector3.zero;
        selectCard.transform.localScale = Vector3.one;

        currentEnemy3Info = enemy3Info;
        currentMonsterButton = monsterButton;
        monsterName.text = enemy3Info.Name;

        string zoneName = string.Empty;

        // KindZone is read as flags, and each set flag appends its name after a space:
        // Forest|IcyCave gives " Forest IcyCave".
        if (enemy3Info.KindZone != KindZone.None)
        {
            if ((enemy3Info.KindZone & KindZone.Forest) == KindZone.Forest)
            {
                zoneName += " " + KindZone.Forest.ToString();
            }
            if ((enemy3Info.KindZone & KindZone.FrozenRiver) == KindZone.FrozenRiver)
            {
                zoneName += " " + KindZone.FrozenRiver.ToString();
            }
            if ((enemy3Info.KindZone & KindZone.IcyCave) == KindZone.IcyCave)
            {
                zoneName += " " + KindZone.IcyCave.ToString();
            }
            if ((enemy3Info.KindZone & KindZone.SandKingdom) == KindZone.SandKingdom)
            {
                zoneName += " " + KindZone.SandKingdom.ToString();
            }
        }
            
        txtMonsterZone.text = "Location:<color=#467D9DFF>" + zoneName + "</color>";
        txtMonsterDesc.text = "*A rare footage of " + enemy3Info.Name;
        monsterButton.gameObject.SetActive(true);
        monsterButton.GetComponent<Image>().sprite = enemy3Info.Avatar;
        EnemyBaseInfor enemyInfo = null;
        switch (lOD)
        {
            case LevelOfDifficult.Easy:
                enemyInfo = enemy3Info.EasyMode;
                break;

            case LevelOfDifficult.Hard:
                enemyInfo = enemy3Info.HardMode;
                break;

            case LevelOfDifficult.Hell:
                enemyInfo = enemy3Info.HellMode;
                break;

            default:
                break;
        }

        // An unmatched difficulty or a missing stat set leaves enemyInfo null, and the four stat
        // labels keep the previous values.
        if (enemyInfo != null)
        {
            txtHealth.text = enemyInfo.Hp.ToString();
            txtDamge.text = enemyInfo.Damage.ToString();
            txtCoin.text = enemyInfo.CoinValue.ToString();
            txtMoveSpeed.text = enemyInfo.MoveSpeed.ToString();
        }     
    }

    /// <summary>
    /// The Easy, Hard, Hell order is the order the mode buttons step through.
    /// </summary>
    public enum LevelOfDifficult
    {
        Easy,
        Hard,
        Hell
    }
}
