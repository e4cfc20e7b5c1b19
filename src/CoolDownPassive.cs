/*
 * A cooldown overlay with a countdown. StartCoolDown tweens the background image's fill between
 * two amounts while a label shows the whole seconds left, then clears the label. The references
 * are filled by the Get reference context menu from this object and its first two children.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoolDownPassive : MonoBehaviour {
    [SerializeField]
    private Image mainCooldown;
    [SerializeField]
    private Image bgCooldown;
    [SerializeField]
    private TextMeshProUGUI time;

    [ContextMenu("Get reference")]
    void Setup() {
        mainCooldown = GetComponent<Image>();
        bgCooldown = transform.GetChild(0).GetComponent<Image>();
        time = transform.GetChild(1).GetComponent<TextMeshProUGUI>();

        bgCooldown.fillAmount = 0;
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.C)) {
            StartCoolDown(5f);
        }
    }

    public void StartCoolDown(float cooldownTime, float startFillAmount = 0, float endFillAmount = 1, bool isReverse = false) {
        // Ends any fill tween already running on this image before the new one starts.
        bgCooldown.DOKill(true);

        var timeRun = cooldownTime;
        bgCooldown.fillAmount = startFillAmount;
        bgCooldown.DOFillAmount(endFillAmount, cooldownTime).OnUpdate(() => {
            // Rounds up before subtracting: with 5 s, after 0.3 s timeRun is 4.7 and the label
            // shows 5.
            time.text = Mathf.CeilToInt(timeRun).ToString();
            timeRun -= Time.deltaTime;
        }).OnComplete(() => {
            time.text = string.Empty;
            bgCooldown.fillAmount = endFillAmount;
            if(isReverse) {
                // Reverse ends on the opposite fill: an end of 1 gives 0, and an end of 0 gives 1.
                bgCooldown.fillAmount = Mathf.Abs(endFillAmount - 1f);
            }
        });
    }

    public void SetFillAmout(float fillAmount) {
        bgCooldown.DOKill(true);
        bgCooldown.fillAmount = fillAmount;
    }

    public void SetImage(Sprite main, Sprite bg) {
        mainCooldown.sprite = main;
        bgCooldown.sprite = bg;
    }
}
