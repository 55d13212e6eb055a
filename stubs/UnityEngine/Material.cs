// Stand-in for Unity's Material, Shader and textures: they hold their properties and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new Shader that carries that name, even a name no shader has,
            // unlike Unity, which returns null for a shader it cannot find.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        // A field-for-field copy (Instantiate) still shares the table: it takes its own on its first write.
        private Material m_PropertiesOwner;

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = (object)shader == null ? "" : shader.name;
            m_PropertiesOwner = this;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
            m_PropertiesOwner = this;
        }

        private void Write(string propertyName, object value)
        {
            if (!ReferenceEquals(m_PropertiesOwner, this))
            {
                m_Properties = new Dictionary<string, object>(m_Properties);
                m_PropertiesOwner = this;
            }
            m_Properties[propertyName] = value;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        private T Get<T>(string propertyName, T fallback)
        {
            object value;
            return m_Properties.TryGetValue(propertyName, out value) && value is T ? (T)value : fallback;
        }

        public Color GetColor(string propertyName)
        {
            return Get(propertyName, Color.white);
        }

        public void SetColor(string propertyName, Color color)
        {
            Write(propertyName, color);
        }

        public float GetFloat(string propertyName)
        {
            return Get(propertyName, 0f);
        }

        public void SetFloat(string propertyName, float value)
        {
            Write(propertyName, value);
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            Write(propertyName, vector);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            Write(propertyName, texture);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
