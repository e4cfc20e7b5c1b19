/*
 * Drives a bear that starts cooking one second after Start. It repeatedly fills a cooking bar over
 * _cookDuration seconds, then plays a cook animation and drops a mini-mode target item near the
 * reward point. During play, contact with an Enemy-tagged collider that carries BoundingBoxInfo
 * makes it angry for _angryDuration seconds, which pauses cooking progress without losing it.
 * Update checks three flags: nothing happens before cooking starts or while the cook skill runs,
 * the anger timer counts down while angry, and otherwise the bar advances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class GrumpyBear : MonoBehaviour
{
    [SerializeField] [Header("Animation")] private SkeletonAnimation _animation;

    [SerializeField] [SpineAnimation] private string _prepareAni;
    [SerializeField] [SpineAnimation] private string _idle0Ani;
    [SerializeField] [SpineAnimation] private string _idle1Ani;
    [SerializeField] [SpineAnimation] private string _attackAni;
    [SerializeField] [SpineAnimation] private string _idleAttackAni;

    [SerializeField] [Header("Timing")] private BearCookingBar _cookingbar;
    [SerializeField] private float _cookDuration;
    [SerializeField] private float _angryDuration;

    [SerializeField] [Header("prefabs")] private GameObject _reward;
    [SerializeField] private Transform _rewardSpawnPoint;

    private float _angryTemp;
    private float _cookingTemp;
    private bool _startCooking;
    private bool _isAngry;
    private bool _iUsingSkill;

    // Use this for initialization
    void Start()
    {
        _cookingbar.setCurrentHP(0, _cookDuration);
        // The bar shows empty at first, and progress begins only after this one-second delay.
        Invoke("StartCook", 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (!_startCooking || _iUsingSkill) return;
        if (_isAngry)
        {
            _animation.SetAnimation(_idleAttackAni, 1, true);
            _angryTemp -= Time.deltaTime;
            if (_angryTemp <= 0)
            {
                _isAngry = false;
            }
        }
        else
        {
            if (!_iUsingSkill)
            {
                _animation.SetAnimation(_idle0Ani, 1, true);
            }

            _cookingTemp += Time.deltaTime;
            _cookingbar.setCurrentHP(_cookingTemp, _cookDuration);
            // Progress resets before the coroutine starts; _iUsingSkill then halts Update until
            // the reward has dropped.
            if (_cookingTemp >= _cookDuration)
            {
                _cookingTemp = 0;
                StartCoroutine(DoCookSkill());
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D coll)
    {
        if (GameManager.Instance.gameState != GameState.Playing || !_animation) return;
        if (!coll.gameObject.CompareTag("Enemy")) return;
        var box = coll.GetComponent<BoundingBoxInfo>();
        if (box != null)
        {
            TakeDamage();
        }
        else Utilities.Log("BoundingBoxInfo null");
    }

    private void StartCook()
    {
        _startCooking = true;
        _animation.SetAnimation(_idle0Ani, 1, true);
    }

    IEnumerator DoCookSkill()
    {
        _iUsingSkill = true;
        _animation.SetAnimation(_idle1Ani, 1, false);
        // The reward drops 0.8 s after the cook animation starts.
        yield return new WaitForSeconds(0.8f);

        SpawnReward();

        _iUsingSkill = false;
    }

    void SpawnReward()
    {
        // Dropped at a random horizontal offset of up to 1 unit either side of the spawn point's
        // local x, at its local height.
        DropItemSystem.Instance.DropMiniTarget(MiniModeTargetItem.TYPE1, transform, new Vector3(
            Random.Range(_rewardSpawnPoint.localPosition.x - 1, _rewardSpawnPoint.localPosition.x + 1),
            _rewardSpawnPoint.localPosition.y, 0
        ));
    }

    void TakeDamage()
    {
        _isAngry = true;
        _animation.SetAnimation(_idleAttackAni, 1, true);
        _angryTemp = _angryDuration;
    }
}
