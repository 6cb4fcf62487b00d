// Stand-in for Unity's UI package (UnityEngine.UI, with UnityEngine.Events): the components the scripts read and set.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class Toggle : MonoBehaviour
    {
        bool on;
        public ToggleGroup group;

        /// <summary>Going on turns the other toggles of its group off.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                // Unity's Toggle also raises onValueChanged for itself and for each toggle its
                // group turns off; this one has no such event, so no listener runs.
                on = value;
                if (!value || group == null) return;
                foreach (GameObject g in GameObject.all)
                    if (g.GetComponent<Toggle>() is Toggle other && other != this && other.group == group) other.on = false;
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        float current, max = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Kept between 0 and maxValue; a change is told to the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                // Unity's Slider clamps between minValue and maxValue and can round to whole
                // numbers; here the lower bound is always 0 and nothing is rounded.
                float clamped = Mathf.Clamp(value, 0, max);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public float maxValue { get => max; set { max = value; this.value = current; } }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText = new Text();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Setting a new value shows that option in the caption and tells the listeners.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current) return;
                current = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        void RefreshShownValue() => captionText.text = current >= 0 && current < options.Count ? options[current].text : "";

        public void ClearOptions() => options.Clear();

        /// <summary>Adds the options and shows the current one in the caption.</summary>
        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData { text = t });
            RefreshShownValue();
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<System.Action<T>> listeners = new List<System.Action<T>>();
        public void AddListener(System.Action<T> call) => listeners.Add(call);
        public void RemoveListener(System.Action<T> call) => listeners.Remove(call);
        public void Invoke(T value) { foreach (System.Action<T> call in listeners.ToArray()) call(value); }
    }
}
