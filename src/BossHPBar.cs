/*
 * Health bar with a name label, whose show only activates the object and skips the Canvas sorting
 * setup done by HPBar.show.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossHPBar : HPBar
{
    [SerializeField] protected TextMeshProUGUI _textName;

    public BossHPBar()
    {

    }
    // Start is called before the first frame update
    new void Start()
    {
    }

    public virtual void setName(string bName = "Boss")
    {
        _textName.text = bName;
    }

    public override void show()
    {
        gameObject.SetActive(true);
    }
}
