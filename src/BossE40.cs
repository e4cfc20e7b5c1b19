/*
 * Drives a boss that picks an attack whenever it is free. It uses a close attack when the target
 * is within 4 units on x, and otherwise chooses at random between two other attacks. _isBusy
 * blocks new choices while an attack coroutine runs, and PrepareBattle or a revival sets
 * _startAction. Update does not call base.Update. A Lightning_Out Spine event spawns one of two
 * damage effects under the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BossE40 : Boss
{
    [SerializeField] private EdgeCollider2D _egdeCollider;
    [SerializeField, SpineAnimation] private string _attack1;
    [SerializeField, SpineAnimation] private string _attack2;
    [SerializeField, SpineAnimation] private string _attack3;
    [SerializeField, SpineAnimation] private string preparing;
    [SerializeField, SpineAnimation] private string thresh;
    [SerializeField, SpineAnimation] private string _idle;

    private bool _isBusy;
    [HideInInspector]
    public GameObject Target;
    [Header("Skill Prefabs")]
    [SerializeField] private GameObject _skill3EF1;
    [SerializeField] private GameObject _skill3EF2;
    [SerializeField][Header("Timing configs")] private float _idleDuration = 1.5f;

    protected override void Start()
    {
        base.Start();
        if (PlayerController.Instance != null)
        {
            Target = PlayerController.Instance.gameObject;
        }

        _animation.state.Event += HandleAnimationEvent;
    }

    protected override void Update()
    {
        if (GameManager.Instance.gameState == GameState.GameOver && _startAction)
        {
            SetAnimation(_idle, 1f, true);
            _startAction = false;
        }

        // No choice is made while an attack runs. With no target, the random pair of attacks is
        // used.
        if (!_startAction || _isBusy) return;
        if (Target == null)
        {
            if (!_isBusy)
            {
                StartCoroutine(UnityEngine.Random.Range(0, 2) == 0 ? DoAttack1() : DoAttack3());
            }
        }
        else if (Mathf.Abs(transform.position.x - Target.transform.position.x) <= 4f)
        {
            // Example: boss at x 10 and target at x 7 gives a gap of 3, which is within 4, so the
            // close attack runs.
            if (!_isBusy)
            {
                StartCoroutine(DoAttack2());
            }
        }
        else if (!_isBusy)
        {
            // Random.Range(0, 2) returns 0 or 1, giving each of the two attacks even odds.
            StartCoroutine(UnityEngine.Random.Range(0, 2) == 0 ? DoAttack1() : DoAttack3());
        }

        if (_glitching)
        {
            StartCoroutine(DoGlitching());
        }
    }

    public override void OnRevivalSuccess()
    {
        _startAction = true;
        // Also clears _isBusy, so the boss can choose an attack right after revival.
        _isBusy = false;
    }

    IEnumerator DoAttack1()
    {
        _isBusy = true;

        SetAnimation(_attack1, 1f, false);

        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        SetAnimation(_idle, 1f, true);

        yield return new WaitForSeconds(2f);
        _isBusy = false;
    }

    IEnumerator DoAttack2()
    {
        _isBusy = true;
        SetAnimation(_attack2, 1f, false);
        // The hit window opens 0.55 s in: the edge collider radius grows to 2 for 0.1 s, then
        // returns to 0. The idle follows at 1.1 s, and the next choice is allowed at 3.1 s.
        yield return new WaitForSeconds(0.55f);
        _egdeCollider.edgeRadius = 2f;
        yield return new WaitForSeconds(0.1f);
        _egdeCollider.edgeRadius = 0;
        yield return new WaitForSeconds(0.45f);
        SetAnimation(_idle, 1f, true);
        yield return new WaitForSeconds(2f);
        _isBusy = false;
        
    }


    IEnumerator DoAttack3()
    {
        _isBusy = true;
        SetAnimation(_attack3, 1f, false);
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());
        SetAnimation(_idle, 1f, true);
        yield return new WaitForSeconds(2f);
        _isBusy = false;
    }

    public override void DoPrepare(float delay)
    {
        base.DoPrepare(delay);
        StartCoroutine(PrepareBattle(delay));
    }


    protected IEnumerator PrepareBattle(float delay)
    {
        // The preparing animation loops through the delay. Then the HP bar fills over 2 s while
        // thresh plays once, and actions begin 2 s later.
        SetAnimation(preparing, 1f, true);
        yield return new WaitForSeconds(delay);
        MenuEndGame.Instance.IngamePanel.BossHPBar.FillHP(2f);
        SetAnimation(thresh, 1f, false);
        yield return new WaitForSeconds(2f);
        _startAction = true;
    }
    private void HandleAnimationEvent(TrackEntry entry, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "Lightning_Out":
                HandleSkill3();
                break;
        }
    }

    private void HandleSkill3()
    {
        // Effects appear at the target's x on the map's main ground height. One of the two prefabs
        // is picked with even odds, and SetDamage receives this boss.
        var skillEffPos = new Vector3(Target.transform.position.x, GameManager.Instance.MapData.MainGroundYPos);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            var go = _skill3EF1.Spawn(skillEffPos);
            go.GetComponent<BossE40SkillEF>().SetDamage(this);
        }
        else
        {
            var go = _skill3EF2.Spawn(skillEffPos);
            go.GetComponent<BossE40SkillEF>().SetDamage(this);
        }
    }
}
