/*
 * Drives a Spine character from keyboard and mouse for testing. Each frame Update reads input and
 * calls move, jump or attack methods, which set playerState, the skeleton's flip and the current
 * animation through SetAnimation. Start applies the SWORD_H1 skin first.
 */
using Spine.Unity;
using UnityEngine;

public class TestController : MonoBehaviour
{
    public SkeletonAnimation _animation;
    public Transform _transform;
    
    [Space(10)]
    public PlayerActionState playerState;

    public Rigidbody2D PlayerRigidbody { get; private set; }

    [Header("Animation Spine")]
    public GameObject[] _skinAnimation;
	// Use this for initialization
	void Start ()
    {
        ChangeSkin(SWORD_H1);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A takes priority over D, and per frame only one attack fires, attack 1 (K or left click)
        // before attack 2 (L or right click).
        if (Input.GetKey(KeyCode.A))
        {
            DoMoveLeft();
        }
        else if (Input.GetKey(KeyCode.D))
        {
            DoMoveRight();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            DoJump();
        }

        if (Input.GetKeyDown(KeyCode.K) || Input.GetMouseButtonDown(0))
        {
            DoAttack1();
        }
        else if (Input.GetKeyDown(KeyCode.L) || Input.GetMouseButtonDown(1))
        {
            DoAttack2();
        }
    }

    private void DoAttack1()
    {
        SetAnimation("Action_HL1_01",false);        
    }

    private void DoAttack2()
    {
        SetAnimation("Action_HL1_02", false);
    }

    public const string SWORD_H1 = "Sword_HL1_Soul_Hunger";
    public const string SWORD_H2 = "Sword_HL2_Vampire_Rapier";
    private void ChangeSkin(string skinName)
    {                
        _animation.skeleton.SetSkin(skinName);         
    }   

    private void SetAnimation(string aniName, bool loop = true, float timeScale = 1f)
    {
        // timeScale applies to the whole skeleton, so running sets it to 1.1 and the next jump or
        // attack resets it to the default 1.
        _animation.timeScale = timeScale;
        // loop is set before AnimationName because assigning the name is what starts the
        // animation, reading loop at that moment.
        _animation.loop = loop;
        _animation.AnimationName = aniName;
    }

    public void DoMoveRight()
    {
        if(_transform.localScale.x < 0)
        {
            _transform.localScale = new Vector3(1, 1, 1);
        }
        playerState = PlayerActionState.RUNNING;        
        SetAnimationFlipX(false);
        SetAnimation("Run_01", true, 1.1f);
    }

    public void DoMoveLeft()
    {
        if (_transform.localScale.x < 0)
        {
            _transform.localScale = new Vector3(-1, 1, 1);
        }
        playerState = PlayerActionState.RUNNING;        
        SetAnimationFlipX(true);
        SetAnimation("Run_01", true, 1.1f);        
    }

    public void DoJump()
    {
        playerState = PlayerActionState.JUMPINGUP;
        SetAnimation("Jump_01",false);
    }

    private void SetAnimationFlipX(bool flip)
    {
        // Writes flipX only when it differs from the requested side.
        if (_animation.skeleton.flipX != flip)
        {
            _animation.skeleton.flipX = flip;
        }
    }
}
