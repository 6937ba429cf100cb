/*
 * Scripted commands drive a Game, and assertions search its text screen dump to check the story
 * book: word-by-word narration, page turning, test-mode scoring, and phone swipes and vibration.
 */
using Xunit;

public class StoryBookTests {
	[Fact]
	public void Story_book_narrates_and_scores_a_click_in_the_box_in_test_mode() {
		var data = Game.NewData();
		var game = new Game(data);
		game.Click("\"The Sunny Day\"");
		// Each one-second wait moves the red highlight on to the next narrated word.
		Assert.Contains("\"The\" style=sub_red", game.Do("wait 1"));
		Assert.Contains("\"Sun\" style=box_text", game.screen);
		Assert.Contains("\"is\" style=sub_red", game.Do("wait 1"));
		game.Do("key right");
		Assert.Contains("[tree]", game.screen);
		Assert.Contains("\"Time: \\n00:04/00:10\"", game.screen);
		Assert.Contains("\"The\" style=sub_red", game.screen);
		Assert.Contains("\"shines\" style=sub", game.screen);
		// Test mode hides the boxed word; of the two clicks below, only the second plays the
		// correct sound and raises the score.
		game.Click("\"Test Mode\"");
		game.Do("wait 1");
		Assert.DoesNotContain("\"Sun\" style=box_text", game.screen);
		Assert.Contains("\"Score: 0\"", game.Do("click 850 175"));
		Assert.Contains("* sound correct", game.Do("click 690 175"));
		Assert.Contains("\"Score: 1\"", game.screen);
		Assert.Contains("[correct]", game.screen);
		game.Do("wait 9");
		Assert.Contains("\"Completed  \"", game.screen);
		// A new Game built over the same data still shows the score, so progress is kept in data.
		Assert.Contains("\"Score  1\"", new Game(data).screen);
	}

	[Fact]
	public void Phone_story_book_follows_a_swipe_and_vibrates_on_a_right_click() {
		var game = new Game(Game.NewData(), "IPhonePlayer");
		game.Click("\"The Sunny Day\"");
		game.Do("wait 1");
		Assert.Contains("[tree]", game.Do("swipe -200"));
		Assert.Contains("\"shines\" style=sub", game.screen);
		Assert.Contains("[sun]", game.Do("swipe 200"));
		Assert.Contains("\"sky\" style=sub", game.screen);
		Assert.Contains("* vibrate", game.Do("click 468 306"));
	}
}
