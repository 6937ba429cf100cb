// The host's part, in place of the Unity player: builds what the scene and its prefabs would hold, runs the
// player loop from typed commands and prints each frame's screen as text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// All the engine's state is static, so a Host only sets it up and feeds it commands; making a new
/// Host wipes the scene, coroutines, input and cached prefs left by the one before.
/// </summary>
public class Host {
	public Host(string[] args) {
		Engine.Reset();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KidsLessons");
		// Arguments are read in name-value pairs: an unknown name is skipped, a trailing name with
		// no value is ignored, and an unknown platform name makes Enum.Parse throw.
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			else if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
		// Every platform other than WindowsPlayer gets a portrait 640 by 960 screen, and the PC
		// gets 1024 by 768.
		var phone = Application.platform != RuntimePlatform.WindowsPlayer;
		Screen.width = phone ? 640 : 1024;
		Screen.height = phone ? 960 : 768;
		// Build has to follow Reset, which empties the scene list that the new objects join.
		Build();
	}

	/// <summary>
	/// A 1 by 1 texture that only carries a name, which the screen prints as [name].
	/// </summary>
	static Texture2D Blank(string name) {
		return new Texture2D(1, 1) { name = name };
	}

	// The scene: the camera and the lesson menu; the prefabs that their public fields point at.
	static void Build() {
		new GameObject("Main Camera").AddComponent<AudioSource>();

		// Prefabs are made with in_scene false, so Frame never runs their scripts. Instantiate
		// gives live copies whose public fields, including these textures and the slides object,
		// hold the same references.
		var slides = new GameObject("SlidesControl", false);
		var correct_pic = new GameObject("CorrectPic", false).AddComponent<CorrectPic>();
		correct_pic.bg_pic = Blank("bg");
		correct_pic.black_pic = Blank("black");
		correct_pic.correct_line = Blank("correct_line");
		correct_pic.wrong_line = Blank("wrong_line");
		correct_pic.slides_control = slides;
		var moving_pic = new GameObject("MovingPic", false).AddComponent<MovingPic>();
		moving_pic.bg_pic = Blank("bg");
		moving_pic.correct_line = Blank("correct_line");
		moving_pic.wrong_line = Blank("wrong_line");
		moving_pic.slides_control = slides;
		var fill_word = new GameObject("FillWord", false).AddComponent<FillWord>();
		fill_word.bg_pic = Blank("bg");
		fill_word.slides_control = slides;
		var slides_control = slides.AddComponent<SlidesControl>();
		slides_control.lesson_correct_pic = correct_pic.gameObject;
		slides_control.lesson_moving_pic = moving_pic.gameObject;
		slides_control.lesson_fill_word = fill_word.gameObject;
		slides_control.bg_pic = Blank("bg");
		slides_control.frame = Blank("frame");
		slides_control.tick = Blank("tick");

		var story = new GameObject("StoryBook", false);
		// Resources.Load reads the wav file beside the program, and without that file the clip is
		// null.
		story.AddComponent<AudioSource>().clip = Resources.Load("CommonAssets/correct", typeof(AudioClip)) as AudioClip;
		var book = story.AddComponent<StoryBook>();
		book.bg_pic = Blank("bg");
		book.border = Blank("border");
		book.correct = Blank("correct");
		book.white_back = Blank("white_back");
		book.comfortZone = 30;
		book.minSwipeDist = 50;
		book.maxSwipeTime = 0.5f;

		var banner = new GameObject("AdMobBanner", false);
		banner.AddComponent<AdMobAndroidAdapter>();

		// The lesson menu is the one scripted object made in the scene, so its scripts start on
		// the first frame.
		var lessons = new GameObject("Lessons");
		lessons.AddComponent<Data>().admob_android_prefbab = banner;
		var control = lessons.AddComponent<Control_Lessons>();
		control.slides_control = slides;
		control.lesson_story_book = story;
		var gui = lessons.AddComponent<GUI_Lessons>();
		// Frame skips disabled behaviours entirely, so neither GUI starts, updates or draws until
		// it is enabled.
		gui.enabled = false;
		gui.bg_pic = Blank("bg");
		gui.frame = Blank("frame");
		gui.logo = Blank("logo");
		gui.tick = Blank("tick");
		var gui_m = lessons.AddComponent<GUI_Lessons_M>();
		gui_m.enabled = false;
		gui_m.bg_pic = Blank("bg");
		gui_m.frame = Blank("frame");
		gui_m.logo = Blank("logo");
		gui_m.tick = Blank("tick");
	}

	/// <summary>
	/// Stops early once quit is set, either by the quit command or by Application.Quit.
	/// </summary>
	static void Frames(int n) {
		for (int i = 0; i < n && !Engine.quit; i++)
			Engine.Frame();
	}

	/// <summary>
	/// One touch at half the screen height, lasting one frame, since Frame clears it afterwards.
	/// </summary>
	static void Touch(iPhoneTouchPhase phase, float x) {
		Engine.touch = new iPhoneTouch { phase = phase, position = new Vector2(x, Screen.height / 2) };
		Engine.Frame();
	}

	const string usage = "commands: wait S | show | click X Y | key NAME | swipe DX | quit\n";

	// Runs one command; gives the events it raised, then the last frame's screen.
	public string Step(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var command = words.Length > 0 ? words[0] : "show";
		// The numeric arguments each command needs are 2 for click, 1 for wait, key and swipe, and
		// none for the rest. "wait" alone gives the usage line, since words.Length 1 <= 1. "click
		// 3 x" has enough words, but x fails TryParse. The argument to key is a name, so it skips
		// that check.
		int needed = command == "click" ? 2 : command == "wait" || command == "key" || command == "swipe" ? 1 : 0;
		if (words.Length <= needed || command != "key" && !words.Skip(1).Take(needed).All(w => float.TryParse(w, out _)))
			return usage;
		if (command == "wait") {
			// 30 frames a second, matching Time.deltaTime of 1/30, so "wait 1.3" runs 39 frames.
			Frames((int)Math.Round(float.Parse(words[1]) * 30));
		} else if (command == "show") {
			Frames(1);
		} else if (command == "click") {
			Engine.click = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
			// The first frame's OnGUI answers the click, and the click is cleared at the end of
			// that frame; the second frame draws what it changed.
			Frames(2);
		} else if (command == "key") {
			Engine.key = words[1];
			Frames(2);
		} else if (command == "swipe") {
			// Integer division: on the phone the swipe starts at x 320, and "swipe -200" ends at
			// 120.
			float x = Screen.width / 2;
			Touch(iPhoneTouchPhase.Began, x);
			Touch(iPhoneTouchPhase.Moved, x + float.Parse(words[1]));
			Touch(iPhoneTouchPhase.Ended, x + float.Parse(words[1]));
			Frames(1);
		} else if (command == "quit") {
			// Returns nothing, so Main prints nothing after quit.
			Engine.quit = true;
			return "";
		} else {
			return usage;
		}
		var text = new StringBuilder();
		foreach (var e in Engine.events) text.Append("* ").Append(e).Append('\n');
		// Clearing keeps each step's report to its own events. The screen needs no clearing, since
		// each frame rebuilds it.
		Engine.events.Clear();
		foreach (var s in Engine.screen) text.Append(s).Append('\n');
		return text.Append('\n').ToString();
	}
}

public static class Program {
	/// <summary>
	/// The opening menu is printed before any input is read. The loop ends at the end of input or
	/// when the game quits.
	/// </summary>
	public static void Main(string[] args) {
		var host = new Host(args);
		Console.Write(host.Step("show"));
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(host.Step(line));
	}
}
