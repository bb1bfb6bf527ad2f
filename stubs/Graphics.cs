// Stand-in for Unity's 2D graphics and geometry: sprites, an orthographic camera, 2D box colliders and the
// frustum test, computed from the scene's positions and sizes. Nothing is drawn.
namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect {
		/// <summary>
		/// This Rect keeps nothing, unlike Unity's, which keeps its position and size.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public class Texture2D : Object {
		public readonly int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Camera : Component {
		public float orthographicSize = 5, aspect = 16f / 9;
		public static Camera main => FindObjectOfType<Camera>();
	}

	public struct Bounds {
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			extents = new Vector3(size.x / 2, size.y / 2, size.z / 2);
		}
	}

	public abstract class Collider2D : Component {
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D {
		/// <summary>
		/// This stays 1 by 1, while Unity fits a BoxCollider2D added beside a SpriteRenderer to its
		/// sprite.
		/// </summary>
		public Vector2 size = new Vector2(1, 1);
		public override Bounds bounds => new Bounds(transform.position, new Vector3(size.x, size.y, 0));
	}

	// The points p in front of a plane have normal . p + distance >= 0.
	public struct Plane {
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 normal, float distance) { this.normal = normal; this.distance = distance; }
	}

	public static class GeometryUtility {
		// The six sides of an orthographic camera's view box, looking along +z, clipping at Unity's 0.3 and 1000.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			Vector3 p = camera.transform.position;
			float halfHeight = camera.orthographicSize, halfWidth = halfHeight * camera.aspect;
			return new[] {
				new Plane(new Vector3(1, 0, 0), halfWidth - p.x), new Plane(new Vector3(-1, 0, 0), halfWidth + p.x),
				new Plane(new Vector3(0, 1, 0), halfHeight - p.y), new Plane(new Vector3(0, -1, 0), halfHeight + p.y),
				new Plane(new Vector3(0, 0, 1), -0.3f - p.z), new Plane(new Vector3(0, 0, -1), 1000 + p.z),
			};
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(plane =>
			plane.normal.x * bounds.center.x + plane.normal.y * bounds.center.y + plane.normal.z * bounds.center.z + plane.distance >=
			-(Math.Abs(plane.normal.x) * bounds.extents.x + Math.Abs(plane.normal.y) * bounds.extents.y + Math.Abs(plane.normal.z) * bounds.extents.z));
	}
}
