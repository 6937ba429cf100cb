/*
 * Plays the quiz lessons by clicking the right or wrong answer, which Game.Pick finds from the
 * lesson data. It then checks the sounds, ticks and scores on the screen. After a restart on the
 * same data folder, it checks that the completion and the total score were saved.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class QuizTests {
	[Theory]
	[InlineData("Animals and Fruit", "WindowsPlayer")]
	[InlineData("Animals and Fruit", "Android")]
	[InlineData("Catch the Picture", "WindowsPlayer")]
	[InlineData("Catch the Picture", "Android")]
	[InlineData("Action Words", "WindowsPlayer")]
	[InlineData("Action Words", "Android")]
	public void Quiz_played_through_both_slides_completes_the_lesson(string lesson, string platform) {
		var data = Game.NewData();
		var game = new Game(data, platform);
		game.Click("\"" + lesson + "\"");
		game.Click("\"Slide 1");
		// Answering the first question wrong repeats it, so five picks are made and a wrong sound
		// is raised.
		Assert.Contains("* sound wrong", game.Answer(true));
		game.Click("\"Continue\""); // the slide's end screen, on PC too
		Assert.DoesNotContain("\"Repeat\"", game.screen); // the round's first question starts its timing afresh
		game.Answer(false);
		game.Click("\"Lesson\"");
		Assert.Equal(2, game.Count("[tick]"));
		// The slide scores summed from the slide screen must match the lesson score that the menu
		// shows afterwards.
		var total = Regex.Matches(game.screen, "Score  (\\d+)").Sum(m => int.Parse(m.Groups[1].Value));
		Assert.True(total >= 8);
		game.Click("\"Menu\"");
		Assert.Contains("\"Completed  \"", game.screen);
		Assert.Contains("\"Score  " + total + "\"", game.screen);
		var restarted = new Game(data, platform).screen;
		Assert.Contains("\"Completed  \"", restarted);
		Assert.Contains("\"Score  " + total + "\"", restarted);
	}

	[Theory]
	[InlineData("WindowsPlayer")]
	[InlineData("Android")]
	public void Catch_the_Picture_quick_answer_after_a_late_one_scores_5(string platform) {
		var game = new Game(Game.NewData(), platform);
		game.Click("\"Catch the Picture\"");
		game.Click("\"Slide 1");
		game.Do("wait 18"); // the voice has ended and the pictures have wrapped with nothing selected
		game.Pick(false);
		game.Do("wait 1.1"); // the next question's voice has just begun
		game.Pick(false);
		game.Do("wait 2.2");
		Assert.Contains("\"Score: 6\"", game.screen);
	}
}
