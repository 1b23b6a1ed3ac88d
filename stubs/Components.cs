// Stand-in for Unity's built-in components and the parts of UnityEngine that need a device:
// camera and physics picking (the host says what is under the pointer), light, renderer, canvas,
// sprites and audio. Sound is a device, so an AudioSource prints a line for each sound instead.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// True when the pointer is over the rect or an object inside it.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector3 screenPoint, Camera cam)
        {
            for (Transform t = PlayerLoop.pointerTarget == null ? null : PlayerLoop.pointerTarget.transform; t != null; t = t.parent)
            {
                if (t == rect)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return FindMain(PlayerLoop.Roots); }
        }

        private static Camera FindMain(IEnumerable<GameObject> objects)
        {
            foreach (GameObject gameObject in objects)
            {
                Camera camera = gameObject.GetComponent<Camera>();

                if (camera == null || gameObject.tag != "MainCamera" || !gameObject.activeInHierarchy)
                {
                    camera = FindMain(gameObject.transform.children.Select(child => child.gameObject));
                }

                if (camera != null)
                {
                    return camera;
                }
            }

            return null;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(position);
        }
    }

    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the collider of the active object under the pointer, if it has one.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            GameObject target = PlayerLoop.pointerTarget;
            Collider collider = target != null && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
            hitInfo = new RaycastHit { collider = collider };
            return collider != null;
        }
    }

    public class Collider : Component
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material materialValue;

        public Material material
        {
            get { return materialValue ?? (materialValue = new Material()); }
        }

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.materialValue = null;
            return copy;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    /// <summary>
    /// A blank placeholder for an image; only its name tells it apart.
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// A blank placeholder for a sound; only its name tells it apart.
    /// </summary>
    public sealed class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }

            isPlaying = true;
            Console.WriteLine("audio: play " + clip.name + (loop ? " loop" : ""));
        }

        public void Stop()
        {
            if (!isPlaying)
            {
                return;
            }

            isPlaying = false;
            Console.WriteLine("audio: stop " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShotClip)
        {
            if (oneShotClip != null)
            {
                Console.WriteLine("audio: play " + oneShotClip.name + " once");
            }
        }
    }
}
