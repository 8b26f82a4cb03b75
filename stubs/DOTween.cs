// Stand-in for DOTween, which no registry serves: a small working replacement with the members that
// the game calls. Tweens move with game time, frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public delegate void TweenCallback();

public enum LoopType { Yoyo }

public class Tweener
{
    internal Component target;
    internal Action<float> apply;
    internal float startTime = Time.time, duration, delay;
    internal int loops = 1;
    internal TweenCallback onComplete;

    public Tweener SetDelay(float delay) { this.delay = delay; return this; }

    // Every other loop plays backwards.
    public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }

    public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
}

public static class DOTween
{
    static readonly List<Tweener> tweens = new List<Tweener>();

    static DOTween() => Engine.update += Update;

    static Tweener Add(Component target, float duration, Action<float> apply)
    {
        Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    static void Update()
    {
        foreach (Tweener tween in tweens.ToArray())
        {
            float played = Time.time - tween.startTime - tween.delay;
            if (played < 0 || !tweens.Contains(tween)) continue;
            int loop = Math.Min((int)(played / tween.duration), tween.loops - 1);
            float part = Math.Min(played / tween.duration - loop, 1);
            // The fraction is applied as is, so every tween here moves linearly; DOTween eases
            // with OutQuad by default.
            tween.apply(loop % 2 == 1 ? 1 - part : part);
            if (played < tween.duration * tween.loops - 0.001f) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }

    // Stops the target's tweens where they are, without completing them.
    public static void DOKill(this Component target) => tweens.RemoveAll(tween => tween.target == target);

    // Snapping rounds to whole units.
    public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping)
    {
        Vector3 from = target.localPosition;
        float Lerp(float a, float b, float part) => snapping ? MathF.Round(a + (b - a) * part) : a + (b - a) * part;
        return Add(target, duration, part => target.localPosition =
            new Vector3(Lerp(from.x, endValue.x, part), Lerp(from.y, endValue.y, part), Lerp(from.z, endValue.z, part)));
    }

    public static Tweener DOFade(this Text target, float endValue, float duration)
    {
        float from = target.color.a;
        return Add(target, duration, part => target.color.a = from + (endValue - from) * part);
    }
}
