// The start: what a Unity scene and its player would do for DIGA, and no more.
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Scene {
	// A main camera, the DIGA system posting to the form at formUrl, one billboard in the camera's view and one out of it.
	public static void Load(string formUrl) {
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		DIGASystem system = new GameObject("DIGA System").AddComponent<DIGASystem>();
		// baseUrl is private to DIGASystem and set by reflection, so renaming that field makes
		// GetField return null and Load throw.
		typeof(DIGASystem).GetField("baseUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(system, formUrl);
		Billboard("Billboard In View", 0);
		Billboard("Billboard Out Of View", 20);
	}

	// A DIGA object whose display holds a blank placeholder sprite as its network art.
	public static void Billboard(string name, float x) {
		GameObject display = new GameObject(name + " Display");
		display.transform.position = new Vector3(x, 0, 0);
		display.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		display.AddComponent<BoxCollider2D>();
		display.AddComponent<DIGADisplay>();
		new GameObject(name).AddComponent<DIGAObject>()._digaDisplay = display;
	}

	static void Main(string[] args) {
		Load(new GoogleForm().url);
		// The first argument is seconds of game time, read in the invariant culture so "2.5"
		// parses on any locale; 25 by default, in 0.1 s frames.
		Player.Run(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 25, 0.1f);
	}
}
