// Stands in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Slider. Nothing is drawn; values are kept and clamped as Unity does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_fillAmount = 1f;
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, disabledSprite;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Only stored in this stub, whereas Unity's setter also moves the control to its disabled
        /// or normal visual state.
        /// </summary>
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float m_value, m_minValue, m_maxValue = 1f;
        public float minValue { get => m_minValue; set { m_minValue = value; this.value = m_value; } }
        public float maxValue { get => m_maxValue; set { m_maxValue = value; this.value = m_value; } }
        // Always within [minValue, maxValue].
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, m_minValue, m_maxValue); }
    }
}
