// Small working replacement for the DOTween calls the scripts make: each tween moves, turns, scales or fades its target a little every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using N = System.Numerics;

namespace DG.Tweening;

/// <summary>
/// Only two eases exist here, where DOTween offers many.
/// </summary>
public enum Ease { OutQuad, InOutExpo }

public enum RotateMode { LocalAxisAdd }

public class Tweener
{
    internal readonly Component target;
    internal object id;
    internal bool paused;
    readonly Func<N.Vector3> get;
    readonly Action<N.Vector3> set;
    N.Vector3 start, end;
    readonly float duration;
    float delay, elapsed, jumpPower;
    int loops = 1, jumps, done;
    bool started;
    Ease ease;
    Action complete;

    internal Tweener(Component target, float duration, Func<N.Vector3> get, Action<N.Vector3> set, N.Vector3 end, float jumpPower = 0, int jumps = 0)
    {
        (this.target, this.duration, this.get, this.set, this.end, this.jumpPower, this.jumps) = (target, duration, get, set, end, jumpPower, jumps);
        DOTween.tweens.Add(this);
    }

    public Tweener From()
    {
        (start, end, started) = (end, get(), true);
        set(start);
        return this;
    }

    public Tweener SetLoops(int loops) { this.loops = loops; return this; }
    public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
    public Tweener SetDelay(float delay) { this.delay = delay; return this; }
    public Tweener OnComplete(Action action) { complete = action; return this; }
    public Tweener SetId(object id) { this.id = id; return this; }

    internal void update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!started)
        {
            (start, started) = (get(), true);
        }
        var t = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
        var e = ease == Ease.OutQuad ? 1 - (1 - t) * (1 - t) : t == 0 || t == 1 ? t : t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : 1 - MathF.Pow(2, 10 - 20 * t) / 2;
        set(N.Vector3.Lerp(start, end, e) + N.Vector3.UnitY * jumpPower * MathF.Abs(MathF.Sin(MathF.PI * jumps * t)));
        if (t < 1)
        {
            return;
        }
        if (loops < 0 || ++done < loops)
        {
            elapsed = delay;
            return;
        }
        DOTween.tweens.Remove(this);
        complete?.Invoke();
    }
}

public static class DOTween
{
    internal static readonly List<Tweener> tweens = new();

    public static void Pause(object id) => tweens.Where(t => Equals(t.id, id)).ToList().ForEach(t => t.paused = true);

    internal static void update()
    {
        foreach (var t in tweens.ToList())
        {
            if (t.target.gameObject.destroyed)
            {
                tweens.Remove(t);
            }
            else if (!t.paused)
            {
                t.update();
            }
        }
    }
}

public static class ShortcutExtensions
{
    public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) => new(t, duration, () => t.position.n, v => t.position = new(v.X, v.Y, v.Z), endValue.n, jumpPower, numJumps);
    public static Tweener DOMoveX(this Transform t, float endValue, float duration) => axis(t, duration, () => t.position.x, x => t.position = new(x, t.position.y, t.position.z), endValue);
    public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => axis(t, duration, () => t.localPosition.y, y => t.localPosition = new(t.localPosition.x, y, t.localPosition.z), endValue);
    public static Tweener DOScaleY(this Transform t, float endValue, float duration) => axis(t, duration, () => t.localScale.y, y => t.localScale = new(t.localScale.x, y, t.localScale.z), endValue);
    public static Tweener DOFade(this Graphic g, float endValue, float duration) => axis(g, duration, () => g.color.a, a => g.color = new(g.color.r, g.color.g, g.color.b, a), endValue);

    public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
    {
        var startRotation = t.localRotation;
        // The mode argument is ignored: the rotation is always added to the local rotation the
        // transform had when the tween was created.
        return new(t, duration, () => N.Vector3.Zero, v => t.localRotation = startRotation * Quaternion.Euler(v.X, v.Y, v.Z), endValue.n);
    }

    static Tweener axis(Component target, float duration, Func<float> get, Action<float> set, float endValue) => new(target, duration, () => new(get(), 0, 0), v => set(v.X), new(endValue, 0, 0));
}
