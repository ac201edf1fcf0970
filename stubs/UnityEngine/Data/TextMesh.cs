// Stands in for Unity's fonts and non-UI texts (Font, TextMesh, GUIText).
namespace UnityEngine
{
    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }
}
