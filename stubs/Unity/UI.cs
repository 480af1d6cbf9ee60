// Stands in for Unity's UI (UnityEngine.UI): Graphic, Image, Text, Button and Slider, as state.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        private Sprite m_OverrideSprite;

        public enum Type
        {
            Simple
        }

        public Sprite sprite;
        public Type type;

        // Reads back the sprite shown: the override, else the sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite ?? sprite; }
            set { m_OverrideSprite = value; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    // The value stays between minValue and maxValue, as Unity's slider keeps it.
    public class Slider : MonoBehaviour
    {
        private float m_MinValue;
        private float m_MaxValue = 1;
        private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = System.Math.Clamp(value, System.Math.Min(m_MinValue, m_MaxValue), System.Math.Max(m_MinValue, m_MaxValue)); }
        }
    }
}
