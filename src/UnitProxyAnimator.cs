/*
 * Fans each IUnitAnimator call out to every animator registered with Add, in registration order,
 * so several animators on one unit stay in step. PlayActionClip instead merges the animators'
 * action observables into one.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;

public class UnitProxyAnimator : MonoBehaviour, IUnitProxyAnimator
{
    readonly List<IUnitAnimator> _animators = new List<IUnitAnimator>();

    public void AddActionClip(String actionClipKey, String clipPath)
    {
        _animators.ForEach(animator => animator.AddActionClip(actionClipKey, clipPath));
    }

    public void RemoveActionClip(String actionClipKey)
    {
        _animators.ForEach(animator => animator.RemoveActionClip(actionClipKey));
    }

    public IObservable<Unit> PlayActionClip(String actionClipKey)
    {
        // WhenAll subscribes to every animator's action stream and reports only after all of them
        // finish, so the result waits for the slowest animator. Each new subscription restarts the
        // clip on every animator.
        return Observable.WhenAll(_animators.Select(animator => animator.PlayActionClip(actionClipKey)));
    }

    public void PlayActionClip_ReceivingSide(String actionClipKey)
    {
        _animators.ForEach(animator => animator.PlayActionClip_ReceivingSide(actionClipKey));
    }

    public void SetIdleClip(String clipPath)
    {
        _animators.ForEach(animator => animator.SetIdleClip(clipPath));
    }

    public void SetWalkClip(String clipPath)
    {
        _animators.ForEach(animator => animator.SetWalkClip(clipPath));
    }

    public void SetRunClip(String clipPath)
    {
        _animators.ForEach(animator => animator.SetRunClip(clipPath));
    }

    public void SetSummonClip(String clipPath)
    {
        _animators.ForEach(animator => animator.SetSummonClip(clipPath));
    }

    public void InterruptActionClip()
    {
        _animators.ForEach(animator => animator.InterruptActionClip());
    }

    public void Add(IUnitAnimator unitAnimator)
    {
        // Null and duplicate animators are rejected, so each registered animator receives each
        // forwarded call exactly once.
        if (unitAnimator == null)
        {
            throw new NullReferenceException("unitAnimator cannot be null");
        }
        if (_animators.Contains(unitAnimator))
        {
            throw new Exception("UnitProxyAnimator already contains unitAnimator: " + unitAnimator);
        }
        _animators.Add(unitAnimator);
    }

    public void Clear()
    {
        // Drops the registered animators without interrupting clips they are playing.
        _animators.Clear();
    }
}
