/*
 * Test tool for Spine skeleton effects. Start fills two UI dropdowns from the inspector lists of
 * skin and animation names, and PlayS1 plays the chosen pair. Playback runs in a coroutine: it
 * sets the skin and animation, fires the matching Animator trigger, then returns to a looping
 * Idle_01 after the clip's duration.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TestEffect : MonoBehaviour
{
    public SkeletonAnimation _animation;

    [Header("Skins")]
    [SpineSkin]
    public string[] Skins;

    [Header("Animations")]
    [SpineAnimation]
    public string[] Animations;

    /// <summary>
    /// Indexed by the skin dropdown's value, so entries must follow the same order as Skins and
    /// have at least as many items.
    /// </summary>
    [Header("Animators")]
    public Animator[] Animators;

    [Header("UI")]
    public Dropdown DropDownSkin;
    public Dropdown DropDownAnimation;

    // Start is called before the first frame update
    void Start()
    {
        List<Dropdown.OptionData> skinDatas = new List<Dropdown.OptionData>();
        foreach (var skin in Skins)
        {
            var data = new Dropdown.OptionData(skin);
            skinDatas.Add(data);
        }

        DropDownSkin.options = skinDatas;

        List<Dropdown.OptionData> animationsDatas = new List<Dropdown.OptionData>();
        foreach (var anim in Animations)
        {
            var data = new Dropdown.OptionData(anim);
            animationsDatas.Add(data);
        }

        DropDownAnimation.options = animationsDatas;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayS1()
    {
        // Stopping earlier runs keeps a pending idle reset from a previous press from cutting the
        // new animation short.
        StopAllCoroutines();

        StartCoroutine(DoSword());
    }

    IEnumerator DoSword()
    {

        var skinAnim = DropDownAnimation.options[DropDownAnimation.value].text;

        // Choosing the animation that is already playing switches back to looping Idle_01 instead
        // of replaying it.
        if (skinAnim == _animation.AnimationName)
        {
            _animation.SetAnimation("Idle_01", 1f, true);
            yield break;
        }

        _animation.skeleton.SetSkin(DropDownSkin.options[DropDownSkin.value].text);
        _animation.SetAnimation(skinAnim, 1f, false);

        // The trigger name is the animation name, so each chosen Animator needs a trigger with
        // that exact name.
        Animators[DropDownSkin.value].gameObject.SetActive(true);
        Animators[DropDownSkin.value].SetTrigger(skinAnim);

        Debug.Log("Skin: " + DropDownSkin.options[DropDownSkin.value].text);
        Debug.Log("Animation: " + skinAnim);
        Debug.Log("Animator: " + Animators[DropDownSkin.value].name);

        // Waits for the duration reported after the new animation was set, then falls back to
        // idle.
        yield return new WaitForSeconds(_animation.getCurrentAnimDuration());

        _animation.SetAnimation("Idle_01", 1f, true);
    }
}
