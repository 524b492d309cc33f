// Does the engine's part for a run without Unity: sets up the game's scene in code, runs its
// frames on the stand-in in stubs/, passes typed commands on as input and prints what the GUI drew.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Example {
	/// <summary>
	/// Lists the commands the loop below accepts; it is printed once at start and again for any
	/// line that can't be parsed.
	/// </summary>
	const string Usage = "commands, one a line: click X Y | tap | key Space | key Escape | hit TAG | wait S";

	static void Main() => Run(Console.In, Console.Out);

	/// <summary>
	/// The GameObject constructor registers the object in Scene.objects and adds its Transform.
	/// Setting parent keeps the new object's world position at zero, so under a parent at (10, 0,
	/// 0) it gets localPosition (-10, 0, 0). Each type in parts becomes a component, in the order
	/// given.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, string tag = "Untagged", params Type[] parts) {
		var o = new GameObject();
		o.name = name;
		o.tag = tag;
		o.transform.parent = parent;
		foreach (var part in parts) o.AddComponent(part);
		return o;
	}

	static GameObject Sound(string name) => Make(name, null, "Untagged", typeof(AudioSource));

	public static void Run(TextReader input, TextWriter output) {
		Console.SetOut(output);
		// Scene, Time and Application are static, so every run, as in each test, starts from an
		// empty scene, time zero and no pending quit.
		Scene.Clear();
		Screen.width = 400;
		Screen.height = 640;

		var game = (GameModel)Make("Player").AddComponent(typeof(GameModel));
		var bird = Make("Bird", game.transform, "Player", typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(BirdBodyGuard));
		// Scene.Frame gives gravity only to bodies that are not kinematic, so the bird holds still
		// until this flag is cleared.
		bird.rigidbody.isKinematic = true;
		((Bird)bird.AddComponent(typeof(Bird))).materials = new[] { "Wings0", "Wings1", "Wings2" }.Select(n => new Material { name = n }).ToArray();
		var camera = Make("Main Camera", game.transform, "MainCamera", typeof(Camera));
		var path = Make("PathContainer");
		// Three children at x 0, 10 and 20 under PathContainer.
		for (int i = 0; i < 3; i++) Make("Segment" + i, path.transform).transform.localPosition = new Vector3(i * 10, 0, 0);
		var footer = Make("Footer", null, "SpeedFooter", typeof(SpeedFooter), typeof(Renderer), typeof(Collider));
		footer.renderer.material = new Material { name = "Footer" };
		footer.collider.isTrigger = true;

		game.PathContainer = path.transform;
		game.BirdGraphcis = bird;
		// Three segment templates named 0, 1 and 2, each with trigger children tagged Obstacle,
		// ScoreCross and SegmentCollider. Scene.Prefab takes each one out of Scene.objects, so hit
		// and tag searches find only copies that get instantiated.
		game.Segments = Enumerable.Range(0, 3).Select(i => {
			var segment = Make(i.ToString(), null, "Segment");
			foreach (var tag in new[] { "Obstacle", "ScoreCross", "SegmentCollider" })
				Make(tag, segment.transform, tag, typeof(Collider)).collider.isTrigger = true;
			return Scene.Prefab(segment);
		}).ToArray();
		game.blob = Make("Shadow", null, "Untagged", typeof(blobshadow));
		game.WindCutAudio = Sound("Wind");
		game.BirdDieAudio = Sound("Die");
		game.tweetAudio = Sound("Tweet");
		var gui = (GUIModel)Make("GUI").AddComponent(typeof(GUIModel));
		gui.GameSkin = new GUISkin();
		gui.ButtonAudio = Sound("Button");
		gui.WindCutAudio = game.WindCutAudio;
		var history = (GameHistory)Make("History").AddComponent(typeof(GameHistory));

		output.WriteLine(Usage);
		// The first pass runs as wait 0: one frame, which calls every Start, then the opening
		// screen, printed straight under the usage line with no blank line between them.
		string line = "wait 0";
		// Runs until Application.Quit sets the quit flag or the input ends; any line left after a
		// quit is never read.
		do {
			var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var arg = w.Length > 1 ? w[1] : "";
			float x = 0, y = 0;
			GameObject hit = null;
			// Each branch sets input for one frame only, because Scene.Frame clears keys, touches
			// and click afterwards. A hit takes the first trigger collider in the scene with that
			// tag and delivers it to the bird as if it had flown in.
			if (w.Length == 3 && w[0] == "click" && float.TryParse(w[1], out x) && float.TryParse(w[2], out y))
				Input.click = new Vector2(x, y);
			else if (line == "tap")
				Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
			else if (w.Length == 2 && w[0] == "key" && Enum.TryParse(arg, out KeyCode key))
				Input.keys.Add(key);
			else if (w.Length == 2 && w[0] == "hit" && (hit = Scene.objects.FirstOrDefault(o => o.tag == arg && o.collider && o.collider.isTrigger)))
				Scene.Trigger(bird, hit.collider);
			else if (w.Length == 2 && w[0] == "wait" && float.TryParse(arg, out x) && x >= 0)
				for (int i = 1; i < Math.Round(x / Scene.step); i++) Scene.Frame();
			else {
				output.WriteLine(Usage);
				// In a do-while, continue jumps to the loop condition, so a bad line reads the
				// next one without running a frame or printing a screen.
				continue;
			}
			// For wait S the loop above runs round(S / 0.02) - 1 frames and this adds the last
			// one, so wait 1 runs 50 frames and wait 0 still runs one.
			Scene.Frame();
			// The tests read these values back by their key words, so the keys' spelling and the
			// single spaces around them matter.
			output.WriteLine($"screen {gui.CurrentScreen} bird {game.CurrentState} score {history.CurrentScore} best {history.HighScore}"
				+ $" at {bird.transform.position} tilt {bird.transform.localEulerAngles.z:0.#} material {bird.renderer.sharedMaterial?.name}"
				+ $" footer {footer.renderer.material.mainTextureOffset.x:0.###} camera {camera.transform.position}");
			// GUI.drawn holds only the frame's second OnGUI pass, the one that draws. The empty
			// line written next ends the screen, and Play in the tests splits the output on it.
			foreach (var control in GUI.drawn) output.WriteLine(control);
			output.WriteLine();
		} while (!Application.quit && (line = input.ReadLine()) != null);
	}
}
