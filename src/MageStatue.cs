/*
 * One-time statue that raises the player's maximum HP. Start reloads its used flag from PrefData
 * by uniqueId and picks the matching sprite. While a Character-layer collider stays in its trigger
 * and the statue is unused, DoAnimation runs. It saves the statue as used, locks player control
 * and shows the effect. It then flashes white, lights the candles on the second sprite and, about
 * 1.2 seconds in, increases max HP.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MageStatue : MonoBehaviour
{
	[SerializeField] private float _timeToGet = 2;

	[SerializeField] private GameObject _candle1;

	[SerializeField] private GameObject _candle2;

	[SerializeField] private Sprite _statue1;

	[SerializeField] private Sprite _statue2;

	[SerializeField] private Material _whiteMat;

	[SerializeField] private Material _defaultMat;

	[SerializeField] private GameObject _takeHPEF;
	
	private SpriteRenderer _spriteRenderer;

	private bool _isUsed;

	private float _tempCowndown;

	private bool _startCowndown;

	[HideInInspector]
	public string uniqueId = string.Empty;

	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		if (_defaultMat == null)
		{
			// Fallback so the white flash can still switch back to a plain sprite material when
			// none is assigned.
			_defaultMat = new Material(Shader.Find("Sprites/Default"));
		}
	}

	// Use this for initialization
	void Start()
	{
		Reset();
	}

	// Update is called once per frame
	void Update()
	{
	}

	IEnumerator DoAnimation()
	{
		// Set before the first yield so later OnTriggerStay2D calls return early and the coroutine
		// starts only once.
		_isUsed = true;
		PrefData.SetMageStatueUsed(this.uniqueId, true);
		PlayerController.Instance.LockControl(2);
		_takeHPEF.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		_spriteRenderer.material = _whiteMat;
		yield return new WaitForSeconds(0.2f);
		_spriteRenderer.material = _defaultMat;
		_spriteRenderer.sprite = _statue2;
		_candle1.SetActive(true);
		_candle2.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		PlayerController.Instance.IncreaseMaxHP();
		_startCowndown = false;
	}

	private void Reset()
	{
		ResetTimer();
		_isUsed = PrefData.IsMageStatueUsed(uniqueId);
		_spriteRenderer.sprite = _isUsed ? _statue2 : _statue1;
		// Candles and the effect start hidden even for an already used statue; only DoAnimation
		// turns them on.
		_candle1.SetActive(false);
		_candle2.SetActive(false);
		_takeHPEF.SetActive(false);
	}

	private void ResetTimer()
	{
		this._startCowndown = false;
		this._tempCowndown = this._timeToGet;
	}

	public virtual void OnTriggerStay2D(Collider2D coll)
	{
		if (_isUsed) return;
		if (coll.gameObject.layer == LayerMask.NameToLayer("Character") && !_isUsed)
		{
			StartCoroutine(DoAnimation());
		}
	}
	 
	public virtual void OnTriggerEnter2D(Collider2D coll)
	{
		if (_isUsed) return;
		if (coll.gameObject.layer == LayerMask.NameToLayer("Character")) //Character
		{
		}
	}
	
}
