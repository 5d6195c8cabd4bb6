// Stand-in for the Unity engine (not the engine): cameras, canvases, renderers, textures, sprites, audio and
// animation. Nothing is rendered or played: they keep the state that the scripts set and read, and print what
// they would play.
namespace UnityEngine
{
    /// <summary>
    /// Camera.main returns the first Camera on any object active in Engine.world, whether or not
    /// the camera is enabled and with no tag checked, whereas Unity returns an enabled camera
    /// tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

        /// <summary>One world unit is one pixel.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rect's plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool pixelPerfect;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    [RequireComponent(typeof(Renderer))]
    public class ParticleSystem : Component
    {
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>Takes the size from a PNG header; false for anything else.</summary>
        public bool LoadImage(byte[] data) {
            // Only the width and height are kept and no pixels are decoded, whereas Unity's
            // LoadImage decodes the image into the texture and also accepts JPG.
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24 || !System.Linq.Enumerable.SequenceEqual(System.Linq.Enumerable.Take(data, 8), signature)) {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public class AudioClip : Object { }

    public class AnimationClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Debug.Log("[Audio] " + name + " plays");
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { Debug.Log("[Audio] " + name + " plays clip " + (clip != null ? clip.name : "none")); }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string trigger) { Debug.Log("[Animator] " + name + " trigger " + trigger); }
    }

    public class Animation : Behaviour
    {
        public void Play(string animation) { Play(animation, PlayMode.StopSameLayer); }

        public void Play(string animation, PlayMode mode) { Debug.Log("[Animation] " + name + " plays " + animation + " (" + mode + ")"); }

        public void Stop() { Debug.Log("[Animation] " + name + " stops"); }
    }
}
