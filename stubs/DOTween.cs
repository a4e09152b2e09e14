// Replacement for DOTween (DG.Tweening), written from the game's calls: tweens, sequences and delayed
// calls that advance every frame, on scaled time unless told otherwise. A hidden runner object keeps
// them, so they die with it when the host resets to a new player.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal float duration;
        internal Action begin;
        internal Action<float> render;
        internal object id, target;
        internal bool unscaled, killed;
        /// <summary>
        /// With no SetEase, a tween here renders linearly, while DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease;
        int loops = 1, loopsDone;
        LoopType loopType;
        Action onComplete;
        float elapsed;
        bool begun;

        public Tween SetId(object tweenId) { id = tweenId; return this; }
        public Tween SetEase(Ease tweenEase) { ease = tweenEase; return this; }
        public Tween SetLoops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        internal void Goto(float fraction)
        {
            if (!begun) begin?.Invoke();
            begun = true;
            render?.Invoke(ease == Ease.InOutSine ? (1 - MathF.Cos(MathF.PI * fraction)) / 2 : fraction);
        }

        /// <summary>Advances the tween; true once it has completed.</summary>
        internal bool Advance(float seconds)
        {
            for (elapsed += seconds; elapsed >= duration; elapsed -= duration)
            {
                if (loops >= 0 && ++loopsDone >= loops || duration <= 0)
                {
                    Complete();
                    return true;
                }
            }
            float fraction = elapsed / duration;
            Goto(loopType == LoopType.Yoyo && loopsDone % 2 == 1 ? 1 - fraction : fraction);
            return false;
        }

        internal void Complete()
        {
            Goto(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            killed = true;
            onComplete?.Invoke();
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> parts = new List<Tween>();

        public Sequence() => render = fraction =>
        {
            // Each part that has been reached shows its own progress, in order.
            float at = fraction * duration;
            foreach (Tween part in parts.TakeWhile(p => at >= 0))
            {
                part.Goto(part.duration > 0 ? Mathf.Clamp01(at / part.duration) : 1);
                at -= part.duration;
            }
        };

        public Sequence Append(Tween tween)
        {
            DOTween.Runner.tweens.Remove(tween);
            parts.Add(tween);
            duration += tween.duration;
            return this;
        }
    }

    public static class DOTween
    {
        internal class TweenRunner : MonoBehaviour
        {
            internal readonly List<Tween> tweens = new List<Tween>();

            void Update()
            {
                foreach (Tween tween in tweens.ToArray())
                {
                    try
                    {
                        if (tween.killed || tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(tween);
                    }
                    catch (Exception e)
                    {
                        tweens.Remove(tween);
                        Host.Fail(e);
                    }
                }
            }
        }

        static TweenRunner runner;

        internal static TweenRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    GameObject go = new GameObject("[DOTween]");
                    GameObject.DontDestroyOnLoad(go);
                    runner = go.AddComponent<TweenRunner>();
                }
                return runner;
            }
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            Runner.tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Play(new Sequence());

        public static int Kill(object targetOrId, bool complete = false)
        {
            Tween[] killed = Runner.tweens.Where(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToArray();
            foreach (Tween tween in killed)
            {
                if (complete) tween.Complete();
                tween.killed = true;
            }
            return killed.Length;
        }

        internal static Tween To<T>(object target, Func<T> getter, Action<T> setter, Func<T, float, T> lerp, float duration)
        {
            T from = default;
            return Play(new Tween { target = target, duration = duration, begin = () => from = getter(), render = f => setter(lerp(from, f)) });
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true)
        {
            return DOTween.Play(new Tween { duration = delay, unscaled = ignoreTimeScale }).OnComplete(callback);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.alpha, a => target.alpha = a, (from, f) => Mathf.Lerp(from, endValue, f), duration);
        }

        public static Tween DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, c => target.color = c, (from, f) => Color.Lerp(from, endValue, f), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, s => target.localScale = s, (from, f) => Vector3.Lerp(from, endValue, f), duration);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localPosition.y, y => target.localPosition.y = y, (from, f) => Mathf.Lerp(from, endValue, f), duration);
        }

        /// <summary>
        /// DOKill here takes no complete flag and never completes the tweens it kills, unlike
        /// DOTween's DOKill(bool complete = false).
        /// </summary>
        public static int DOKill(this Transform target) => DOTween.Kill(target);
    }
}
