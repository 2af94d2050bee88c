// Stand-in for Unity's built-in components: camera, picking, sprites, audio, particles, UI and the
// inspector attributes. Unity is not rebuilt here: nothing is drawn or played, each keeps its state.
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                GameObject go = Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>());
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        // Orthographic: the screen's height spans twice orthographicSize, centred on the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Uses the orthographic formula even when orthographic is false and ignores the
            // camera's rotation, whereas Unity projects through a perspective camera when
            // orthographic is off.
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y)), Vector3.forward); }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size;
    }

    public class BoxCollider2D : Collider
    {
        public Vector2 size;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.Scale(new Vector3(size.x, size.y), transform.lossyScale)); }
        }
    }

    public static class Physics
    {
        // Hits the first active box collider whose box, in its own turned and scaled space, the
        // ray along z passes through.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !go.activeInHierarchy) continue;
                Vector3 p = go.transform.InverseTransformPoint(ray.origin) - box.center;
                // Only x and y are checked, so the box's depth and the ray's direction do not
                // count, and the first match in object order wins; Unity's Raycast reports the
                // nearest hit along the ray.
                if (Math.Abs(p.x) <= box.size.x / 2 && Math.Abs(p.y) <= box.size.y / 2 && go.transform.lossyScale.x != 0)
                {
                    hitInfo.collider = box;
                    return true;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class RectTransform : Component
    {
        public Rect rect;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true once set, whereas Unity clears it when a non-looping system
        /// finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
