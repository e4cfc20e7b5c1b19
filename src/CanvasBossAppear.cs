using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story dialog over the level: the hero's and the boss's portraits and the current line; the one
/// not speaking is dimmed. With isBoss on it is the boss's appearance: its portrait and name.
/// </summary>
public class CanvasBossAppear : MonoBehaviour
{
    public bool isBoss;

    [SerializeField] private Image imgCharacter;
    [SerializeField] private Image imgBoss;
    [SerializeField] private TMP_Text txtLine;

    public void SetUpDialog(string imgCharacter, string imgBoss, string line, bool characterTalking)
    {
        gameObject.SetActive(true);
        SetPortrait(this.imgCharacter, imgCharacter, characterTalking);
        SetPortrait(this.imgBoss, imgBoss, !characterTalking);
        txtLine.text = line;
    }

    // The boss's appearance for a moment once the loading screen is gone, then the boss enters.
    public IEnumerator ShowBoss(Boss boss)
    {
        yield return new WaitUntil(() => !GameManager.Instance.IsUIBusy);
        isBoss = true;
        SetUpDialog(string.Empty, "boss_" + boss.id.ToString().ToLower(), boss.info.Name, false);
        yield return new WaitForSeconds(2f);
        Hide();
        boss.DoPrepare(0);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SetPortrait(Image image, string spriteName, bool talking)
    {
        // An empty name hides that portrait.
        image.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
        if (string.IsNullOrEmpty(spriteName)) return;
        image.sprite = Global.Instance.SpriteCache.GetBossUISprite(spriteName);
        image.color = talking ? Color.white : Color.gray;
    }
}
