// Stand-in for Unity's UI, events, event system and scene manager (UnityEngine.Events,
// UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.SceneManagement). Clicks come from the
// mouse that PlayerLoop is given; scenes come from the builders the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    /// <summary>
    /// onClick fires when the left button goes down and then up over the button.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        private float currentValue;

        /// <summary>
        /// Clamped to the range and rounded when wholeNumbers is set; onValueChanged fires only
        /// when the value changes.
        /// </summary>
        public float value
        {
            get { return currentValue; }
            set
            {
                float newValue = Math.Clamp(value, minValue, maxValue);

                if (wholeNumbers)
                {
                    newValue = MathF.Round(newValue);
                }

                if (newValue == currentValue)
                {
                    return;
                }

                currentValue = newValue;
                onValueChanged.Invoke(newValue);
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool raycastTarget = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// True when the pointer is over an active UI object (one with a RectTransform).
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return PlayerLoop.PointerOverUI();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the current frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestScene(sceneName);
        }
    }
}
