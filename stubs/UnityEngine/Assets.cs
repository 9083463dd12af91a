// Stand-in for the Unity engine (UnityEngine.Sprite, Material): assets holding their data; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An image region. Size is in world units; a placeholder for missing art is empty.</summary>
    public class Sprite : Object
    {
        public Bounds bounds { get; internal set; }
    }

    /// <summary>Shader parameters by name; the colour is the "_Color" parameter.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        internal Material()
        {
        }

        /// <summary>A copy of another material with all its parameters.</summary>
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public Color color
        {
            get
            {
                Vector4 v;
                return vectors.TryGetValue("_Color", out v) ? new Color(v.x, v.y, v.z, v.w) : Color.white;
            }
            set { vectors["_Color"] = new Vector4(value.r, value.g, value.b, value.a); }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        /// <summary>Integers are kept as floats, as shaders take them.</summary>
        public void SetInt(string name, int value) { floats[name] = value; }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
    }
}
