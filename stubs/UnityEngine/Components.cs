// A plain stand-in for the Unity engine, not the engine itself: sprites, renderers, cameras,
// colliders and UI graphics, with only the members that the game's scripts call.
namespace UnityEngine
{
    // A named blank placeholder: there is no art here.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class CanvasRenderer : Component { }

    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
