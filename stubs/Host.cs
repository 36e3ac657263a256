// Stand-in for the Unity engine (not the engine): the host's frame loop, lifecycle calls, physics,
// scene loading, and the parts that play/ and the tests use to do the editor's and the player's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject target, long frame)> destroys = new List<(GameObject, long)>();
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static readonly List<string> sounds = new List<string>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static bool building;
        private static long frame;
        private static long waits;
        internal static string scene = "";
        internal static string pendingScene;

        // Set by Application.Quit.
        public static bool QuitCalled { get; internal set; }

        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        // Sets a field, private or not, as the Inspector does.
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // The key is down during the next frame.
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Only Awake, Start, Update and OnTriggerEnter2D are ever sent here; Unity also sends
        /// FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy and the trigger stay and exit
        /// messages.
        /// </summary>
        public static void Frame()
        {
            Input.down = pressed;
            pressed = new HashSet<KeyCode>();
            frame++;
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                // Bodies move once per frame by velocity alone, with no gravity, drag or fixed
                // time step, unlike Unity's Rigidbody2D.
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            Triggers();
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            // Like a timer queue: the earliest due first, and of those the one that began waiting first.
            foreach (Coroutine coroutine in coroutines.Where(c => !c.endOfFrame && c.due <= frame).OrderBy(c => c.due).ThenBy(c => c.order).ToArray())
            {
                Step(coroutine);
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.endOfFrame).ToArray())
            {
                Step(coroutine);
            }
            foreach ((GameObject target, long frame) due in destroys.Where(d => d.frame <= frame).ToArray())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.stopped);
            Input.down = new HashSet<KeyCode>();
        }

        // Destroys every object and forgets every scene, so that the next run starts from nothing.
        public static void Clear()
        {
            foreach (Component component in components)
            {
                component.destroyed = component.gameObject.destroyed = true;
            }
            components.Clear();
            coroutines.Clear();
            destroys.Clear();
            ignored.Clear();
            sounds.Clear();
            touching.Clear();
            builders.Clear();
            pressed.Clear();
            frame = 0;
            scene = "";
            pendingScene = null;
            QuitCalled = false;
        }

        // The renderer's stand-in: the frame as text.
        public static string Print()
        {
            StringBuilder text = new StringBuilder($"[{scene}] t={time:0.00}\n");
            foreach (AudioSource source in Live<AudioSource>().Where(s => s.clip != null && s.playedAt >= 0))
            {
                text.Append($"music: {source.clip.name} (from t={source.playedAt:0.00})\n");
            }
            if (sounds.Count > 0)
            {
                text.Append("sounds: " + string.Join(", ", sounds.GroupBy(s => s).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key)) + "\n");
                sounds.Clear();
            }
            foreach (Component component in Live<Component>())
            {
                text.Append(component switch
                {
                    TextMeshProUGUI label => $"text {label.name}: {label.text.Replace("\n", "\\n")}\n",
                    Slider slider => $"slider {slider.name}: {slider.value}/{slider.maxValue}\n",
                    Image image => $"image {image.name}: {image.sprite?.name}\n",
                    SpriteRenderer sprite => $"sprite {sprite.name}: {sprite.sprite?.name}{(sprite.transform.localScale.x != 1f ? $" x{sprite.transform.localScale.x}" : "")} at {At(sprite)}\n",
                    ParticleSystem effect => $"effect {effect.name} at {At(effect)}\n",
                    _ => ""
                });
            }
            return text.ToString();
        }

        private static string At(Component component)
        {
            Vector3 position = component.transform.position;
            return $"({position.x:0.00}, {position.y:0.00})";
        }

        internal static double time
        {
            get { return frame * (double)Time.deltaTime; }
        }

        // The first frame at least that many seconds from now.
        internal static long FrameAfter(float seconds)
        {
            return frame + (long)Math.Ceiling(seconds / Time.deltaTime - 1e-3);
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return components.ToArray().OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy);
        }

        internal static void Call(Component component, string method, params object[] args)
        {
            (Type, string) key = (component.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = component is MonoBehaviour ? key.Item1.GetMethod(method, AnyInstance) : null;
            }
            try
            {
                info?.Invoke(component, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }

        internal static void Wake(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Wake(component);
            }
            foreach (Transform child in gameObject.transform)
            {
                Wake(child.gameObject);
            }
        }

        internal static void Wake(Component component)
        {
            if (!building && !component.awake && !component.destroyed && component.gameObject.activeInHierarchy)
            {
                component.awake = true;
                Call(component, "Awake");
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.stopped)
            {
                return;
            }
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            object current = more ? coroutine.routine.Current : null;
            coroutine.stopped = !more;
            coroutine.order = waits++;
            coroutine.endOfFrame = current is WaitForEndOfFrame;
            coroutine.due = current is WaitForSeconds wait ? Math.Max(frame + 1, FrameAfter(wait.seconds)) : frame + 1;
        }

        // Deactivating or destroying an object stops its coroutines.
        internal static void StopInactive()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                coroutine.stopped |= coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy;
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Copy(source, parent, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, copies);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            Wake(copy);
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        // Copies the serialized fields, pointing references inside the copied hierarchy at the copies.
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(AnyInstance | BindingFlags.DeclaredOnly).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    object value = field.GetValue(source);
                    // References outside the copied hierarchy and all other values, lists and
                    // arrays among them, are shared with the original here; Unity gives a clone
                    // its own copies of serialized lists, arrays and serializable classes. Public
                    // fields marked NonSerialized are copied too, which Unity skips.
                    field.SetValue(copy, value is Object reference && copies.TryGetValue(reference, out Object mapped) ? mapped : value);
                }
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            MarkDestroyed(gameObject);
            StopInactive();
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (Transform root in components.OfType<Transform>().Where(t => !t.destroyed && t.parent is null && !t.gameObject.kept).ToArray())
            {
                DestroyNow(root.gameObject);
            }
            scene = name;
            building = true;
            // A name with no registered builder throws here, after the old roots are already gone;
            // Unity instead logs an error and keeps the current scene.
            builders[name]();
            building = false;
            foreach (Component component in components.ToArray())
            {
                Wake(component);
            }
        }

        private static void Triggers()
        {
            // Any two overlapping enabled colliders on layers not ignored raise OnTriggerEnter2D
            // here; Unity needs one of them to be a trigger and a Rigidbody2D on at least one.
            Collider2D[] colliders = Live<Collider2D>().Where(c => c.enabled).ToArray();
            touching.RemoveWhere(pair => !Touchable(pair.Item1) || !Touchable(pair.Item2));
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a.gameObject.layer, b.gameObject.layer)))
                    {
                        continue;
                    }
                    if (!Overlap(a, b))
                    {
                        touching.Remove((a, b));
                    }
                    else if (Touchable(a) && Touchable(b) && touching.Add((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
        }

        private static bool Touchable(Collider2D collider)
        {
            return !collider.destroyed && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            Vector3 sa = a.transform.localScale;
            Vector3 sb = b.transform.localScale;
            // Boxes are compared axis-aligned from position and local scale only; Unity's box
            // colliders rotate with the object and use its world scale.
            return Math.Abs(pa.x - pb.x) * 2f < a.size.x * sa.x + b.size.x * sb.x && Math.Abs(pa.y - pb.y) * 2f < a.size.y * sa.y + b.size.y * sb.y;
        }

        private static void Enter(Collider2D self, Collider2D other)
        {
            foreach (Component component in self.gameObject.components.ToArray().Where(c => Touchable(self) && Touchable(other)))
            {
                Call(component, "OnTriggerEnter2D", other);
            }
        }
    }
}
