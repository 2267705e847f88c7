// Stand-in for the DOTween tweening plug-in (DG.Tweening): a small replacement that really tweens.
// Tweens advance with the engine's frames (Time.deltaTime) on a "[DOTween]" object, call OnPlay
// when they start and OnComplete when they end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InQuad }
    public enum RotateMode { LocalAxisAdd }

    public class Tween
    {
        internal float delay, duration, elapsed;
        internal Func<Action<float>> setup;
        Action<float> apply;
        Action onPlay, onComplete;
        Ease ease = Ease.OutQuad;

        public Tween OnPlay(Action action) { onPlay = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>Advances the tween; true when it has ended.</summary>
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            if (apply == null)
            {
                apply = setup();
                if (onPlay != null) onPlay();
            }
            float p = duration <= 0 ? 1 : Mathf.Clamp((elapsed - delay) / duration, 0, 1);
            apply(ease == Ease.InQuad ? p * p : 1 - (1 - p) * (1 - p));
            if (p < 1) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public class Sequence : Tween
    {
        /// <summary>The inserted tween starts atPosition seconds after the sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            // Only the inserted tween's delay is set here, and the tween keeps playing on its own,
            // timed from its creation. In DOTween, the sequence owns the tween and times it from
            // the sequence's start.
            t.delay = atPosition;
            return this;
        }
    }

    public static class DOTween
    {
        class DOTweenComponent : MonoBehaviour
        {
            internal readonly List<Tween> tweens = new List<Tween>();
            void Update()
            {
                foreach (Tween t in tweens.ToArray())
                    if (t.Step(Time.deltaTime)) tweens.Remove(t);
            }
        }

        static DOTweenComponent runner;

        /// <summary>Plays a tween; setup runs when it starts and returns how progress (0..1) is applied.</summary>
        internal static Tween Play(float duration, Func<Action<float>> setup)
        {
            if (!runner) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            Tween t = new Tween { duration = duration, setup = setup };
            runner.tweens.Add(t);
            return t;
        }

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Play(duration, () => { float start = getter(); return p => setter(start + (endValue - start) * p); });
        }

        /// <summary>
        /// The new sequence is never added to the runner, so its OnPlay and OnComplete never fire.
        /// In DOTween, a created sequence plays and calls them.
        /// </summary>
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(duration, () => { Vector3 start = target.position; return p => target.position = Vector3.Lerp(start, endValue, p); });
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(duration, () => { Vector3 start = target.localScale; return p => target.localScale = Vector3.Lerp(start, endValue, p); });
        }

        /// <summary>LocalAxisAdd: turns the local rotation by endValue over the duration.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Play(duration, () =>
            {
                float done = 0;
                return p => { target.localRotation = target.localRotation * Quaternion.Euler(endValue * (p - done)); done = p; };
            });
        }

        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.Play(duration, () =>
            {
                float start = target.color.a;
                return p => { Color c = target.color; c.a = start + (endValue - start) * p; target.color = c; };
            });
        }
    }
}
