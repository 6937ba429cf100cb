using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's host driven as a user would: commands in, the printed screen out.
class Game {
	Host host;
	public string screen;

	public static string NewData() {
		var dir = Path.Combine(Path.GetTempPath(), "kidslessons-" + Guid.NewGuid());
		Directory.CreateDirectory(dir);
		return dir;
	}

	public Game(string data, string platform = "WindowsPlayer") {
		Data.runplatform = 0; // a new process
		Control_Lessons.cur_page = 1;
		host = new Host(new[] { "--platform", platform, "--data", data });
		screen = host.Step("show");
	}

	public string Do(string command) {
		return screen = host.Step(command);
	}

	// clicks the middle of the first entry holding the text
	public string Click(string text) {
		var line = screen.Split('\n').First(l => l.Contains(text));
		var n = line.Split(' ').Skip(1).Take(4).Select(float.Parse).ToArray();
		return Do("click " + (n[0] + n[2] / 2) + " " + (n[1] + n[3] / 2));
	}

	public int Count(string text) {
		return screen.Split('\n').Count(l => l.Contains(text));
	}
}
