// Stand-in for the Unity engine's components (Transform, physics, rendering, sound, UI) and its scene
// loading: a small replacement that keeps their state, with a simple physics step and no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale; the world position adds the parents' positions only.</summary>
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Vector3 angles;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 localEulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Vector3 eulerAngles
        {
            get => localEulerAngles;
            set => localEulerAngles = value;
        }

        public Quaternion rotation
        {
            get => new Quaternion { eulerAngles = angles };
            set => localEulerAngles = value.eulerAngles;
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;

        /// <summary>Moves this under another parent (or none), keeping its world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string childName) => children.Find(c => c.gameObject.name == childName);
    }

    public enum RigidbodyConstraints { None }

    public class Rigidbody : Component
    {
        public float mass = 1, drag;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        internal Vector3 velocity;

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (Time.deltaTime / mass);
        }

        internal void Step()
        {
            if (isKinematic)
                return;
            if (useGravity)
                velocity.y -= 9.81f * Time.deltaTime;
            velocity = velocity * Math.Max(0, 1 - drag * Time.deltaTime);
            transform.position = transform.position + velocity * Time.deltaTime;
        }
    }

    public class BoxCollider : Behaviour
    {
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>A sound source: it plays nothing, but knows whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
        float fill = 1;

        public Color color = Color.white;
        public Sprite sprite, overrideSprite;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Before the next frame, destroys every object not kept and builds the scene of that index.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
