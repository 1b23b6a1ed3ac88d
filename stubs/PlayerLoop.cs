// Stand-in for Unity's player loop: scene loading, the frames with their messages and coroutines,
// and the mouse. The host (example/) calls it: it registers a builder for each scene, says which
// object is under the pointer and when the left button is held, and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        private static bool building;
        private static string pendingScene;
        private static bool mouseWasHeld;
        private static GameObject pressedObject;

        internal static int frameCount;
        internal static bool mouseDown;
        internal static bool mouseUp;

        public static bool quitRequested;

        /// <summary>
        /// The object under the pointer, or null: there is no geometry, so the host says it.
        /// </summary>
        public static GameObject pointerTarget;
        public static bool mouseHeld;

        public static IEnumerable<GameObject> Roots
        {
            get { return roots.ToArray(); }
        }

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        public static void MoveMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>
        /// Destroys the objects of the loaded scene and builds the named one; its scripts wake only
        /// once all of it is built, since a scene sets their fields before Awake.
        /// </summary>
        private static void LoadScene(string name)
        {
            pendingScene = null;

            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded: it is not registered");
                return;
            }

            foreach (GameObject root in roots.ToArray())
            {
                DestroyObject(root);
            }

            Console.WriteLine("scene: " + name);
            building = true;
            builder();
            building = false;

            foreach (GameObject root in roots.ToArray())
            {
                Awaken(root);
            }
        }

        /// <summary>
        /// One frame: Start for scripts new since the last one, OnMouseDown, Update, the UI's
        /// button clicks, then coroutines, and a requested scene load at the end.
        /// </summary>
        public static void RunFrame(float step)
        {
            frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            mouseDown = mouseHeld && !mouseWasHeld;
            mouseUp = !mouseHeld && mouseWasHeld;
            mouseWasHeld = mouseHeld;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.IsLive && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }

            if (mouseDown)
            {
                pressedObject = pointerTarget;

                if (Physics.Raycast(new Ray(), out RaycastHit hit))
                {
                    foreach (MonoBehaviour behaviour in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (behaviour.IsLive)
                        {
                            behaviour.Send("OnMouseDown");
                        }
                    }
                }
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.IsLive && behaviour.started)
                {
                    behaviour.Send("Update");
                }
            }

            if (mouseUp)
            {
                UI.Button button = pointerTarget == null ? null : pointerTarget.GetComponent<UI.Button>();

                if (button != null && button.IsLive && pressedObject == pointerTarget)
                {
                    button.onClick.Invoke();
                }

                pressedObject = null;
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                {
                    if (behaviour.IsLive && coroutine.Ready)
                    {
                        coroutine.Step();
                    }
                }
            }

            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
        }

        internal static bool PointerOverUI()
        {
            return pointerTarget != null && pointerTarget.activeInHierarchy && pointerTarget.transform is RectTransform;
        }

        /// <summary>
        /// Awake for each script of an active object that has not woken yet, and of its active
        /// children; nothing while a scene is being built.
        /// </summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (building || !gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            }

            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        /// <summary>
        /// Called once an object has become inactive: its scripts and those of the children that
        /// were active with it lose their coroutines and get OnDisable.
        /// </summary>
        internal static void Deactivate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken && behaviour.enabled)
                {
                    behaviour.StopAllCoroutines();
                    behaviour.Send("OnDisable");
                }
            }

            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void DestroyObject(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }

            if (gameObject.activeInHierarchy)
            {
                Deactivate(gameObject);
            }

            gameObject.transform.AttachTo(null);
            roots.Remove(gameObject);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;

            foreach (Component component in gameObject.components)
            {
                if (component is AudioSource source)
                {
                    // A destroyed source's sound ends with it.
                    source.Stop();
                }

                component.destroyed = true;

                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Remove(behaviour);
                }
            }

            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
