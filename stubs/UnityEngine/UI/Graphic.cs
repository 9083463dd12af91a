// Stand-in for the Unity engine (UnityEngine.UI.Graphic, Text, Image): UI drawables that only hold their values.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        private Material m_Material;

        /// <summary>The graphic's material; one of its own is made on first use when none was set.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }

        /// <summary>A UI object's transform is its RectTransform.</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private float m_FillAmount = 1f;

        /// <summary>How much of the image is drawn, kept in [0, 1].</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
