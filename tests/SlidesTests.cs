/*
 * Checks the slide selection screen: which slides are listed, that a locked slide does not open,
 * and that Escape and Menu lead back. On the phone, it checks that paging shows every slide while
 * one slot on each page goes to the ad.
 */
using UnityEngine;
using Xunit;

public class SlidesTests {
	[Fact]
	public void Slide_screen_lists_the_slides_and_opens_the_unlocked_one() {
		var game = new Game(Game.NewData());
		game.Click("\"Animals and Fruit\"");
		Assert.Contains("\"Select Slide\"", game.screen);
		Assert.Contains("\"Slide 1\\nScore  0\" style=slide", game.screen);
		Assert.Contains("\"Slide 2\" style=slide_off", game.screen);
		Assert.Equal(2, game.Count("\"Slide "));
		Assert.Contains("\"Select Slide\"", game.Click("\"Slide 2\""));
		Assert.Contains("\"A ", game.Click("\"Slide 1"));
		Assert.Contains("\"Select Slide\"", game.Do("key Escape"));
		Assert.Contains("\"Animals and Fruit\"", game.Click("\"Menu\""));
	}

	[Fact]
	public void Phone_slide_screen_shows_exactly_the_lessons_slides() {
		var game = new Game(Game.NewData(), "Android");
		game.Click("\"Action Words\"");
		Assert.Contains("\"Select Slide\"", game.screen);
		Assert.Equal(2, game.Count("\"Slide "));
		Assert.Contains("\"Select The Correct Verb In The Correct Picture\"", game.Click("\"Slide 1"));

		game = new Game(Game.NewData(), "Android");
		// The first lesson is swapped for one with 17 slides after the first frame, and show
		// redraws the menu with it.
		Account.lessons[0] = new Lesson("Many Slides", null, new Texture2D[17], LessonType.CorrectPic, "", 17, 0, new int[17]);
		game.Do("show");
		var seen = game.Click("\"Many Slides\"");
		for (int p = 1; p < 5; p++)
			seen += game.Click("style=right");
		Assert.Contains("\"5/5\"", game.screen); // the ad takes a slot on each page
		for (int n = 2; n <= 17; n++)
			Assert.Contains("\"Slide " + n + "\"", seen);
	}
}
