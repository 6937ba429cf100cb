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
		Assert.Contains("* sound wrong", game.Answer(true));
		if (game.screen.Contains("\"Continue\"")) {
			game.Click("\"Continue\"");
		} else {
			game.Click("\"Lesson\"");
			game.Click("\"Slide 2");
		}
		Assert.DoesNotContain("\"Repeat\"", game.screen); // the round's first question starts its timing afresh
		game.Answer(false);
		game.Click("\"Lesson\"");
		Assert.Equal(2, game.Count("[tick]"));
		var total = Regex.Matches(game.screen, "Score  (\\d+)").Sum(m => int.Parse(m.Groups[1].Value));
		Assert.True(total >= 8);
		game.Click("\"Menu\"");
		Assert.Contains("\"Completed  \"", game.screen);
		Assert.Contains("\"Score  " + total + "\"", game.screen);
		var restarted = new Game(data, platform).screen;
		Assert.Contains("\"Completed  \"", restarted);
		Assert.Contains("\"Score  " + total + "\"", restarted);
	}
}
