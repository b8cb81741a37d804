// Stand-in for DOTween (DG.Tweening): tweens that really run, frame by frame on Time.deltaTime (so a
// time scale of 0 holds them), with the shortcuts, eases, loops and sequences that src/ calls. A tween
// whose target is destroyed stops. Written from those calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these eases exist in this stub, where DOTween has many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        InOutQuad,
        OutQuad,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// Only Fast exists here. DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration;
        internal bool speedBased;
        internal bool relative;
        internal bool killed;
        private Ease _ease = Ease.OutQuad;
        private int _loops = 1;
        private LoopType _loopType;
        private bool _started;
        private float _position;
        private TweenCallback _onComplete;

        internal Tween() => DOTween.Running.Add(this);

        internal float Length => _loops < 0 ? float.PositiveInfinity : duration * _loops;
        internal bool TargetGone => target is UnityEngine.Object obj && obj == null;

        /// <summary>
        /// Takes no argument here, whereas DOTween's Kill(bool complete = false) can first jump the
        /// tween to its end.
        /// </summary>
        public void Kill() => killed = true;
        public bool IsActive() => !killed;

        /// <summary>
        /// Returns Tween here. DOTween's chaining methods return the type they are called on, so
        /// here a Sequence chained through SetEase comes back as a plain Tween.
        /// </summary>
        public Tween SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            _loops = loops;
            _loopType = loopType;
            return this;
        }

        public Tween SetSpeedBased()
        {
            speedBased = true;
            return this;
        }

        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>
        /// Plays on by `deltaTime`; at the end the tween completes and is killed.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (TargetGone)
            {
                killed = true;
                return;
            }
            Goto(_position + deltaTime);
            if (!killed && _position >= Length)
            {
                killed = true;
                _onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Sets the tween to `position` seconds from its start; its start values are taken when it is
        /// first reached.
        /// </summary>
        internal void Goto(float position)
        {
            if (!_started)
            {
                _started = true;
                Begin();
            }
            _position = Math.Min(position, Length);
            float progress;
            int loop;
            if (_position >= Length || duration <= 0f)
            {
                loop = Math.Max(0, _loops - 1);
                progress = 1f;
            }
            else
            {
                loop = (int)(_position / duration);
                progress = (_position - loop * duration) / duration;
            }
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
                progress = 1f - progress;
            Apply(Evaluate(_ease, progress));
        }

        internal virtual void Begin() { }
        internal virtual void Apply(float progress) { }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutBack: return 1f + 2.70158f * (t - 1f) * (t - 1f) * (t - 1f) + 1.70158f * (t - 1f) * (t - 1f);
                case Ease.OutBounce: return Bounce(t);
                default: return t;
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Tweener, Action<float>> _setup;
        private Action<float> _apply;

        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            _setup = setup;
        }

        internal override void Begin() => _apply = _setup(this);

        internal override void Apply(float progress)
        {
            if (!TargetGone)
                _apply(progress);
        }
    }

    /// <summary>
    /// Plays its tweens on one timeline: Append after what is there, Join beside the last appended.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> _tweens = new List<(float, Tween)>();
        private readonly List<(float at, TweenCallback callback)> _callbacks = new List<(float, TweenCallback)>();
        private float _lastAppended;
        private float _reached = -1f;

        internal Sequence() => SetEase(Ease.Linear);

        public Sequence Append(Tween tween)
        {
            _lastAppended = duration;
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween) => Insert(_lastAppended, tween);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _callbacks.Add((duration, callback));
            return this;
        }

        private Sequence Insert(float at, Tween tween)
        {
            DOTween.Running.Remove(tween);
            _tweens.Add((at, tween));
            duration = Math.Max(duration, at + tween.Length);
            return this;
        }

        internal override void Apply(float progress)
        {
            var now = progress * duration;
            foreach (var (at, tween) in _tweens.Where(item => item.at <= now))
            {
                if (tween.TargetGone)
                {
                    killed = true;
                    return;
                }
                tween.Goto(now - at);
            }
            foreach (var (at, callback) in _callbacks.Where(item => item.at > _reached && item.at <= now).ToList())
            {
                if (!killed)
                    callback();
            }
            _reached = now;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Running = new List<Tween>();
        private static readonly System.Random Shakes = new System.Random();

        public static Sequence Sequence() => new Sequence();

        internal static void Update(float deltaTime)
        {
            foreach (var tween in Running.ToList())
            {
                if (!tween.killed)
                    tween.Advance(deltaTime);
            }
            Running.RemoveAll(tween => tween.killed);
        }

        internal static Tween To(object target, float duration, Func<Tweener, Action<float>> setup) => new Tweener(target, duration, setup);

        /// <summary>
        /// Offsets from the start value that jump `vibrato` times, within `strength`, fading out when
        /// asked, and back to the start at the end.
        /// </summary>
        internal static Tween Shake(object target, float duration, Vector3 strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set) =>
            To(target, duration, _ =>
            {
                var from = get();
                var offsets = Enumerable.Range(0, Math.Max(1, vibrato)).Select(i => new Vector3(
                    strength.x * Next(), strength.y * Next(), strength.z * Next())).ToArray();
                return t => set(t >= 1f ? from : from + offsets[Math.Min((int)(t * offsets.Length), offsets.Length - 1)] * (fadeOut ? 1f - t : 1f));
            });

        /// <summary>
        /// Swings `vibrato` half-times about the start value by up to `punch`, dying out to the start.
        /// </summary>
        internal static Tween Punch(object target, float duration, Vector3 punch, int vibrato, Func<Vector3> get, Action<Vector3> set) =>
            To(target, duration, _ =>
            {
                var from = get();
                return t => set(from + punch * (float)(Math.Sin(t * vibrato * Math.PI) * (1f - t)));
            });

        internal static void Kill(object target)
        {
            foreach (var tween in Running.Where(tween => tween.target == target))
                tween.Kill();
        }

        private static float Next() => (float)(Shakes.NextDouble() * 2 - 1);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Move(target, duration, () => target.anchoredPosition, position => target.anchoredPosition = position, endValue);

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Move(target, duration, () => target.localPosition, position => target.localPosition = position, endValue);

        /// <summary>
        /// Relative: the end is the start plus endValue. Speed-based: duration is units per second.
        /// </summary>
        public static Tween DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(target, duration, tween =>
            {
                var from = target.position.y;
                var to = tween.relative ? from + endValue : endValue;
                if (tween.speedBased)
                    tween.duration = Math.Abs(to - from) / duration;
                return t =>
                {
                    var position = target.position;
                    position.y = from + (to - from) * t;
                    target.position = position;
                };
            });

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            Move(target, duration, () => target.localScale, scale => target.localScale = scale, Vector3.one * endValue);

        /// <summary>
        /// Turns each angle the short way round.
        /// </summary>
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.To(target, duration, _ =>
            {
                var from = target.localEulerAngles;
                var turn = new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
                return t => target.localRotation = Quaternion.Euler(from + turn * t);
            });

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, duration, _ =>
            {
                var from = target.alpha;
                return t => target.alpha = from + (endValue - from) * t;
            });

        public static Tween DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(target, duration, _ =>
            {
                var from = target.color.a;
                return t =>
                {
                    var color = target.color;
                    color.a = from + (endValue - from) * t;
                    target.color = color;
                };
            });

        public static Tween DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(target, duration, _ =>
            {
                var from = target.color;
                return t => target.color = from + (endValue - from) * t;
            });

        /// <summary>
        /// randomness is ignored in this stub. DOTween uses it to vary the direction of each shake.
        /// </summary>
        public static Tween DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            target.DOShakeRotation(duration, Vector3.one * strength, vibrato, randomness, fadeOut);

        public static Tween DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            DOTween.Shake(target, duration, strength, vibrato, fadeOut, () => target.localEulerAngles, euler => target.localRotation = Quaternion.Euler(euler));

        /// <summary>
        /// randomness and snapping are both ignored here. DOTween uses snapping to round the shaken
        /// values to whole numbers.
        /// </summary>
        public static Tween DOShakeAnchorPos(this RectTransform target, float duration, Vector2 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOTween.Shake(target, duration, strength, vibrato, fadeOut, () => target.anchoredPosition, position => target.anchoredPosition = position);

        public static Tween DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            DOTween.Shake(target, duration, Vector3.one * strength, vibrato, fadeOut, () => target.localScale, scale => target.localScale = scale);

        /// <summary>
        /// elasticity is ignored in this stub. In DOTween it sets how far the punch swings back
        /// past its start.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Punch(target, duration, punch, vibrato, () => target.localScale, scale => target.localScale = scale);

        public static Tween DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Punch(target, duration, punch, vibrato, () => target.localEulerAngles, euler => target.localRotation = Quaternion.Euler(euler));

        /// <summary>
        /// Kills every running tween on the target, whatever complete is, and returns nothing.
        /// DOTween completes the tweens first when complete is true, and returns how many it
        /// killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target);

        private static Tween Move(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue) =>
            DOTween.To(target, duration, _ =>
            {
                var from = get();
                return t => set(from + (endValue - from) * t);
            });

        private static float Shortest(float degrees) => ((degrees % 360f) + 540f) % 360f - 180f;
    }
}
