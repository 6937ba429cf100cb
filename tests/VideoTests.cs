/*
 * Checks that choosing a video plays its movie file on a phone and instantiates a prefab clone on
 * PC, and that both mark the entry completed.
 */
using UnityEngine;
using Xunit;

public class VideoTests {
	[Fact]
	public void Phone_video_plays_the_movie_and_the_menu_comes_back_with_it_done() {
		var game = new Game(Game.NewData(), "Android");
		game.Click("style=right");
		Assert.Contains("* movie counting.mp4", game.Click("\"Counting Song\""));
		Assert.Contains("\"Counting Song\"", game.screen);
		Assert.Contains("\"Completed  \"", game.screen);
	}

	[Fact]
	public void PC_video_instantiates_its_prefab_and_counts_as_done() {
		var data = Game.NewData();
		var game = new Game(data);
		game.Click("\"Counting Song\"");
		Assert.True(GameObject.Find("counting(Clone)"));
		// Completion is read back through a new Game sharing the same data.
		Assert.Contains("\"Completed  \"", new Game(data).screen);
	}
}
