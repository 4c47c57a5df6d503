using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swaps whole animator controllers on one Animator to play each state. Idle is whatever controller
/// the Animator had when Start ran.
/// </summary>
public class AnimationMgr : MonoBehaviour
{
    private Animator mAnimator;
    private RuntimeAnimatorController 默认待机动画;
    private Coroutine resetCoroutine;

    public RuntimeAnimatorController 开心动画;
    public RuntimeAnimatorController 悲伤动画;
    public RuntimeAnimatorController 攻击动画;
    public RuntimeAnimatorController 奔跑动画;

    public static float 攻击动画时长;

    // Use this for initialization
    public void Start()
    {
        mAnimator = GetComponent<Animator>();
        默认待机动画 =mAnimator.runtimeAnimatorController;
        // Static, so every AnimationMgr shares the value from whichever instance started last; the
        // timed reset uses this instance's own clip. The attack controller needs at least one clip.
        AnimationMgr.攻击动画时长 = 攻击动画.animationClips[0].length;
    }

    public void PlayFighting()
    {
        mAnimator.runtimeAnimatorController = 攻击动画;
        // Attack is one-shot: after one clip length the captured idle controller is put back.
        resetCoroutine = StartCoroutine(Reset(攻击动画.animationClips[0].length));
    }

    public void PlayIdle()
    {
        mAnimator.runtimeAnimatorController = 默认待机动画;
    }

    IEnumerator Reset(float time)
    {
        yield return new WaitForSeconds(time);
        mAnimator.runtimeAnimatorController = 默认待机动画;
    }

    public void PlayHappyLoop()
    {
        mAnimator.runtimeAnimatorController = 开心动画;
        if (resetCoroutine != null)
            StopCoroutine(resetCoroutine);
    }

    public void PlaySad()
    {
        mAnimator.runtimeAnimatorController = 悲伤动画;
        if (resetCoroutine != null)
            StopCoroutine(resetCoroutine);
    }

    /// <summary>
    /// Run has no timed reset and stays until another Play call.
    /// </summary>
    public void PlayRun()
    {
        mAnimator.runtimeAnimatorController = 奔跑动画;
    }
}
