/*
 * Checks the lesson menu through the host as a user sees it. Each test starts a Game on a fresh
 * temporary data folder and reads titles, progress and page numbers off the printed screen. A
 * second Game on the same folder shows that progress kept in PlayerPrefs survives a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void Menu_shows_the_lessons_and_the_saved_progress() {
		var data = Game.NewData();
		var game = new Game(data);
		foreach (var title in new[] { "Animals and Fruit", "Catch the Picture", "Action Words", "The Sunny Day", "Counting Song" })
			Assert.Contains("\"" + title + "\"", game.screen);
		Assert.Equal(5, game.Count("\"Completion  0 %\""));
		Assert.Equal(4, game.Count("\"Score  0\""));
		Assert.Contains("\"1/1\"", game.screen);
		// Malformed commands print the usage line and run no frame.
		Assert.StartsWith("commands:", game.Do("wait"));
		Assert.StartsWith("commands:", game.Do("click 3 x"));
		// Written straight to the prefs file. The next Game's Engine.Reset drops the cached prefs,
		// so the menu reads them back.
		PlayerPrefs.SetInt("Com_slide0", 1);
		PlayerPrefs.SetInt("Scores0-1", 7);

		game = new Game(data);
		Assert.Contains("\"Completion  50 %\"", game.screen);
		Assert.Contains("\"Score  7\"", game.screen);
		Assert.Contains("* url http://www.kidslessons.example", game.Click("About us") + game.Click("style=url_btn"));
		Assert.DoesNotContain("All prefs deleted", game.Do("key Space")); // only a debug build deletes them
		Assert.Contains("\"Score  7\"", new Game(data).screen);
	}

	[Fact]
	public void Phone_menu_leaves_an_ad_slot_and_shows_the_fifth_lesson_on_page_2() {
		var game = new Game(Game.NewData(), "Android");
		Assert.Equal(4, game.Count("style=Lesson"));
		Assert.DoesNotContain("Counting Song", game.screen);
		Assert.Contains("* banner ", game.Do("wait 0.2"));
		game.Click("style=right");
		Assert.Contains("\"2/2\"", game.screen);
		Assert.Contains("\"Counting Song\"", game.screen);
		game.Do("key Escape");
		Assert.True(Engine.quit);
	}

	[Theory]
	[InlineData("WindowsPlayer", 3, "\">\"")]
	[InlineData("Android", 5, "style=right")]
	public void Menu_pages_reach_each_of_17_lessons(string platform, int pages, string right) {
		var game = new Game(Game.NewData(), platform);
		// The lesson list is replaced after the first frame and the page count recomputed. The
		// next show then draws 17 lessons over 3 pages on PC and 5 on the phone.
		Account.lessons = Enumerable.Range(1, 17).Select(n => new Lesson("Lesson " + n, null, null, LessonType.Video, "", 1, 0, new int[1])).ToArray();
		Control_Lessons.GetTotalPage();
		var seen = game.Do("show");
		for (int p = 1; p < pages; p++)
			seen += game.Click(right);
		Assert.Contains("\"" + pages + "/" + pages + "\"", game.screen);
		for (int n = 1; n <= 17; n++)
			Assert.Contains("\"Lesson " + n + "\"", seen);
	}
}
