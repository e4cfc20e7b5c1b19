/*
 * Enemy entry in a list: Init shows the enemy's cached icon and writes the amount as text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyItem : MonoBehaviour {

    [SerializeField]
    private Image _imgEnemy;
    [SerializeField]
    private TextMeshProUGUI _txtAmount;

   

    // Start is called before the first frame update
    void Start() {

    }

    public void Init(string eId, int amount) {
        _imgEnemy.sprite = Global.Instance.SpriteCache.GetEnemyIcon(eId);
        _txtAmount.text = amount.ToString();
    }
}
