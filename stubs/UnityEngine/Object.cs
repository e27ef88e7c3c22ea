// Stand-in for the engine's object model (not the engine): objects, components and transforms,
// kept as plain state that EngineHost runs frame by frame.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public class Object
    {
        public string name;

        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (!(bool)a && !(bool)b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)EngineHost.Copy(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)EngineHost.Copy(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)EngineHost.Copy(original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            EngineHost.TransformOf(copy).SetPositionAndRotation(position, rotation);
            return copy;
        }

        /// <summary>Carried out at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineHost.DestroyQueue.Add(obj);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
            EngineHost.Objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag is stored; Unity also runs OnEnable or OnDisable when activity
            // changes.
            this.activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            // No Awake or OnEnable runs here, whereas Unity calls Awake at once for a
            // MonoBehaviour added to an active object.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            this.components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in this.components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = this.GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>
        /// Inactive children are searched too; Unity's overload without includeInactive skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            this.Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found)
        {
            foreach (var component in this.components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }

            foreach (var child in this.transform.children)
            {
                child.gameObject.Collect(found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => this.gameObject.transform;

        public T GetComponent<T>()
        {
            return this.gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return this.gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return this.gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Start, FixedUpdate and Update are found by name and called by EngineHost.Step.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public enum Space
    {
        World,
        Self
    }

    /// <summary>Local values under the parent; world values follow the parent's position and rotation.</summary>
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        private Transform parentTransform;

        public Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => this.parentTransform;
            set => this.SetParent(value, true);
        }

        public Vector3 position
        {
            // The parent's localScale is not applied to child positions, whereas Unity scales
            // them.
            get => this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.parentTransform.rotation * this.localPosition;
            set => this.localPosition = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * (value - this.parentTransform.position);
        }

        public Quaternion rotation
        {
            get => this.parentTransform == null ? this.localRotation : this.parentTransform.rotation * this.localRotation;
            set => this.localRotation = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value;
        }

        public Vector3 forward
        {
            get => this.rotation * new Vector3(0, 0, 1);
            set => this.rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            set => this.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = this.position;
            var worldRotation = this.rotation;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                // Only world position and rotation are kept; Unity also adjusts localScale to keep
                // the world scale.
                this.SetPositionAndRotation(worldPosition, worldRotation);
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - this.position;
            if (direction.magnitude > 0)
            {
                this.rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            this.rotation = relativeTo == Space.World ? turn * this.rotation : this.rotation * turn;
        }
    }
}
