// Stand-in for the Unity engine (UnityEngine): renderers, text, audio, camera, 2D physics and the assets they hold.
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class AudioClip : Object { public float length; }
	public class Font : Object { }
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		float endTime;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Playing only times the clip's length against Time.time, and no sound is made.
		/// </summary>
		public void Play() { isPlaying = clip != null; endTime = Time.time + (clip == null ? 0 : clip.length); }
		void Update() { if (isPlaying && Time.time >= endTime) isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
		public static Camera[] allCameras
		{
			get { return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); }
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// This assumes an orthographic, unrotated camera over the full screen, while Unity
			// also handles perspective, rotation and the viewport rect.
			float unit = 2 * orthographicSize / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z + c.z);
		}
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		internal float MinX { get { return transform.position.x + offset.x * transform.lossyScale.x - System.Math.Abs(size.x * transform.lossyScale.x) / 2; } }
		internal float MaxX { get { return transform.position.x + offset.x * transform.lossyScale.x + System.Math.Abs(size.x * transform.lossyScale.x) / 2; } }
		/// <summary>
		/// Boxes are tested as axis-aligned, so rotation is ignored, unlike Unity's physics.
		/// </summary>
		internal bool Overlaps(BoxCollider2D o)
		{
			Vector3 p = transform.position, q = o.transform.position, s = transform.lossyScale, t = o.transform.lossyScale;
			float ax = p.x + offset.x * s.x, ay = p.y + offset.y * s.y, bx = q.x + o.offset.x * t.x, by = q.y + o.offset.y * t.y;
			return System.Math.Abs(ax - bx) * 2 < System.Math.Abs(size.x * s.x) + System.Math.Abs(o.size.x * t.x)
				&& System.Math.Abs(ay - by) * 2 < System.Math.Abs(size.y * s.y) + System.Math.Abs(o.size.y * t.y);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public void MovePosition(Vector2 p) { position = p; }
	}
}
