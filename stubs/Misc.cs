// Stand-in for the Unity engine: application, quality settings, resources, assets, renderers, particles.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Always Android, whatever machine runs it; Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "spinner-arena");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set => dataPath = value;
        }

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150;
    }

    // Loads from the Resources folder next to the program: name.txt as TextAsset, name.png as Sprite.
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load<TextAsset>(path);

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path);
            string name = Path.GetFileName(path);
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
                return new Sprite(name) as T;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
                return new TextAsset(File.ReadAllText(file + ".txt")) { name = name } as T;
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        // Only the main colour exists.
        public void SetColor(string property, Color value)
        {
            if (property == "_Color") color = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Each access returns a fresh, detached module, so setting startColor has no effect;
        /// Unity's module writes through to the particle system.
        /// </summary>
        public MainModule main => new MainModule();

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            public Color startColor;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
