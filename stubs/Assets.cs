// Stand-ins for the paid Unity assets 2D Toolkit (tk2d*), NGUI (UILabel) and DOTween (DG.Tweening), which no
// registry serves: the members this project calls, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public event Action<tk2dButton> ButtonDownEvent, ButtonUpEvent, ButtonAutoFireEvent;
    bool held;

    // The host's part: a finger on the button and off it.
    public void Press()
    {
        held = true;
        ButtonDownEvent?.Invoke(this);
    }

    public void Release()
    {
        held = false;
        ButtonUpEvent?.Invoke(this);
    }

    void Update()
    {
        if (held) ButtonAutoFireEvent?.Invoke(this);
    }
}

public class tk2dCamera : MonoBehaviour { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool Playing { get; private set; }
    public void Play(string clip = null) => Playing = true;
    public void Stop() => Playing = false;
}

public class UILabel : MonoBehaviour
{
    public string text;
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        public static Sequence Sequence() => new();
    }

    // Plays its steps from the next frame on, the intervals in scaled time.
    public class Sequence
    {
        readonly List<object> steps = new();

        internal Sequence() => Application.Run(null, Play());

        IEnumerator Play()
        {
            yield return null;
            foreach (var step in steps)
            {
                if (step is TweenCallback callback) callback();
                else yield return new WaitForSeconds((float)step);
            }
        }

        public Sequence AppendInterval(float interval)
        {
            steps.Add(interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            steps.Add(callback);
            return this;
        }
    }
}
