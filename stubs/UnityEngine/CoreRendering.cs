// Stand-in for Unity's rendering and audio components (sprites, text mesh, camera, audio): no renderer, they only hold state; AudioSource records what played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // 只读 PNG 头里的宽高（无渲染器）
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage decodes PNG or JPG data into the texture's pixels, but this stub
            // reads only the width and height from a PNG header, keeps no pixels, and returns
            // false for JPG data or for a buffer shorter than a PNG header.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public static Camera main => GameObject.all.Find(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();

        // 正交相机：屏幕坐标换成世界坐标
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public static List<string> played = new List<string>();
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c.name); }
        public void Stop() { }
    }
}
