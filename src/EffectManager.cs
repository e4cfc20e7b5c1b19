/*
 * Singleton that places hit, blood and appear effects at world positions. Hit and blood effects
 * start through their own Show, which plays them and later recycles them.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour
{

    #region Serializable Fields

    [Header("Hit EF Prefabs")]
    [SerializeField] private GameObject _enemyHitEffect;

    [SerializeField] private GameObject _enemyBloodEffect;
    
    [SerializeField] private GameObject _enemyS18Effect;

    [SerializeField]
    private GameObject _appearEFPrefab;
    #endregion

    public static EffectManager Instance { get; private set; }

    /// <summary>
    /// The first instance stays, and later copies destroy their GameObject immediately and return
    /// before touching Instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        Instance = this;
    }

    public void ShowAppearEffect(Vector3 position)
    {
        _appearEFPrefab.Spawn(position);
    }
    
    public void ShowHitEffect(Vector3 position)
    {
        var hitEffect = _enemyHitEffect.Spawn(position);
        hitEffect.GetComponent<HitEffect>().Show();
    }

    public void ShowHitBloodEffect(Vector3 position, Vector3 scale)
    {
        var hitEffect = _enemyBloodEffect.Spawn(position);
        // A scale of exactly Vector3.one leaves the spawned object's scale as it is, and any other
        // value overwrites localScale.
        if (!scale.Equals(Vector3.one))
        {
            hitEffect.transform.localScale = scale;
        }
        hitEffect.GetComponent<HitBloodEffect>().Show();
    }
}
