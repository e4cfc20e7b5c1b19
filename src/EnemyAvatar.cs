using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyAvatar : MonoBehaviour {
    [SerializeField]
    private Image _imgEnemy;

    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// SetNativeSize resizes the image to the cached sprite's pixel size.
    /// </summary>
    public void Init(string eID) {
        _imgEnemy.sprite = Global.Instance.SpriteCache.GetEnemyIcon(eID);
        _imgEnemy.SetNativeSize();
    }
}
