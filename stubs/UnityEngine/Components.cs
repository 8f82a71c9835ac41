// Stand-in for UnityEngine (the Unity engine): assets and the components that the game's scripts use.
// Nothing is drawn or played: what a player would see or hear is printed through Engine.Show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    // A blank placeholder: the game's art is not part of the scripts.
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _Bools.TryGetValue(name, out bool old);
            if (old == value)
                return;
            _Bools[name] = value;
            Engine.Show(this, name + (value ? " on" : " off"));
        }

        public void SetTrigger(string name) => Engine.Show(this, name);

        public void ResetTrigger(string name)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Engine.Show(this, "plays");

        internal override void EnabledChanged() => Engine.Show(this, enabled ? "on" : "off");
    }

    // Screen and world points are the same: a screen point is taken as the world point under it.
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Holds(Vector3 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector3 size = new Vector3(1, 1);

        internal override bool Holds(Vector3 point) =>
            Math.Abs(point.x - transform.position.x) <= size.x / 2 && Math.Abs(point.y - transform.position.y) <= size.y / 2;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector3 point) => Engine.Objects
            .Where(go => go.activeInHierarchy)
            .SelectMany(go => go.Components.OfType<Collider2D>())
            .Where(c => c.enabled && c.Holds(point))
            .ToArray();
    }
}
