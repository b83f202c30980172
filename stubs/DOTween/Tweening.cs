// Replaces DOTween (DG.Tweening) with a small working tween library on the engine stand-in's frames; it is not DOTween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutExpo
    }

    public enum RotateMode
    {
        LocalAxisAdd
    }

    public static class DOTween
    {
        // Stops every tween with that id where it is.
        public static void Pause(object id)
        {
            // Pausing removes the tweens in this stub, so they can never go on; DOTween's Pause
            // keeps them for a later Play.
            Tween.tweens.RemoveAll(t => Equals(t.id, id));
        }
    }

    // Changes its target a little on every frame. begin reads the start value and gives the setter for a progress of 0..1.
    public class Tween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        readonly Component target;
        readonly float duration;
        Func<Action<float>> begin;
        Action<float> step;
        float delay, time;
        int loops = 1;
        /// <summary>
        /// An unset ease stays Linear in this stub; DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease;
        Action onComplete;
        internal object id;
        Func<float> get;
        Action<float> set;
        float end;

        internal Tween(Component target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            if (runner == null)
            {
                runner = new GameObject("DOTween");
                runner.AddComponent<TweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(runner);
            }
            tweens.Add(this);
        }

        internal static Tween To(Component target, Func<float> get, Action<float> set, float end, float duration)
        {
            var tween = new Tween(target, duration, null) { get = get, set = set, end = end };
            tween.begin = () =>
            {
                float start = get();
                return k => set(start + (tween.end - start) * k);
            };
            return tween;
        }

        // The target jumps to the given value now and the tween runs back to the value it had.
        public Tween From()
        {
            float had = get();
            set(end);
            end = had;
            step = begin();
            return this;
        }

        public Tween SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetId(object id)
        {
            this.id = id;
            return this;
        }

        internal static void Advance()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target.gameObject.destroyed)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.time += Time.deltaTime;
                if (t.time < t.delay)
                {
                    continue;
                }
                t.step ??= t.begin();
                float k = Math.Min(1, (t.time - t.delay) / t.duration);
                t.step(t.ease == Ease.InOutExpo ? InOutExpo(k) : k);
                if (k == 1)
                {
                    // Each run restarts from the start value.
                    t.time = t.delay;
                    if (--t.loops == 0)
                    {
                        tweens.Remove(t);
                        t.onComplete?.Invoke();
                    }
                }
            }
        }

        static float InOutExpo(float k)
        {
            if (k == 0 || k == 1)
            {
                return k;
            }
            return k < 0.5f ? MathF.Pow(2, 20 * k - 10) / 2 : (2 - MathF.Pow(2, 10 - 20 * k)) / 2;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            Tween.Advance();
        }
    }

    public static class ShortcutExtensions
    {
        // Moves to endValue in numJumps hops, each rising jumpPower.
        public static Tween DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return new Tween(t, duration, () =>
            {
                Vector3 start = t.position;
                return k => t.position = start + (endValue - start) * k + Vector3.up * (jumpPower * MathF.Abs(MathF.Sin(MathF.PI * k * numJumps)));
            });
        }

        // Turns by endValue about the local axes, added to the rotation it had.
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tween(t, duration, () =>
            {
                Quaternion start = t.localRotation;
                return k => t.localRotation = start * Quaternion.Euler(endValue * k);
            });
        }

        public static Tween DOMoveX(this Transform t, float endValue, float duration)
        {
            return Tween.To(t, () => t.position.x, x => t.position = t.position with { x = x }, endValue, duration);
        }

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Tween.To(t, () => t.localPosition.y, y => t.localPosition = t.localPosition with { y = y }, endValue, duration);
        }

        public static Tween DOScaleY(this Transform t, float endValue, float duration)
        {
            return Tween.To(t, () => t.localScale.y, y => t.localScale = t.localScale with { y = y }, endValue, duration);
        }

        public static Tween DOFade(this Graphic g, float endValue, float duration)
        {
            return Tween.To(g, () => g.color.a, a => g.color = g.color with { a = a }, endValue, duration);
        }
    }
}
