// Stand-in for the Unity engine: materials, shaders, sprites, textures and render/quality settings as plain state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name creates and caches a new shader here, whereas Unity returns null for
            // a shader it cannot find.
            if (!_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                _shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 64f, 64f);
    }

    public enum FogMode
    {
        Linear = 1,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
    }

    public static class QualitySettings
    {
        private static int _level = 2;

        public static int antiAliasing { get; set; }

        public static int GetQualityLevel()
        {
            return _level;
        }
    }

    // Built-in layers keep their numbers; any other name gets the next free user layer (8 and up).
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!_layers.TryGetValue(layerName, out layer))
            {
                // Unity returns -1 for any name not defined in the project, but this stub assigns
                // one: with the five built-ins, the first new name gets 5 + 3 = 8 and the next
                // gets 9, and once layer 31 is taken, further new names give -1.
                layer = _layers.Count + 3;
                if (layer > 31) return -1;
                _layers[layerName] = layer;
            }
            return layer;
        }
    }
}
