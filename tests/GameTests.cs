/*
 * Plays the example end to end under xUnit. Each test feeds typed commands to Example.Run through
 * a StringReader, splits the printed output into one chunk per frame, and checks the status line,
 * the drawn controls and the console messages. Some tests instead inspect the live scene
 * afterwards through GameModel.getInstance and GameObject.Find. The scene, Input and Time are
 * static and shared, so the assembly attribute turns off parallel runs, and each Run clears the
 * scene before it builds a new one. xUnit builds a new instance for every test, so the constructor
 * deletes the PlayerPrefs file and each test starts with no saved best score.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job is played through the example, as a user types it; the half-size screen puts a
// control at half its layout coordinates.
public class GameTests {
	/// <summary>
	/// Screen points for the click command, each aimed inside one button's rectangle.
	/// </summary>
	const string Start = "click 100 470", Rate = "click 270 470", FailRate = "click 150 510", Share = "click 250 150",
		TryAgain = "click 300 510", Yes = "click 130 410", No = "click 270 410";

	public GameTests() => File.Delete(PlayerPrefs.file);

	// The screens that the example printed, one for each command after the first.
	static string[] Play(params string[] input) {
		var output = new StringWriter();
		Example.Run(new StringReader(string.Join("\n", input)), output);
		// The first chunk holds the usage line and the opening screen, so s[k] is the screen after
		// the k-th command.
		return output.ToString().Split("\n\n", StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Takes the first value after " key ": either a parenthesised group up to the first ")" or a
	/// run of non-spaces. For example, " at (1, 2, 3)" gives "(1, 2, 3)" and " tilt 0" gives "0".
	/// </summary>
	static string Value(string screen, string key) => Regex.Match(screen, $" {key} (\\(.*?\\)|\\S*)").Groups[1].Value;
	/// <summary>
	/// Strips the parentheses and splits on ", ", so "(1, 2.5, 0)" becomes [1, 2.5, 0].
	/// </summary>
	static float[] Numbers(string screen, string key) => Value(screen, key).Trim('(', ')').Split(", ").Select(float.Parse).ToArray();
	/// <summary>
	/// Returns null when no object has that path, because List.Find gives the default.
	/// </summary>
	static GameObject Segment(int i) => GameObject.Find($"PathContainer/Segment{i}/{i}");

	[Fact]
	public void StartShowsTapToPlayWithTheFirstSegment() {
		var screen = Play(Start).Last();
		Assert.Contains("screen TAPTOPLAY bird FLYING score 0", screen);
		Assert.Contains("Box TapToPlay", screen);
		Assert.NotNull(Segment(GameModel.getInstance().CurrentSegmentIndex));
	}

	[Fact]
	public void RateOpensTheStorePageFromTheIntroAndTheFailScreen() {
		var output = string.Join("", Play(Rate, Start, "tap", "hit SpeedFooter", FailRate));
		Assert.Equal(2, Regex.Matches(output, "OpenURL https://play.google.com/store/apps/details").Count);
	}

	[Fact]
	public void TapsFlyTheBirdForward() {
		// s[2] is after the tap, s[5] after the 50 frames of wait 1, s[7] after Space and s[8] one
		// frame later.
		var s = Play(Start, "tap", "wait 0.02", "wait 0.02", "wait 1", "wait 0.02", "key Space", "wait 0.02");
		Assert.Contains("Play Wind", s[2]);
		Assert.Contains("screen GAME_PLAY", s[2]);
		Assert.True(Numbers(s[3], "at")[1] > Numbers(s[2], "at")[1]);
		Assert.Equal("0", Value(s[3], "tilt"));
		Assert.True(new[] { s[2], s[3], s[4] }.Select(x => Value(x, "material")).Distinct().Count() > 1);
		Assert.Equal("-100", Value(s[5], "tilt"));
		Assert.Equal(Value(s[5], "material"), Value(s[6], "material"));
		Assert.Equal(1, Numbers(s[5], "camera")[0] - Numbers(s[4], "camera")[0], 2);
		Assert.Equal(-0.15, Numbers(s[5], "footer")[0] - Numbers(s[4], "footer")[0], 2);
		Assert.True(Numbers(s[8], "at")[1] > Numbers(s[7], "at")[1]);
		var game = GameModel.getInstance();
		Assert.InRange(game.blob.transform.position.x - game.BirdGraphcis.transform.position.x, -0.05, 0.05);
	}

	[Fact]
	public void ScoreCrossAddsAPoint() {
		var screen = Play(Start, "tap", "hit ScoreCross").Last();
		Assert.Contains("Play Tweet", screen);
		Assert.Contains("Box SlimBar \"1\"", screen);
	}

	[Fact]
	public void SegmentColliderBuildsTheNextSegmentAndRemovesThePassedOne() {
		// Runs once with wait 9 (450 frames) and once with wait 11 (550 frames). The passed
		// segment must still exist in the first run and be gone in the second.
		for (int wait = 9; wait <= 11; wait += 2) {
			Play(Start, "hit SegmentCollider", "wait " + wait);
			int next = GameModel.getInstance().CurrentSegmentIndex;
			Assert.NotNull(Segment(next));
			Assert.Equal(wait < 10, Segment(next - 1) != null);
			// The first one left is the passed segment's, turned off, or once that is gone the next one's.
			Assert.Equal(wait > 10, GameObject.FindGameObjectsWithTag("SegmentCollider").First().collider.isTrigger);
		}
	}

	[Theory]
	[InlineData(1, 2, 25)]
	[InlineData(2, 0, 0)]
	public void SegmentIndexWrapsToZeroAfterTheLast(int passed, int next, float x) {
		Play(Start);
		var game = GameModel.getInstance();
		game.CurrentSegmentIndex = passed;
		game.transform.position = new Vector3(25, 0, 0);
		// Calls BirdCollided directly, with the first SegmentCollider in the scene, instead of
		// typing a hit.
		game.BirdCollided(GameObject.FindGameObjectsWithTag("SegmentCollider").First().collider);
		Assert.Equal(next, game.CurrentSegmentIndex);
		Assert.Equal(x, game.transform.position.x);
		Assert.NotNull(Segment(next));
	}

	[Fact]
	public void ObstacleWoundsTheBirdAndShakesTheCamera() {
		var s = Play(Start, "tap", "hit Obstacle");
		Assert.Contains("Play Die", s[^1]);
		Assert.Contains("bird WOUNDED", s[^1]);
		Assert.InRange(GameModel.getInstance().BirdGraphcis.rigidbody.velocity.y, -0.2, 0);
		// The second run expects this x once a second has passed, so right after the hit the
		// camera must be away from it.
		Assert.NotEqual(5.884748f, Camera.main.transform.localPosition.x);
		s = Play(Start, "tap", "hit Obstacle", "wait 1", "tap");
		Assert.Equal(5.884748f, Camera.main.transform.localPosition.x);
		Assert.True(Numbers(s[^1], "at")[1] < Numbers(s[^2], "at")[1]);
	}

	[Fact]
	public void GroundKillsTheBirdAndTheBestOutlivesARestart() {
		Assert.Contains("screen PLAYER_FAIL bird DIED", Play(Start, "tap", "hit ScoreCross", "hit SpeedFooter").Last());
		// PlayerPrefs outlives the first play, so the best of 1 from the first run shows in the
		// second, which scores nothing.
		Assert.Contains("Label GreyText \"1\" (200, 570", Play(Start, "tap", "hit SpeedFooter").Last());
	}

	[Fact]
	public void FailScreenShowsScoresAndShareAndTryAgainRestarts() {
		var first = Play(Start, "tap", "hit SpeedFooter").Last();
		Assert.DoesNotContain("BEST", first);
		Assert.DoesNotContain("Label New", first);
		// s[^3] is the fail screen, s[^2] follows Share and s[^1] follows TryAgain.
		var s = Play(Start, "tap", "hit ScoreCross", "hit ScoreCross", "hit SpeedFooter", Share, TryAgain);
		Assert.Contains("Label BrownText \"SCORE\"", s[^3]);
		Assert.Contains("Label GreyText \"2\" (200, 440", s[^3]);
		Assert.Contains("Label GreyText \"2\" (200, 570", s[^3]);
		Assert.Contains("Label New", s[^3]);
		Assert.Contains("Label Level1", s[^3]);
		Assert.Contains("OpenURL https://www.facebook.com/dialog/feed?", s[^2]);
		Assert.Contains("My high score is 2!", s[^2]);
		Assert.Contains("screen TAPTOPLAY bird FLYING score 0", s[^1]);
		Assert.Equal(new Vector3(5.884748f, 11.52149f, -73.31901f), Camera.main.transform.localPosition);
		// The third play scores 1, below the saved best of 2, so the best stays 2 and no New label
		// appears.
		var lower = Play(Start, "tap", "hit ScoreCross", "hit SpeedFooter").Last();
		Assert.Contains("Label GreyText \"2\" (200, 570", lower);
		Assert.DoesNotContain("Label New", lower);
	}

	[Theory]
	[InlineData(20, 1)]
	[InlineData(21, 2)]
	[InlineData(50, 2)]
	[InlineData(51, 3)]
	[InlineData(100, 3)]
	[InlineData(101, 4)]
	public void RankBadgeFollowsTheBest(int best, int level) {
		PlayerPrefs.SetInt("HighScore", best);
		// The pairs straddle the bounds 20, 50 and 100. The trailing space keeps, for example,
		// Level1 from matching a longer label.
		Assert.Contains($"Label Level{level} ", Play(Start, "tap", "hit SpeedFooter").Last());
	}

	[Fact]
	public void BestScoreNeverGoesDownAndIsWrittenOnlyOnANewBest() {
		var history = (GameHistory)new GameObject().AddComponent(typeof(GameHistory));
		history.HighScore = 5;
		// Deleting the file after the first best lets the test show that a lower value writes
		// nothing.
		File.Delete(PlayerPrefs.file);
		history.HighScore = 3;
		Assert.Equal(5, history.HighScore);
		Assert.False(File.Exists(PlayerPrefs.file));
		history.HighScore = 6;
		Assert.Equal(6, PlayerPrefs.GetInt("HighScore"));
	}

	[Theory]
	[InlineData(-2, 0)]
	[InlineData(-3.25, -50)]
	[InlineData(-4, -100)]
	[InlineData(-5, -100)]
	public void TiltFollowsTheFall(float speed, float tilt) {
		Play(Start);
		var bird = GameModel.getInstance().BirdGraphcis;
		bird.rigidbody.velocity = new Vector3(0, speed, 0);
		// One frame applies the new velocity; the tilt is compared to 3 decimal places.
		Scene.Frame();
		Assert.Equal(tilt, bird.transform.localEulerAngles.z, 3);
	}

	[Fact]
	public void EscapePausesUntilNoAndYesQuits() {
		// s[3] follows Escape, s[5] follows wait 1, s[6] follows No and s[9] follows Yes. The last
		// tap is never read because Yes quits, so s has 10 chunks: the opening screen plus 9
		// commands.
		var s = Play(Start, "tap", "key Escape", "tap", "wait 1", No, "wait 0.1", "key Escape", Yes, "tap");
		Assert.Contains("Label BrownText \"DO YOU WANT TO EXIT\"", s[3]);
		Assert.Contains("AdMob interstitial shown", s[3]);
		Assert.Contains("screen CONFIRM_EXIT", s[5]);
		Assert.Equal(Value(s[3], "at"), Value(s[5], "at"));
		Assert.Contains("screen GAME_PLAY", s[6]);
		Assert.NotEqual(Value(s[6], "at"), Value(s[7], "at"));
		Assert.Equal(10, s.Length);
	}
}
