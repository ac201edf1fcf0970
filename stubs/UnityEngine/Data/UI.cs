// Stands in for Unity's UI (UnityEngine.UI): graphics with their mesh effects, texts, images, buttons, scroll views, layout.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        List<UIVertex> verts = new List<UIVertex>();
        List<int> indices = new List<int>();

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex v)
        {
            verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        // the triangle list: three vertices per triangle
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(verts[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                indices.Add(this.verts.Count);
                this.verts.Add(v);
            }
        }

        public void Dispose() { }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public abstract class Graphic : MonoBehaviour
    {
        Color m_Color = Color.white;
        Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        /// <summary>
        /// material gives null until set, whereas Unity's Graphic falls back to its default
        /// material.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // rebuilds the mesh at once: the graphic's quad, then every mesh effect on the object
        public virtual void SetVerticesDirty()
        {
            if (gameObject == null)
            {
                return;
            }
            // The built vertices are dropped when vh goes out of scope; nothing is drawn, so the
            // rebuild only lets mesh effects run.
            using (VertexHelper vh = new VertexHelper())
            {
                OnPopulateMesh(vh);
                foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                {
                    effect.ModifyMesh(vh);
                }
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            UIVertex v = new UIVertex { color = color };
            float[] xs = { r.x, r.x, r.x + r.width, r.x + r.width }, ys = { r.y, r.y + r.height, r.y + r.height, r.y };
            for (int i = 0; i < 4; i++)
            {
                v.position = new Vector3(xs[i], ys[i], 0);
                vh.AddVert(v);
            }
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class Text : Graphic
    {
        string m_Text = "";
        TextGenerator generator = new TextGenerator();

        public string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;

        public TextGenerator cachedTextGenerator
        {
            get
            {
                generator.fontSizeUsedForBestFit = resizeTextForBestFit ? BestFit() : fontSize;
                return generator;
            }
        }

        // the largest size from max down to min whose lines fit the rect (glyphs taken as half a size wide)
        int BestFit()
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            if (r.width <= 0 || r.height <= 0)
            {
                return resizeTextMaxSize;
            }
            for (int size = resizeTextMaxSize; size > resizeTextMinSize; size--)
            {
                int perLine = Math.Max(1, (int)(r.width / (size * 0.5f)));
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                }
                if (lines * size * 1.15f <= r.height)
                {
                    return size;
                }
            }
            return resizeTextMinSize;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Slider : Selectable
    {
        float m_Value;
        float m_Max = 1f;

        public float maxValue { get { return m_Max; } set { m_Max = value; this.value = m_Value; } }
        /// <summary>
        /// Unity's Slider clamps to minValue..maxValue; here the floor is always 0, and a negative
        /// maxValue clamps everything to 0.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Math.Clamp(value, 0f, Math.Max(0f, m_Max)); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }
}
