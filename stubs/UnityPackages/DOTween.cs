// Stand-in for the DOTween package (DG.Tweening): tweens and sequences advanced by the frame loop,
// through one kept "[DOTween]" object, until they reach their end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float elapsed;
        /// <summary>Advances by dt seconds; true once finished.</summary>
        internal abstract bool Step(float dt);
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        readonly Func<bool> alive;
        readonly float duration;
        Action<float> apply;
        internal TweenCallback onComplete;

        /// <summary>begin reads the start value when the tween first runs and gives the setter for
        /// an eased progress from 0 to 1.</summary>
        internal Tweener(Func<Action<float>> begin, float duration, Func<bool> alive)
        {
            this.begin = begin;
            this.duration = duration;
            this.alive = alive;
        }

        internal override bool Step(float dt)
        {
            // A tween whose target was destroyed is killed, as DOTween's safe mode does.
            if (!alive()) return true;
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            // DOTween's default ease, OutQuad.
            apply(1 - (1 - t) * (1 - t));
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly Queue<object> steps = new Queue<object>();

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            steps.Enqueue(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            steps.Enqueue(callback);
            return this;
        }

        internal override bool Step(float dt)
        {
            while (steps.Count > 0)
            {
                if (steps.Peek() is TweenCallback callback) { steps.Dequeue(); callback(); continue; }
                if (!((Tween)steps.Peek()).Step(dt)) return false;
                steps.Dequeue();
                // Time that runs past the end of a finished member is dropped, so the next member
                // starts with no elapsed time, whereas DOTween places sequence members by total
                // elapsed time and carries that overshoot into the next one.
                dt = 0;
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        static DOTweenComponent component;

        public static void Init()
        {
            if (component != null) return;
            running.Clear();
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            component = go.AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T tween) where T : Tween
        {
            Init();
            running.Add(tween);
            return tween;
        }

        internal class DOTweenComponent : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in running.ToArray())
                    if (running.Contains(t) && t.Step(Time.deltaTime)) running.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() =>
            {
                float from = target.localPosition.x;
                return t => target.localPosition = new Vector3(from + (endValue - from) * t, target.localPosition.y, target.localPosition.z);
            }, duration, () => target));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(() =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = from + (endValue - from) * t;
            }, duration, () => target));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(() =>
            {
                float from = target.color.a;
                return t => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * t);
            }, duration, () => target));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener OnComplete(this Tweener tween, TweenCallback action)
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
