// Stand-in for the Unity engine (namespace UnityEngine), not the engine's code: shaders,
// materials and textures keep what is set on them; nothing is drawn, the renderer is not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// The shader that a file in Resources/ beside the program declares under that name, or
        /// null, as the engine gives null for a shader that did not ship.
        /// </summary>
        public static Shader Find(string name)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.shader"))
                {
                    if (File.ReadAllText(file).StartsWith("Shader \"" + name + "\""))
                    {
                        return new Shader { name = name };
                    }
                }
            }
            return null;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            if (shader == null)
            {
                throw new ArgumentNullException("shader");
            }
            this.shader = shader;
        }

        public Shader shader { get; private set; }
        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            properties[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public Vector4 GetVector(string name)
        {
            return Get<Vector4>(name);
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name);
        }

        public Matrix4x4 GetMatrix(string name)
        {
            return Get<Matrix4x4>(name);
        }

        private T Get<T>(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? (T)value : default(T);
        }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Does nothing in this stub; Unity copies the pixels from the active render target into
        /// this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Empty here; Unity uploads the texture's changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored here; Unity makes a depth buffer of that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        private static readonly List<RenderTexture> released = new List<RenderTexture>();

        /// <summary>
        /// A released temporary of the same size is handed out again before a new one is made.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth)
        {
            // Matches on size alone, where Unity also matches depth and format.
            RenderTexture free = released.Find(rt => rt.width == width && rt.height == height);
            if (free == null)
            {
                return new RenderTexture(width, height, depth);
            }
            released.Remove(free);
            return free;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            released.Add(temp);
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing in this stub; Unity renders source into dest through mat.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
        }
    }
}
