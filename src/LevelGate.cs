/*
 * Level gate whose Type decides its behaviour. A Finish gate is shown or hidden by toggling its
 * GameObject, while other gates fade their sprite in and out. Gates that are neither Finish nor
 * AutoTranferArea check each frame for a character within 0.5 units and show GetInsideButton only
 * then, and only while marked shown. In zone 2 of normal mode, non-Finish gates swap to an
 * alternate sprite and move their collider offset and button position.
 */
using UnityEngine;
using DG.Tweening;

public class LevelGate : MonoBehaviour
{    
    public GateType Type;

    public LevelGate _nextGate;

    public GameObject GetInsideButton;

    SpriteRenderer _rendeder;

    Collider2D _collider;

    RaycastHit2D hit;

    [SerializeField]
    Sprite _gate2Sprite;

    bool _isShowing = false;
    /// <summary>
    /// Starts true so a gate placed visible works without calling Show. Hide clears it at once, and
    /// Show sets it only after the 1 s fade ends.
    /// </summary>
    bool _isShowed = true;

    void Awake()
    {
        _rendeder = GetComponent<SpriteRenderer>();

        _collider = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        if (Type == GateType.Finish) return;

        if (GameManager.Instance == null) return;

        if (PrefData.CurrentZone != 2) return;

        if (GameManager.Instance.gameMode != GameMode.NormalMode) return;

        GetComponent<SpriteRenderer>().sprite = _gate2Sprite;

        GetComponent<BoxCollider2D>().offset = new Vector2(0, -1.49f);

        // set position button
        if(GetInsideButton)
        GetInsideButton.transform.localPosition = new Vector3(0, 2.56f);
    }

    void Update()
    {
        if (Type == GateType.Finish) return;

        if (Type == GateType.AutoTranferArea) return;

        if (!_isShowed)
        {
            if (GetInsideButton.activeSelf) GetInsideButton.SetActive(false);

            return;
        }

        // A zero-distance cast against the character mask acts as an overlap test of a 0.5-radius
        // circle at the gate.
        hit = Physics2D.CircleCast(transform.position, 0.5f, Vector2.zero, 0, GameManager.Instance._characterMask);

        if (hit.collider != null)
        {
            if (!GetInsideButton.activeSelf) GetInsideButton.SetActive(true); 

        }
        else
        {
            if (GetInsideButton.activeSelf) GetInsideButton.SetActive(false);
                
        }
    }

    public void Show()
    {
        if(Type == GateType.Finish)
        {
            gameObject.SetActive(true);
        }
        else
        {
            _rendeder.enabled = true;

            _rendeder.DOFade(1, 1f).OnComplete(() => {
                if (GetInsideButton) GetInsideButton.SetActive(true);

                _isShowed = true;
            });
        }
    }

    public void Hide()
    {
        if(Type == GateType.Finish)
        {
            gameObject.SetActive(false);
        }
        else
        {
            _isShowed = false;

            _rendeder.enabled = false;

            // Kills any running fade-in so its OnComplete cannot re-enable the button or set
            // _isShowed after hiding; alpha is then set to 0 so the next Show fades from
            // transparent.
            _rendeder.DOKill();

            _rendeder.DOFade(0, 0);

            if (GetInsideButton) GetInsideButton.SetActive(false);
        }
        
    }
}
