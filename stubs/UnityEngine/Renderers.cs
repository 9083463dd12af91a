// Stand-in for the Unity engine (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, TextMesh): nothing is
// drawn; the components hold what the game sets and report sizes from their sprite and transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_SharedMaterial;
        private bool m_OwnsMaterial;

        /// <summary>The material shared with other renderers; setting it drops this renderer's own copy.</summary>
        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set
            {
                m_SharedMaterial = value;
                m_OwnsMaterial = false;
            }
        }

        /// <summary>This renderer's own material: on first use a copy of the shared one is made and put in its place.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial)
                {
                    m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
        }

        /// <summary>World-space box of what is drawn; an empty box at the transform's position by default.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        /// <summary>The sprite's box scaled by the transform's scale and its parents', centred on the transform.</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Vector3 size = sprite.bounds.size;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Vector3 scale = t.localScale;
                    size = new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), size.z * Mathf.Abs(scale.z));
                }
                return new Bounds(transform.position, size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
