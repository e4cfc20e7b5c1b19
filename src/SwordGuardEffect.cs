/*
 * A guard shield around the player: Show makes the player immortal, fades the shield in, schedules
 * Disappear after lifeTime and spawns orbiting stars, one more than the current level of weapon
 * 20. Each enemy or enemy bullet entering the trigger removes the newest star and is pushed back
 * or destroyed. When a star reports it has stopped and none remain, or the lifetime has run out,
 * immortality ends and the shield fades out and deactivates.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SwordGuardEffect : MonoBehaviour
{
    [SerializeField]
    private Transform starContainer;
    [SerializeField]
    private GameObject _starPrefab;

    [SerializeField]
    private float lifeTime = 7f;

    private const string DisappearMethodName = "Disappear";

    private bool timeOut;

    private float starsDelay;
    private CircleCollider2D collider;
    private List<StarMoveAround> _stars = new List<StarMoveAround>();

    void Awake()
    {
        collider = GetComponent<CircleCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareLayer("Enemy") || other.gameObject.CompareLayer("EnemyBullet"))
        {
            RemoveStar();
            // The rigidbody is taken from the parent chain, so hits on child colliders reach the
            // owning object.
            OnTrigerEnemy(other.GetComponentInParent<Rigidbody2D>());
        }
    }

    void OnTrigerEnemy(Rigidbody2D rigidBody)
    {
        if (rigidBody)
        {
            if (rigidBody.gameObject.CompareLayer("Enemy"))
            {
                Enemy en = rigidBody.gameObject.GetComponent<Enemy>();
                if (en && en.Type == EnemyType.NORMAL)
                {
                    // Only NORMAL enemies are pushed, 3 units per second away from the shield
                    // horizontally and 2 upward.
                    rigidBody.velocity = new Vector2((rigidBody.transform.position.x > transform.position.x) ? 3 : -3, 2);
                }
            }
            else
            {
                Bullet bu = rigidBody.GetComponent<Bullet>();
                if (bu)
                {
                    bu.DestroyMe();
                }
                else
                {
                    // An EnemyBullet-layer body without a Bullet component is recycled directly.
                    rigidBody.gameObject.Recycle();
                }
            }
        }
    }

    private void RemoveStar()
    {
        if (_stars.Count > 0)
        {
            int lastStarIndex = _stars.Count - 1;
            var lastStar = _stars[lastStarIndex];
            if (lastStar)
                lastStar.Disappear();

            _stars.RemoveAt(lastStarIndex);
            if (_stars.Count <= 0)
            {
                collider.enabled = false;
            }
        }
        else
        {
            // With no stars left and the collider still on, the shield ends at once.
            if (collider.enabled)
            {
                OnStarDisappear();
                collider.enabled = false;
            }
        }
    }

    public void Show()
    {

        PlayerController.Instance.SetImmortal(true);
        Appear();
        SetupStar();
    }

    private void SetupStar()
    {
        starContainer.ClearChilds();

        foreach (var star in _stars)
        {
            if (star != null)
                star.gameObject.Recycle();
        }
        _stars.Clear();

        bool rightFace = PlayerController.Instance.transform.localScale.x > 0;

        // Level 0 gives one star and level 2 gives three; the clamp keeps at least one.
        int starAmount = DataManager.instance.UserWeaponData.Datas.Find(w => w.n_Id == 20).currentLevel + 1;
        if (starAmount < 1)
            starAmount = 1;

        // Spreads the stars evenly: three stars start at 0, 120 and 240 degrees; integer division
        // drops the remainder, so seven stars sit 51 degrees apart.
        int rotation = 360 / starAmount;
        for (int i = 0; i < starAmount; i++)
        {
            var _star = _starPrefab.Spawn(starContainer, starContainer.position);
            _star.SetActive(true);
            var starComponent = _star.GetComponent<StarMoveAround>();
            // Every star gets OnStarDisappear as its callback, so ending the shield waits for a
            // star to stop after the last is removed or the lifetime ends.
            starComponent.Init(starContainer, rotation * i, starsDelay, rightFace, OnStarDisappear);
            _stars.Add(starComponent);
        }
    }

    private void OnStarDisappear()
    {
        if (_stars.Count <= 0 || timeOut)
        {
            timeOut = false;
            PlayerController.Instance.SetImmortal(false);
            Fade(true);
        }
    }

    private void Appear()
    {
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        collider.enabled = true;
        // Cancelling first means a repeated Show restarts the lifetime instead of adding a second
        // timeout.
        CancelInvoke(DisappearMethodName);
        Invoke(DisappearMethodName, lifeTime);
        Fade(false);
        timeOut = false;
    }

    private void Disappear()
    {
        timeOut = true;
        foreach (var star in _stars)
        {
            if (star != null)
                star.Disappear();
        }
    }

    private void Fade(bool fadeout)
    {
        var listSr = transform.GetComponentsInChildren<SpriteRenderer>();

        if (!fadeout)
        {
            if (listSr != null)
                foreach (var sr in listSr)
                {
                    sr.DOFade(1, 0.1f);
                }
            return;
        }

        if (listSr == null)
        {
            transform.DOScale(0f, 0.2f);
            return;
        }

        // All renderers but the first fade without a callback; the first one's completion
        // deactivates the shield.
        for (int i = 1; i < listSr.Length; i++)
        {
            listSr[i].DOFade(0f, 0.2f);
        }
        listSr[0].DOFade(0f, 0.2f).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }
}
