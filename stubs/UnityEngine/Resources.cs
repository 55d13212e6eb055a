// Stand-in for Unity's Resources (+ TextAsset): data files under Resources/ come back as TextAssets, host-registered assets as themselves, else null.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = UnityHost.FindResource(path);
            if ((object)asset == null)
            {
                asset = LoadTextAsset(path);
            }
            if ((object)asset == null || !systemTypeInstance.IsInstanceOfType(asset))
            {
                return null;
            }
            return asset;
        }

        private static TextAsset LoadTextAsset(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            string directory = Path.GetDirectoryName(full);
            string fileName = Path.GetFileName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            // Any file with this base name becomes a TextAsset here, whatever its extension,
            // whereas Unity would load an image as a texture.
            foreach (string file in Directory.GetFiles(directory, fileName + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName)
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = fileName;
                    UnityHost.RegisterResource(path, text);
                    return text;
                }
            }
            return null;
        }

        // Editor-only in Unity: a player finds nothing.
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            return null;
        }

        /// <summary>
        /// Frees nothing and returns an operation that is already done, unlike Unity's asynchronous
        /// unload.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.done = true;
            return operation;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
