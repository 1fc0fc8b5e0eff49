// Stand-in for the Unity engine's components, assets and attributes that the game's scripts use:
// fields only, with no physics, animation or rendering behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
    }

    public class Collider : Component { }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;

        /// <summary>
        /// Does nothing here; Unity's switches to the named state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Reading this gives the stored material itself; Unity's getter first gives the renderer
        /// its own copy of the shared one.
        /// </summary>
        public Material material;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value) { properties[name] = value; }

        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) ? (Color)v : default; }

        public void SetTexture(string name, Texture value) { properties[name] = value; }

        public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? (Texture)v : null; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
