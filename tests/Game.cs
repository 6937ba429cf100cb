using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's host driven as a user would: commands in, the printed screen out.
class Game {
	Host host;
	public string screen;

	public static string NewData() {
		return Path.Combine(Path.GetTempPath(), "kidslessons-" + Guid.NewGuid());
	}

	public Game(string data, string platform = "WindowsPlayer") {
		Data.runplatform = 0; // a new process
		// Statics outlive each Game in one test run, so the menu goes back to its first page.
		Control_Lessons.cur_page = 1;
		host = new Host(new[] { "--platform", platform, "--data", data });
		screen = host.Step("show");
	}

	public string Do(string command) {
		return screen = host.Step(command);
	}

	// clicks the middle of the first entry holding the text
	public string Click(string text) {
		return ClickLine(screen.Split('\n').First(l => l.Contains(text)));
	}

	string ClickLine(string line) {
		var n = line.Split(' ').Skip(1).Take(4).Select(float.Parse).ToArray();
		// Words 1 to 4 of a screen line are x, y, width and height, so "button 100 200 80 40"
		// clicks 140 220.
		return Do("click " + (n[0] + n[2] / 2) + " " + (n[1] + n[3] / 2));
	}

	public int Count(string text) {
		return screen.Split('\n').Count(l => l.Contains(text));
	}

	// quiz sentence -> the picture it names and, for FillWord, the right word, from the lesson data
	static Dictionary<string, string[]> answers = new Dictionary<string, string[]>();

	static Game() {
		foreach (var block in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Resources/Lessons/srt.txt")).Split('*', '&', '<')) {
			var lines = block.Trim().Split('\n');
			// Only blocks of exactly three lines whose first line holds '/' are read, and the k-th
			// sentence is keyed to the k-th slash-separated name.
			if (lines.Length != 3 || !lines[0].Contains('/')) continue;
			var parts = lines[2].Split('|');
			for (int k = 0; k < 4; k++)
				answers[parts[0].Split('/')[k]] = new[] { lines[0].Split('/')[k],
					parts.Length == 4 ? parts[1 + int.Parse(parts[3].Split('/')[k])].Split('/')[k] : null };
		}
	}

	// clicks the right answer to the quiz question on the screen, or a wrong one
	public string Pick(bool wrong) {
		var lines = screen.Split('\n');
		var answer = answers[lines.Select(l => l.Split('"')).First(p => p.Length > 1 && answers.ContainsKey(p[1]))[1]];
		// A texture line starting at 0 0 is never taken as the answer's picture.
		int i = Array.FindIndex(lines, l => l.StartsWith("texture") && l.EndsWith("[" + answer[0] + "]") && !l.StartsWith("texture 0 0"));
		if (answer[1] == null)
			return ClickLine(wrong ? lines.First(l => l.StartsWith("toggle") && l != lines[i - 1]) : lines[i - 1]);
		// Of the first two buttons after the picture, this takes the one with the right word, or
		// the other one when wrong.
		return ClickLine(lines.Skip(i).Where(l => l.StartsWith("button")).Take(2).First(l => l.Contains("\"" + answer[1] + "\"") != wrong));
	}

	// answers a quiz slide's four questions, the first one wrong at first if asked; gives all it printed
	public string Answer(bool wrong_first) {
		var printed = "";
		for (int q = 0; q < 4; q++) {
			printed += Pick(wrong_first) + Do("wait 1.3") + Do("wait 2.2");
			// A wrong first pick is asked again, so that slide takes five picks for four
			// questions.
			if (wrong_first) q--;
			wrong_first = false;
		}
		return printed;
	}
}
