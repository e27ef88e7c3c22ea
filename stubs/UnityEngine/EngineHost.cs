// Stand-in for the engine's player loop (not the engine): the host's part registers scene
// builders, builds prefabs, steps frames and sends pointer events; Instantiate and Destroy are
// carried out here.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UnityEngine.EventSystems;

    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();

        internal static readonly List<Object> DestroyQueue = new List<Object>();

        internal static string PendingScene;

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        public static string SceneName { get; private set; }

        /// <summary>The objects in the scene: not destroyed and not part of a prefab.</summary>
        public static IEnumerable<GameObject> Scene => Objects.Where(go => !go.destroyed && !Root(go).isPrefab).ToList();

        /// <summary>The scene's objects that are active with all their parents: the ones that get messages and are hit.</summary>
        internal static IEnumerable<GameObject> Active => Scene.Where(go => go.activeInHierarchy);

        public static void RegisterScene(string sceneName, Action build) => Builders[sceneName] = build;

        /// <summary>Destroys every object, then runs the scene's builder.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in Objects)
            {
                MarkDestroyed(go);
            }

            Objects.Clear();
            DestroyQueue.Clear();
            PendingScene = null;
            SceneName = sceneName;
            Builders[sceneName]();
        }

        /// <summary>A GameObject outside the scene: it gets no messages and physics does not see it.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        /// <summary>The first active object in the scene with this name, or null.</summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(go => go.name == name);

        /// <summary>Sends a pointer event ("click", "enter", "exit" or "down") to the object's handlers.</summary>
        public static void Pointer(GameObject target, string kind)
        {
            // Each event goes only to the target's own components with an empty PointerEventData,
            // whereas Unity's event system fills in the pointer data and also passes events on to
            // the target's parents.
            var data = new PointerEventData();
            foreach (var component in target.components.ToList())
            {
                switch (kind)
                {
                    case "click":
                        (component as IPointerClickHandler)?.OnPointerClick(data);
                        break;
                    case "enter":
                        (component as IPointerEnterHandler)?.OnPointerEnter(data);
                        break;
                    case "exit":
                        (component as IPointerExitHandler)?.OnPointerExit(data);
                        break;
                    case "down":
                        (component as IPointerDownHandler)?.OnPointerDown(data);
                        break;
                }
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>One frame: Start on new behaviours, FixedUpdate, Update, then Destroy and a pending LoadScene.</summary>
        public static void Step()
        {
            // Each frame advances time by a fixed 0.02 s and sends FixedUpdate and Update once
            // each, unlike Unity, where frame time varies and FixedUpdate may run zero or several
            // times a frame.
            Time.time += FrameTime;
            var behaviours = Active.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            // No LateUpdate is sent, unlike Unity, which calls it after Update each frame.
            foreach (var name in new[] { "FixedUpdate", "Update" })
            {
                foreach (var behaviour in behaviours.Where(b => b.started))
                {
                    Send(behaviour, name);
                }
            }

            Input.EndFrame();
            var queue = DestroyQueue.ToList();
            DestroyQueue.Clear();
            foreach (var obj in queue)
            {
                if (obj is GameObject go)
                {
                    go.transform.SetParent(null, false);
                    MarkDestroyed(go);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }

                obj.destroyed = true;
            }

            Objects.RemoveAll(go => go.destroyed);
            if (PendingScene != null)
            {
                LoadScene(PendingScene);
            }
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            if (!behaviour || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }

            var type = behaviour.GetType();
            if (!Messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }

                Messages[(type, message)] = method;
            }

            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does: the error is logged and the frame goes on.
                Console.Error.WriteLine($"{type.Name}.{message}: {e.InnerException}");
            }
        }

        private static GameObject Root(GameObject go)
        {
            return go.transform.parent == null ? go : Root(go.transform.parent.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            go.transform.children.ForEach(child => MarkDestroyed(child.gameObject));
        }

        internal static Transform TransformOf(Object obj) => obj is GameObject go ? go.transform : ((Component)obj).transform;

        /// <summary>
        /// Instantiate: a Material is copied; otherwise the whole GameObject is, each component made
        /// with its constructor and given the serialized fields, with references inside the copied
        /// tree pointed at their copies.
        /// </summary>
        internal static Object Copy(Object original, Transform parent, bool worldSpace)
        {
            if (original is Material material)
            {
                return new Material(material);
            }

            var map = new Dictionary<Object, Object>();
            var source = TransformOf(original).gameObject;
            var copy = CopyTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Only public fields of primitive, enum, string, UnityEngine.Object and
                    // UnityEngine value types, or arrays and Lists of them, are copied, unlike
                    // Unity, which also copies private fields marked SerializeField and
                    // Serializable classes.
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (Serialized(field.FieldType))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }

            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                if (worldSpace)
                {
                    copy.transform.SetPositionAndRotation(source.transform.position, source.transform.rotation);
                }
            }

            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, whereas Unity's Instantiate appends "(Clone)" to
            // the copied root's name.
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
            }

            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        private static bool Serialized(Type type)
        {
            if (type.IsArray)
            {
                return Serialized(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialized(type.GetGenericArguments()[0]);
            }

            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                   (type.IsValueType && type.Namespace == typeof(Object).Namespace);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    }

                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item, map));
                    }

                    return newList;
                default:
                    return value;
            }
        }
    }
}
