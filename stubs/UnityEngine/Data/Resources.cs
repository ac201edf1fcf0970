// Stands in for UnityEngine.Resources and TextAsset: files under <program folder>/Resources.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly string[] textExt = { ".xml", ".txt", ".json", ".bytes" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in textExt)
                {
                    if (File.Exists(basePath + ext))
                    {
                        return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = name };
                    }
                }
            }
            // Any image loads as a Sprite here, spanning the whole texture with a centred pivot;
            // Unity returns a sprite only for a texture imported as one.
            bool sprite = type == typeof(Sprite);
            if (sprite || type.IsAssignableFrom(typeof(Texture2D)))
            {
                foreach (string ext in imageExt)
                {
                    if (File.Exists(basePath + ext))
                    {
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(File.ReadAllBytes(basePath + ext));
                        tex.name = name;
                        if (!sprite)
                        {
                            return tex;
                        }
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        s.name = name;
                        return s;
                    }
                }
            }
            return null;
        }
    }
}
