// Stand-in for the DOTween tweening library (DG.Tweening): tweens run by a behaviour of their own that outlives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack }

    /// <summary>
    /// From the present value to the end value over the duration.
    /// </summary>
    public class Tween
    {
        internal Object target;
        internal Action<float> apply;
        internal float duration, elapsed;
        private Ease ease = Ease.OutQuad;
        private bool unscaled;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>True runs on unscaled time, so the tween goes on while timeScale is 0.</summary>
        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        // False once done.
        internal bool Advance()
        {
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration), u = t - 1;
            apply(ease == Ease.OutBack ? 1 + 2.70158f * u * u * u + 1.70158f * u * u : 1 - u * u);
            return t < 1;
        }
    }

    public class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Object target, float duration, Action<float> apply)
        {
            if (!instance)
            {
                instance = new GameObject("DOTween").AddComponent<TweenRunner>();
                DontDestroyOnLoad(instance);
            }
            var tween = new Tween { target = target, duration = duration, apply = apply };
            instance.tweens.Add(tween);
            return tween;
        }

        // A tween stops when its target is destroyed.
        private void Update() => tweens.RemoveAll(t => !t.target || !t.Advance());
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale, to = Vector3.one * endValue;
            return TweenRunner.Add(target, duration, e => target.localScale = from + (to - from) * e);
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return TweenRunner.Add(target, duration, e => target.alpha = from + (endValue - from) * e);
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = target.volume;
            return TweenRunner.Add(target, duration, e => target.volume = from + (endValue - from) * e);
        }
    }
}
