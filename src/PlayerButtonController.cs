/*
 * Links the on-screen touch buttons to the player singleton. Clicked handlers pass presses to
 * PlayerController.Instance unless controls are locked or the UI is busy. Up handlers release held
 * directions. Show activates the panel, releases all buttons through Reset, then chooses the
 * visible controls by game mode. Hide releases the buttons and scales the panel to zero. Cooldown
 * for the two attack slots lives in a CoolDownButton component on each attack button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PlayerButtonController : MonoBehaviour
{
    public ETCButton ButtonAttack1;
    public ETCButton ButtonAttack2;
    public ETCButton ButtonInteract;
    public ETCButton ButtonLeft;
    public ETCButton ButtonRight;
    public ETCButton ButtonJump;

    public RectTransform ButtonLeftBG;
    public RectTransform ButtonRightBG;
    public RectTransform ButtonA1BG;
    public RectTransform ButtonA2BG;
    public RectTransform ButtonJumpBG;
    public RectTransform PackPassive;

    public ButtonBase ButtonPause;
    public ButtonBase ButtonInGameDebug;

    [SerializeField]
    private GameObject CoinGroup;
    [SerializeField]
    private GameObject TicketGroup;
    [SerializeField]
    private GameObject CandyGroup;
    public void Reset()
    {
        // Unity's bool conversion treats an unassigned or destroyed ButtonLeft as false, and then
        // no release calls are made.
        if (!ButtonLeft)
        {
            return;
        }
        // Only the left and right Up handlers do anything. Releasing them stops any held movement
        // from carrying on after the panel is shown or hidden.
        OnButtonLeftUp();
        OnButtonRightUp();
        OnButtonJumpUp();
        OnButtonInterractUp();
        OnButtonAttack1Up();
        OnButtonAttack2Up();
    }

    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Reset comes before the buttons reappear, so a direction held when the panel was hidden
        // does not keep moving the player.
        Reset();
        // All controls are switched on first, and the mode branch below then overrides them.
        ShowControls();

        // This undoes the zero scale that Hide applies.
        transform.localScale = Vector3.one;
        // Tutorial mode shows only the movement buttons, with no attack, jump, pause or coins.
        if (GameManager.Instance.gameMode.Equals(GameMode.Tutorial))
        {
            ShowAttack2Controller(false);
            ShowAttack1Controller(false);
            ShowJumpController(false);
            ShowMoveController(true);
            ButtonPause.gameObject.SetActive(false);
            CoinGroup.SetActive(false);
            
        }
        else
        {
            ShowAttack2Controller(true);
            ShowAttack1Controller(true);
            ShowJumpController(true);
            ShowMoveController(true);
            ButtonPause.gameObject.SetActive(true);
            CoinGroup.SetActive(true);
        }
    }

    public void OnButtonLeftClicked()
    {
        // The press is dropped when controls are locked or the UI is busy. The Up handlers have no
        // such check, so a release always reaches the player.
        if (PlayerController.Instance.IsLockControl || GameManager.Instance.IsUIBusy)
            return;
        PlayerController.Instance.ButtonLeftOnDown();
    }

    public void OnButtonRightClicked()
    {
        if (PlayerController.Instance.IsLockControl || GameManager.Instance.IsUIBusy) return;
        PlayerController.Instance.ButtonRightOnDown();

    }

    public void OnButtonAttack1Clicked()
    {
        if (PlayerController.Instance.IsLockControl || GameManager.Instance.IsUIBusy) return;
        PlayerController.Instance.DoAttack1();
    }

    public void OnButtonAttack2Clicked()
    {
        if (PlayerController.Instance.IsLockControl || GameManager.Instance.IsUIBusy) return;
        PlayerController.Instance.DoAttack2();
    }

    public void OnButtonInterractClicked()
    {

    }

    public void OnButtonJumpClicked()
    {
        if (PlayerController.Instance.IsLockControl || GameManager.Instance.IsUIBusy) return;
        PlayerController.Instance.ButtonJumpOnDown();
    }

    public void OnButtonLeftUp()
    {
        // This is not gated, so a release during locked control still stops movement started
        // earlier.
        PlayerController.Instance.ButtonLeftUp();
    }

    public void OnButtonRightUp()
    {
        PlayerController.Instance.ButtonRightUp();
    }

    public void OnButtonAttack1Up()
    {

    }

    public void OnButtonAttack2Up()
    {

    }

    public void OnButtonInterractUp()
    {

    }

    public void OnButtonJumpUp()
    {
    }

    public void OnButtonPauseClicked()
    {
        // The busy check runs first, so neither DelayClick nor Pause runs while the UI is busy.
        if (GameManager.Instance.IsUIBusy) return;
        GameManager.Instance.DelayClick();
        GameManager.Instance.Pause();
    }

    public void OnButtonDebugClicked()
    {

    }

    public void StartButtonAttack1CoolDown(float cooldownTime)
    {

        // This needs a CoolDownButton on the attack button and looks it up on every call.
        ButtonAttack1.GetComponent<CoolDownButton>().StartCoolDown(cooldownTime);
    }

    public bool IsSlot1CoolDown()
    {
        // This reads the cooldown flag directly from the button's CoolDownButton.
        return ButtonAttack1.GetComponent<CoolDownButton>()._isInCooldown;
    }

    public bool IsSlot2CoolDown()
    {
        return ButtonAttack2.GetComponent<CoolDownButton>()._isInCooldown;
    }

    public void StartButtonAttack2CoolDown(float cooldownTime)
    {
        ButtonAttack2.GetComponent<CoolDownButton>().StartCoolDown(cooldownTime);
    }

    public void ShowMoveController(bool show = true)
    {
        ButtonLeft.gameObject.SetActive(show);
        ButtonRight.gameObject.SetActive(show);
    }

    public void ShowAttack1Controller(bool show = true)
    {
        ButtonAttack1.gameObject.SetActive(show);
    }

    public void ShowAttack2Controller(bool show = true)
    {
        ButtonAttack2.gameObject.SetActive(show);
    }

    public void ShowJumpController(bool show = true)
    {
        ButtonJump.gameObject.SetActive(show);
    }

    /// <summary>
    /// Only the five gameplay buttons are hidden here. Pause and the coin group are left as they
    /// are.
    /// </summary>
    public void HideControls()
    {
        ButtonAttack1.gameObject.SetActive(false);
        ButtonAttack2.gameObject.SetActive(false);
        ButtonJump.gameObject.SetActive(false);
        ButtonLeft.gameObject.SetActive(false);
        ButtonRight.gameObject.SetActive(false);
    }

    public void ShowControls()
    {

        ButtonAttack1.gameObject.SetActive(true);
        ButtonAttack2.gameObject.SetActive(true);
        ButtonJump.gameObject.SetActive(true);
        ButtonLeft.gameObject.SetActive(true);
        ButtonRight.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Reset();
        // A zero scale hides the panel but keeps its GameObject active, unlike SetActive(false).
        transform.localScale = Vector3.zero;
    }
}
