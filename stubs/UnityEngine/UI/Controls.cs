// Stand-in for the Unity engine (UnityEngine.UI.Button, Slider, InputField, CanvasScaler): UI controls that
// hold their values; a button's click listeners really run when onClick is invoked.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        private float m_Value;

        /// <summary>The slider's position, kept in [0, 1].</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class CanvasScaler : Behaviour
    {
    }
}
