// Stand-in for Unity's UI package (UnityEngine.UI): the components the scripts read and set.
using System;
using System.Collections.Generic;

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

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Slider : MonoBehaviour
    {
        float current, max = 1;
        public float minValue;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, max); }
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

        public class DropdownEvent
        {
            readonly List<Action<int>> listeners = new List<Action<int>>();
            public void AddListener(Action<int> call) => listeners.Add(call);
            public void RemoveListener(Action<int> call) => listeners.Remove(call);
            public void Invoke(int value) { foreach (Action<int> call in listeners.ToArray()) call(value); }
        }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText = new Text();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Setting a new value shows that option in the caption and tells the listeners.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current) return;
                current = value;
                captionText.text = value >= 0 && value < options.Count ? options[value].text : "";
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => options.Clear();

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData { text = t });
        }
    }
}
