// Stand-in for the Unity engine: sprites, renderers, colliders, particles, audio and UI. Nothing is
// drawn or heard; each keeps the state that the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A blank placeholder with a name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }
        public Material(Material source) { color = source.color; }
    }

    public class SpriteRenderer : Component
    {
        Material m_material;
        [NonSerialized] bool ownMaterial;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // Each renderer gets its own material on first use, as Unity's .material does.
        public Material material
        {
            get
            {
                if (!ownMaterial) m_material = m_material == null ? new Material() : new Material(m_material);
                ownMaterial = true;
                return m_material;
            }
            set { m_material = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }

    public struct ParticleCollisionEvent
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Collision starts on here; a new Unity particle system has its collision module off until
        /// it is enabled.
        /// </summary>
        bool collisionEnabled = true;

        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.collisionEnabled; } set { system.collisionEnabled = value; } }
        }

        public CollisionModule collision { get { return new CollisionModule { system = this }; } }

        // No physics runs here, so no particle ever records a collision event.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            return 0;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        /// <summary>
        /// Stays true from Play until Pause or Stop; Unity's turns false once a clip that does not
        /// loop has ended.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
