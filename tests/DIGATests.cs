// DIGA's jobs, played through the example's scene and the player loop. The scene is static: the tests of
// this one class run one at a time, each on a new scene.
using System.Net;
using System.Net.Sockets;
using com.torlara.nativecore;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Player.Run keeps the game clock between calls within one test, because only Player.Clear resets
/// it. Later Run calls therefore continue from where the earlier ones stopped.
/// </summary>
public class DIGATests {
	static readonly string creative = WritePng(120, 80);

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test. It empties the
	/// scene, the coroutines and the clock, and restores a filled ad.
	/// </summary>
	public DIGATests() {
		Player.Clear();
		Environment.SetEnvironmentVariable("STARTAPP_AD_TITLE", "Winter Sale");
		Environment.SetEnvironmentVariable("STARTAPP_AD_URL", creative);
	}

	[Fact]
	public void LoadsTheNetworksAdIntoTheNativeSprite() {
		Scene.Load(new GoogleForm().url);
		// 40 frames of 0.1 s, in which the ad is expected to have been fetched and its creative
		// downloaded.
		Player.Run(4, 0.1f);
		DIGASystem system = Object.FindObjectOfType<DIGASystem>();
		Assert.True(system.adsAvaliable);
		// The WWW stub reads the width and height from the PNG header, so they match what WritePng
		// wrote.
		Assert.Equal((120, 80), (system.nativeSprite.texture.width, system.nativeSprite.texture.height));
	}

	/// <summary>
	/// No title makes the ImSDK stub report "none". A missing file makes the WWW stub set error.
	/// Both must leave no ad after 5 seconds.
	/// </summary>
	[Theory]
	[InlineData(null, null)]
	[InlineData("Winter Sale", "file:///no/such/creative.png")]
	public void NoFillOrAFailedDownloadLeavesNoAd(string title, string url) {
		Environment.SetEnvironmentVariable("STARTAPP_AD_TITLE", title);
		Environment.SetEnvironmentVariable("STARTAPP_AD_URL", url);
		Scene.Load(new GoogleForm().url);
		Player.Run(5, 0.1f);
		DIGASystem system = Object.FindObjectOfType<DIGASystem>();
		Assert.Null(system.nativeSprite);
		Assert.False(system.adsAvaliable);
	}

	[Fact]
	public void ServesTheNetworkSpriteThenTheAd() {
		Scene.Load(new GoogleForm().url);
		// A third billboard whose display has no sprite is expected to stay at render state 0.
		Scene.Billboard("Blank Billboard", 0);
		Find<SpriteRenderer>("Blank Billboard Display").sprite = null;
		Sprite placeholder = Find<SpriteRenderer>("Billboard In View Display").sprite;
		Player.Run(1, 0.1f);
		Assert.Equal(1, Find<DIGADisplay>("Billboard In View Display").DIGARenderState);
		Assert.Same(placeholder, Find<SpriteRenderer>("Billboard In View Display").sprite);
		// Continues the same clock to 4 seconds in all, by which time the ad has replaced the
		// placeholder.
		Player.Run(3, 0.1f);
		Assert.Equal(2, Find<DIGADisplay>("Billboard In View Display").DIGARenderState);
		Assert.Same(Object.FindObjectOfType<DIGASystem>().nativeSprite, Find<SpriteRenderer>("Billboard In View Display").sprite);
		Assert.Equal(0, Find<DIGADisplay>("Blank Billboard Display").DIGARenderState);
	}

	[Fact]
	public void KnowsWhenTheBillboardIsInTheCamerasView() {
		Scene.Load(new GoogleForm().url);
		DIGADisplay inView = Find<DIGADisplay>("Billboard In View Display"), outOfView = Find<DIGADisplay>("Billboard Out Of View Display");
		// Math.Round(0.1 / 0.1) is 1, so exactly one frame is played.
		Player.Run(0.1f, 0.1f);
		Assert.True(inView.chronalTrigger);
		Assert.False(outOfView.chronalTrigger);
		Camera.main.transform.position = new Vector3(20, 0, -10);
		Player.Run(0.1f, 0.1f);
		Assert.False(inView.chronalTrigger);
		Assert.True(outOfView.chronalTrigger);
		inView.transform.position = new Vector3(20 - 9.3f, 0, 0);  // half outside the view's left edge at 20 - 5 * 16 / 9
		Player.Run(0.1f, 0.1f);
		// The default 1 by 1 collider spans x 10.2 to 11.2, and the left edge lies near 11.11. The
		// box overlaps the view by about 0.09, so it still counts as in view.
		Assert.True(inView.chronalTrigger);
	}

	[Fact]
	public void MeasuresTheExposureOfTheAdInView() {
		Scene.Load(new GoogleForm().url);
		Recorder inView = new GameObject("In View Recorder").AddComponent<Recorder>(), outOfView = new GameObject("Out Of View Recorder").AddComponent<Recorder>();
		Find<DIGAObject>("Billboard In View").RegisterObserver(inView);
		Find<DIGAObject>("Billboard Out Of View").RegisterObserver(outOfView);
		// 140 frames: enough for exposure to pass ten seconds once but not twice.
		Player.Run(14, 0.1f);
		Assert.Empty(outOfView.values);
		Assert.All(inView.values, value => Assert.Equal("Billboard In View", value.GetName()));
		Assert.Equal(inView.values.OrderBy(value => value.secondsofexposure), inView.values);
		Assert.Equal((0, 1), (inView.values[0].impressions, inView.values[^1].impressions));
		Assert.InRange(inView.values[^1].secondsofexposure, 10, 11);
	}

	[Fact]
	public void ReportsImpressionsToStartAppAndTheGoogleForm() {
		GoogleForm form = new GoogleForm();
		Scene.Load(form.url);
		// The stub's counter is static and would otherwise carry over from earlier tests.
		ImSDK.impressions = 0;
		Player.Run(14, 0.1f);
		Assert.All(form.responses, response => Assert.Equal("Billboard In View", response["entry.120600013"]));
		Assert.Equal(new[] { "0", "1" }, form.responses.Select(response => response["entry.784542179"]));  // once per whole ten seconds
		Assert.InRange(float.Parse(form.responses[1]["entry.807480550"]), 10, 10.2f);
		// Each posted response must match one impression registered with the StartApp stub.
		Assert.Equal(form.responses.Count, ImSDK.impressions);
	}

	[Fact]
	public void LogsAPostingErrorAndGoesOn() {
		// Takes a free port and then releases it, so nothing listens there and every post fails to
		// connect.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Scene.Load("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
		probe.Stop();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// The Debug stub writes to Console, so the log is captured here. The finally block
		// restores the console even if Run throws.
		Console.SetOut(log);
		try { Player.Run(14, 0.1f); } finally { Console.SetOut(console); }
		// Splitting gives one more piece than there are matches, so 3 means two posting errors
		// were logged.
		Assert.Equal(3, log.ToString().Split("Data Posting Error : ").Length);
	}

	/// <summary>
	/// Throws NullReferenceException when no object has that name, because Find then gives null.
	/// </summary>
	static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	// The PNG's signature and header, which is all the stand-in's texture reads of it.
	static string WritePng(int width, int height) {
		string path = Path.Combine(Path.GetTempPath(), "diga-creative.png");
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
		// Written big-endian at offsets 16 and 20, the offsets that the WWW stub's texture reads.
		System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
		System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
		File.WriteAllBytes(path, png);
		return new Uri(path).AbsoluteUri;
	}

	/// <summary>
	/// Keeps every value it is notified of, whatever the notification type.
	/// </summary>
	public class Recorder : Observer {
		public readonly List<ImpVal> values = new();
		public override void OnImpressions(ImpVal value, NotificationType notificationType) => values.Add(value);
	}
}
