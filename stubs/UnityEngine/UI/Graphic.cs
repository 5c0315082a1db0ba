// Stand-in for the Unity engine: the UI's Graphic, Image, Text and Slider.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Material material;

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rect = GetComponent<RectTransform>();
                return rect != null ? rect : transform as RectTransform;
            }
        }
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        private float valueField;
        private float minValueField;
        private float maxValueField = 1f;

        public float value
        {
            get { return valueField; }
            // The range here is always 0 to 1, since this stub has no minValue or maxValue
            // setters, unlike Unity's Slider.
            set { valueField = Math.Clamp(value, minValueField, Math.Max(minValueField, maxValueField)); }
        }
    }
}
