// Stand-in for the Unity engine's UI widgets (UnityEngine.UI): their fields only, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;
    }
}
