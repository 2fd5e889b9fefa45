// Tests of the pages: boot, start page, pause and popups, reward, retry and final pages, highscores, com.norronor.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using com.norronor;
using pumpkin.display;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game through its pages the way a player would: clicking clips by name, pressing keys,
/// then reading the stage text and the lines EngineHost records. Each test boots on a prefs file of
/// its own, and Play's assembly attribute runs the tests one at a time.
/// </summary>
public class PagesTests
{
	/// <summary>
	/// This is the exact line a more-games click is expected to print. Count compares whole lines,
	/// so the call's text has to match character for character.
	/// </summary>
	const string Link = "page: eval window.open('http://www.moregames.example','_blank')";

	// Like Play.Boot, but stops when the interface reaches the given state.
	private static void BootTo(int state, params string[] prefs)
	{
		// A new file name on each boot keeps one test's saved progress out of the next; Prefs
		// reads the same path back.
		Play.PrefsPath = Path.Combine(Path.GetTempPath(), "jetski-" + Guid.NewGuid().ToString("N") + ".prefs.txt");
		// The file is written even when there are no lines, which makes an empty file. Play.Boot
		// instead leaves the file missing when given no prefs.
		File.WriteAllLines(Play.PrefsPath, prefs);
		Environment.SetEnvironmentVariable("JETSKI_PREFS", Play.PrefsPath);
		// Resetting before Scenes.Start gives the boot an empty engine; the overlay camera also
		// drops its stage on Resetting.
		EngineHost.Reset();
		Scenes.Start();
		// Waits for the given state rather than the start page, so a caller can stop on the
		// loading page. It fails after 600 frames.
		Play.Until(() => Play.Interface.State == state, 600);
	}

	/// <summary>
	/// Holds the saved entries such as "cl=int:2"; callers check for whole lines with Contains, so
	/// their order doesn't matter.
	/// </summary>
	private static string[] Prefs()
	{
		return File.ReadAllLines(Play.PrefsPath);
	}

	/// <summary>
	/// Counts exact matches among every line printed since the last reset.
	/// </summary>
	private static int Count(string line)
	{
		return EngineHost.Lines.Count(l => l == line);
	}

	/// <summary>
	/// The side comes from Scenes.RiderSides at the rider's index in Scenes.RiderNames. A name that
	/// isn't in that list gives index -1, and the array lookup throws.
	/// </summary>
	private static void Put(string rider, float distance)
	{
		Transform t = GameObject.Find(rider).transform;
		t.position = Scenes.PointAt(distance, Scenes.RiderSides[Array.IndexOf(Scenes.RiderNames, rider)]);
		// Points the rider along the track's tangent at that distance.
		t.rotation = Quaternion.LookRotation(Scenes.TangentAt(distance));
	}

	// Moves the riders along the track in a row, the player at that place, until the race ends on
	// the reward or retry page; returns the race's average speed.
	private static int RaceTo(int place)
	{
		VehicleRaceData race = Play.Player.GetComponent<VehicleRaceData>();
		float d = Play.Player.GetComponent<VehicleTrackData>().TrackPosition;
		string[] cpus = { "CPU1", "CPU2", "CPU3" };
		Play.Throttle(1f);
		// Runs at most 100 steps of 25 track units each, two frames per step, and stops as soon as
		// the race has ended.
		for (int i = 0; i < 100 && !race.RaceEnded; i++)
		{
			d += 25f;
			Put("Player", d);
			for (int k = 0; k < 3; k++)
			{
				// Riders with k below place-1 go ahead, the rest behind, 40 units apart. For place
				// 3: CPU1 at d+40 and CPU2 at d+80 lead, CPU3 at d-120 trails, so the player is
				// third. Place 1 puts all three behind; place 4 puts all three ahead.
				Put(cpus[k], k < place - 1 ? d + 40f * (k + 1) : d - 40f * (k + 1));
			}
			Play.Frames(2);
		}
		// If the 100 steps ran out first, the full throttle set above still has up to 6000 frames
		// to finish the race.
		return AverageSpeedAtFinish();
	}

	// The page's answer to a save: unlock, then show the continue buttons.
	private static void PageAnswers()
	{
		// Unlocking first matters: as InputLockedByTheRetryPageIgnoresClicksUntilUnlocked shows,
		// ShowContinueButtons alone leaves clicks ignored.
		GameObject.Find("Interface").SendMessage("UnlockInput");
		GameObject.Find("Interface").SendMessage("ShowContinueButtons");
	}

	private static string Service(string function, string data)
	{
		// For example, Service("saveHighscore", "200") gives page:
		// getGameInstance().invokeService("saveHighscore", "200"). Null data drops the second
		// argument altogether.
		return "page: getGameInstance().invokeService(\"" + function + "\"" + (data == null ? "" : ", \"" + data + "\"") + ")";
	}

	private static void UntilPageCall(string call)
	{
		// Waits up to 200 frames for that exact line to be printed.
		Play.Until(() => Play.PageCalls().Contains(call), 200);
	}

	// Runs to the end of the race on the page after it; the average speed of the race in km/h.
	private static int AverageSpeedAtFinish()
	{
		VehicleRaceData race = Play.Player.GetComponent<VehicleRaceData>();
		Play.Until(() => race.RaceEnded, 6000);
		// This is track length times laps over race time, times 1.8, truncated by the cast. For
		// example, 1000 units, 3 laps and 60 s give 3000/60*1.8 = 90. It is read before
		// DriveToEnd, so it uses the time at the finish.
		int avg = (int)(RacingManager.Instance.track.Length * RacingManager.Instance.laps / race.RaceTime * 1.8f);
		// Keeps full throttle until the reward or retry page appears.
		Play.DriveToEnd(1f);
		return avg;
	}

	[Fact]
	public void BootLoadsTheSavedLevelThroughTheLoadingPageAndOffersContinueOnlyAfterARace()
	{
		// Stopping on the loading page lets the bar and the instructions be checked before the
		// saved level loads.
		BootTo(JetSkiInterface.Loading, "cl=int:2", "ts=int:4000", "bl2=float:61.5");
		Assert.True(Play.Shown("mcLoadBar"));
		Assert.Equal("FINISH IN 3rd PLACE OR ABOVE TO UNLOCK THE NEXT RACE", Play.Text("tfInstructions"));

		Play.Until(() => Play.Interface.State == JetSkiInterface.StartPage, 600);
		// With cl=int:2 saved, the level loaded is level_3, and the saved total and best lap come
		// back through PlayerData.
		Assert.Equal("level_3", Application.loadedLevelName);
		Assert.Equal(4000, Play.Interface.PlayerData.GetTotalScore());
		Assert.Equal(61.5f, Play.Interface.PlayerData.GetBestLap(2));
		Assert.True(Play.Shown("btPlayStart"));
		Assert.True(Play.Shown("btContinueSP"));
		Play.NoErrors();

		// A first run: the first level, and no CONTINUE.
		Play.Boot();
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.True(Play.Shown("btPlayStart"));
		Assert.False(Play.Shown("btContinueSP"));
	}

	[Fact]
	public void ContinueResumesTheSavedRaceAndPlayResetsTheRunToRaceOne()
	{
		Play.Boot("cl=int:2", "ts=int:4000", "bl2=float:61.5");
		Play.Click("btContinueSP");
		Assert.Equal(JetSkiInterface.IngamePage, Play.Interface.State);
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		// Resumed in place: no second load.
		Assert.Equal(1, Count("LOAD LEVEL FINITA"));
		Assert.Equal("4000", Play.Text("tfScore"));
		// A best lap of 61.5 s shows as minutes, seconds and hundredths: 01:01:50.
		Assert.Equal("01:01:50", Play.Text("tfBestLapTime"));
		// The map clip stands on frame 3 for level_3; after the reset below it stands on frame 2
		// for level_2.
		Assert.Equal(3, Play.Interface.Maps.currentFrame);

		Play.Click("btQuit");
		Play.Click("btYes");
		Play.Click("btPlayStart");
		// PLAY after quitting resets the saved level and total to 0, while the best lap entry bl2
		// stays.
		Assert.Contains("cl=int:0", Prefs());
		Assert.Contains("ts=int:0", Prefs());
		Assert.Contains("bl2=float:61.5", Prefs());
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.Equal(JetSkiInterface.IngamePage, Play.Interface.State);
		Assert.Equal("1/3", Play.Text("tfLap"));
		Assert.Equal("0", Play.Text("tfScore"));
		Assert.Equal("--:--:--", Play.Text("tfBestLapTime"));
		Assert.Equal(2, Play.Interface.Maps.currentFrame);
		Assert.True(Play.Shown("mcSpeedometer"));
		Assert.True(Play.Shown("mcHelpStart"));
		Play.NoErrors();
	}

	[Fact]
	public void StartPageHelpGoesBackAndSoundButtonsSwitchSoundsAndMusic()
	{
		Play.Boot("cl=int:1");
		Play.Click("btHelp");
		// The start page clip has no name, so Show lists it by its symbol class, followed by its
		// current label.
		Assert.Contains("(mcStartpageClass) [help]", UIHost.Show());
		Assert.Equal("DRIVE WITH", Play.Text("tfHelp"));
		Assert.Equal("FINISH IN 3rd PLACE OR ABOVE TO UNLOCK THE NEXT RACE", Play.Text("tfInstructions"));
		Play.Click("btBack");
		Assert.Contains("(mcStartpageClass) [start]", UIHost.Show());
		Assert.True(Play.Shown("btContinueSP"));

		// The music is the AudioSource on the object tagged GameManagers.
		AudioSource music = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.False(Play.Shown("btSoundOff"));
		// One button turns off both sounds and music and swaps itself for btSoundOff; btSoundOff
		// turns both back on.
		Play.Click("btSoundOn");
		Assert.False(SoundsManager.Instance.SoundsActive);
		Assert.False(SoundsManager.Instance.MusicActive);
		Assert.False(music.isPlaying);
		Assert.True(Play.Shown("btSoundOff"));
		Assert.False(Play.Shown("btSoundOn"));
		Play.Click("btSoundOff");
		Assert.True(SoundsManager.Instance.SoundsActive);
		Assert.True(SoundsManager.Instance.MusicActive);
		Assert.True(music.isPlaying);
		Assert.True(Play.Shown("btSoundOn"));
		Play.NoErrors();
	}

	[Fact]
	public void PauseByKeyAndButtonsQuitPopupAndHelpPopup()
	{
		Play.Boot();
		Play.StartRace();
		VehicleRaceData race = Play.Player.GetComponent<VehicleRaceData>();

		Play.Key("p");
		Assert.True(Play.Clock.IsPaused);
		Assert.Equal("RACE PAUSED", Play.Text("tfPopup"));
		Assert.True(Play.Shown("btPlay"));
		Assert.False(Play.Shown("btPause"));
		float time = race.RaceTime;
		// Race time doesn't move over 20 paused frames.
		Play.Frames(20);
		Assert.Equal(time, race.RaceTime);
		Play.Key("p");
		Assert.False(Play.Clock.IsPaused);
		Assert.False(Play.Shown("mcPopupIngame"));
		Assert.True(Play.Shown("btPause"));

		Play.Click("btPause");
		Assert.True(Play.Clock.IsPaused);
		Assert.Equal("RACE PAUSED", Play.Text("tfPopup"));
		Play.Click("btPlay");
		Assert.False(Play.Clock.IsPaused);
		Play.Frames(5);
		Assert.True(race.RaceTime > time);

		// The quit popup pauses as well; btNo resumes and stays on the race page.
		Play.Click("btQuit");
		Assert.True(Play.Clock.IsPaused);
		Assert.Equal("QUIT THE RACE?", Play.Text("tfPopup"));
		Play.Click("btNo");
		Assert.False(Play.Clock.IsPaused);
		Assert.Equal(JetSkiInterface.IngamePage, Play.Interface.State);

		Play.Click("btHelp");
		Assert.True(Play.Clock.IsPaused);
		Assert.Equal("DRIVE WITH", Play.Text("tfPopup"));
		Play.Click("btPlay");
		Assert.False(Play.Clock.IsPaused);

		// Confirming the quit leaves the race for the start page, unpaused.
		Play.Click("btQuit");
		Play.Click("btYes");
		Assert.False(Play.Clock.IsPaused);
		Assert.Equal(JetSkiInterface.StartPage, Play.Interface.State);
		Assert.True(Play.Shown("btPlayStart"));
		Play.NoErrors();
	}

	[Fact]
	public void PopupStackPausesOncePerPopupAndResumesOncePerRemoval()
	{
		Play.Boot();
		Play.StartRace();
		Play.Click("btPause");
		Play.Click("btQuit");
		// Already on the stack: back on top without a second pause.
		Play.Click("btQuit");
		Assert.Equal("QUIT THE RACE?", Play.Text("tfPopup"));
		Play.Click("btNo");
		// The quit popup is gone; the pause popup shows again and still pauses.
		Assert.True(Play.Clock.IsPaused);
		Assert.Equal("RACE PAUSED", Play.Text("tfPopup"));
		// btPlayPopup is the pause popup's own resume button, apart from btPlay on the race page.
		Play.Click("btPlayPopup");
		Assert.False(Play.Clock.IsPaused);
		Assert.False(Play.Shown("mcPopupIngame"));
		Assert.True(Play.Shown("btPause"));

		// P removes every popup at once.
		Play.Click("btQuit");
		Play.Click("btHelp");
		Play.Key("p");
		Assert.False(Play.Clock.IsPaused);
		Assert.False(Play.Shown("mcPopupIngame"));
		Play.NoErrors();
	}

	[Fact]
	public void RewardPageScoresTheRaceSavesProgressAndContinueLoadsTheNextRace()
	{
		// With cl=int:1 saved, CONTINUE resumes that race. Full throttle alone finishes it second.
		Play.Boot("cl=int:1", "ts=int:3000", "bs=int:3000");
		Play.Click("btContinueSP");
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		Play.Throttle(1f);
		int avg = AverageSpeedAtFinish();
		Assert.Equal(JetSkiInterface.RewardPage, Play.Interface.State);
		// The race points start from the saved total: 3000 and the money bonus.
		Assert.Equal("3200", Play.Text("tfCurrentScore"));
		Assert.Equal("LEVEL 2", Play.Text("tfLevelLabel"));
		Assert.Equal("2nd", Play.Text("tfPlacementBonusPlace"));
		Assert.Equal("3000", Play.Text("tfPlacementBonusScore"));
		Assert.Equal(avg + " Km/h", Play.Text("tfAverageSpeed"));
		Assert.Equal("" + avg * 20, Play.Text("tfAverageSpeedScore"));
		// The total adds the 3000 bonus for 2nd and 20 points per km/h. For example, at 90 km/h:
		// 3200 + 3000 + 1800 = 8000.
		int total = 3200 + 3000 + avg * 20;
		Assert.Equal("" + total, Play.Text("tfTotalScore"));
		// The reward page saves progress at once: the level goes up by one, and both the total and
		// the best score become the new total.
		Assert.Contains("cl=int:2", Prefs());
		Assert.Contains("ts=int:" + total, Prefs());
		Assert.Contains("bs=int:" + total, Prefs());

		Play.Click("btContinue");
		Assert.Equal(JetSkiInterface.Loading, Play.Interface.State);
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		Assert.Equal("level_3", Application.loadedLevelName);
		Assert.Equal("" + total, Play.Text("tfScore"));
		// The loading page is gone by the time the player has control.
		Assert.DoesNotContain("[loading]", UIHost.Show());
		Play.NoErrors();
	}

	[Fact]
	public void PlacementBonusByPlace()
	{
		Play.Boot();
		Play.StartRace();
		// A first place adds 5000 plus 20 points per km/h of average speed.
		int total = 5000 + RaceTo(1) * 20;
		Assert.Equal("1st", Play.Text("tfPlacementBonusPlace"));
		Assert.Equal("5000", Play.Text("tfPlacementBonusScore"));
		Assert.Equal("" + total, Play.Text("tfTotalScore"));

		// MENU, then CONTINUE (now offered) loads the saved race.
		Play.Click("btMenu");
		Assert.True(Play.Shown("btContinueSP"));
		Play.Click("btContinueSP");
		Assert.Equal(JetSkiInterface.Loading, Play.Interface.State);
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		// The level name the next race loads under is pinned here as asserted.
		Assert.Equal("level_1", Application.loadedLevelName);
		total += 1000 + RaceTo(3) * 20;
		Assert.Equal("3rd", Play.Text("tfPlacementBonusPlace"));
		Assert.Equal("1000", Play.Text("tfPlacementBonusScore"));
		Assert.Equal("" + total, Play.Text("tfTotalScore"));

		// Space starts the next race; the reward page's cheat key shows 4th place.
		Play.Key("space");
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		Assert.Equal("level_3", Application.loadedLevelName);
		// This race starts with the player in 4th place.
		Assert.Equal(4, Play.Player.GetComponent<VehicleRaceData>().Position);
		// Key 7 on the reward page sets 4th place, which earns no bonus.
		Play.Key("7");
		Assert.Equal("4th", Play.Text("tfPlacementBonusPlace"));
		Assert.Equal("0", Play.Text("tfPlacementBonusScore"));
		Play.NoErrors();
	}

	[Fact]
	public void FinalPageAfterTheLastRaceSavesTheHighscoreResetsTheRunAndPlaysAgain()
	{
		Play.Boot("cl=int:4", "ts=int:20000", "bs=int:1000");
		Play.Click("btContinueSP");
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		// cl=int:4 resumes level_5, the last race.
		Assert.Equal("level_5", Application.loadedLevelName);
		RaceTo(1);
		string total = Play.Text("tfTotalScore");
		// Space on the last race's reward page opens the final page, not another race.
		Play.Key("space");
		Assert.Equal(JetSkiInterface.FinalRewardPage, Play.Interface.State);
		Assert.Equal("NICE JOB! ALL RACES COMPLETED!", Play.Text("tfWinMessage"));
		Assert.Equal(total, Play.Text("tfTotalScore"));
		// The run is reset, and the best score keeps the final total.
		Assert.Contains("cl=int:0", Prefs());
		Assert.Contains("ts=int:0", Prefs());
		Assert.Contains("bs=int:" + total, Prefs());
		// The final total goes to the page as the saved highscore. Both buttons stay hidden until
		// the page answers.
		UntilPageCall(Service("saveHighscore", total));
		Assert.False(Play.Shown("btPlayAgain"));
		Assert.False(Play.Shown("btMenu"));

		PageAnswers();
		Assert.True(Play.Shown("btMenu"));
		Play.Click("btPlayAgain");
		Assert.Equal(JetSkiInterface.StartPage, Play.Interface.State);
		Assert.False(Play.Shown("btContinueSP"));
		Play.NoErrors();
	}

	[Fact]
	public void MenuAfterTheLastRaceAndABootSavedPastItStartAgainFromRaceOne()
	{
		Play.Boot("cl=int:4", "ts=int:20000");
		Play.Click("btContinueSP");
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		// Second place in the last race. MENU then offers no CONTINUE, and PLAY starts over at
		// level_2.
		RaceTo(2);
		Play.Click("btMenu");
		Assert.False(Play.Shown("btContinueSP"));
		Play.StartRace();
		Assert.Equal("level_2", Application.loadedLevelName);
		Play.NoErrors();

		// A saved level past the last race boots as if there were no saved race.
		Play.Boot("cl=int:5", "ts=int:20000");
		Assert.True(Play.Shown("btPlayStart"));
		Assert.False(Play.Shown("btContinueSP"));
	}

	[Fact]
	public void RetryPageSavesTheHighscoreThenTryAgainRestartsTheRaceAndMenuLeaves()
	{
		Play.Boot();
		Play.StartRace();
		// At 0.7 throttle the player loses and lands on the retry page.
		Play.DriveToEnd(0.7f);
		Assert.Equal(JetSkiInterface.NegRewardPage, Play.Interface.State);
		Assert.Equal("YOU LOST", Play.Text("tfLoseMessage"));
		Assert.Equal("200", Play.Text("tfTotalScore"));
		Assert.False(Play.Shown("btTryAgain"));
		Assert.False(Play.Shown("btMenu"));
		// The retry page sends its total of 200 as the highscore.
		UntilPageCall(Service("saveHighscore", "200"));

		PageAnswers();
		Play.Click("btTryAgain");
		Assert.Equal(JetSkiInterface.IngamePage, Play.Interface.State);
		Assert.Equal(0f, Play.Player.GetComponent<VehicleRaceData>().RaceTime);
		// TRY AGAIN resets the race time and puts the player back on the start grid, within 1 unit
		// of side 2.
		Assert.True(Vector3.Distance(Scenes.PointAt(Scenes.StartGrid, 2f), Play.Player.transform.position) < 1f);
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled, 1500);
		// The start line's camera preset holds: the last race's finish view no longer pulls at it.
		Assert.Equal(new Vector3(0f, -4f, 8.5f), GameObject.Find("Main Camera").GetComponent<FollowVehicleClassic>().targetOffset);
		Assert.Equal("1/3", Play.Text("tfLap"));
		Assert.Equal("0", Play.Text("tfScore"));

		// Losing again in 4th place sends a highscore of 0, since the race restarted from a score
		// of 0.
		RaceTo(4);
		Assert.Equal(JetSkiInterface.NegRewardPage, Play.Interface.State);
		UntilPageCall(Service("saveHighscore", "0"));
		PageAnswers();
		Play.Click("btMenu");
		Assert.Equal(JetSkiInterface.StartPage, Play.Interface.State);
		Assert.False(Play.Shown("btContinueSP"));
		Play.NoErrors();
	}

	[Fact]
	public void InputLockedByTheRetryPageIgnoresClicksUntilUnlocked()
	{
		Play.Boot();
		Play.StartRace();
		RaceTo(4);
		// The retry page locks input, so this help click doesn't open help.
		Play.Click("btHelp");
		Assert.DoesNotContain("(mcOffgameClass) [help]", UIHost.Show());
		// Showing the buttons alone leaves input locked, so TRY AGAIN stays ignored.
		GameObject.Find("Interface").SendMessage("ShowContinueButtons");
		Play.Click("btTryAgain");
		Assert.Equal(JetSkiInterface.NegRewardPage, Play.Interface.State);

		GameObject.Find("Interface").SendMessage("UnlockInput");
		Play.Click("btHelp");
		Assert.Contains("(mcOffgameClass) [help]", UIHost.Show());
		Play.Click("btBack");
		Play.Click("btTryAgain");
		Assert.Equal(JetSkiInterface.IngamePage, Play.Interface.State);
		Play.NoErrors();
	}

	[Fact]
	public void HighscoreButtonLocksInputAndSendsTheScreenGrabThenShowsHighscores()
	{
		Play.Boot();
		Play.Click("btHighscore");
		Play.Frames(60);
		string[] calls = Play.PageCalls();
		// This is ceiling division of width*height*6 characters into chunks of 100000. For
		// example, 800x600 gives 2,880,000 characters and 29 chunks. With the clear, render and
		// show calls added, that makes chunks+3 page calls.
		int chunks = (Screen.width * Screen.height * 6 + 99999) / 100000;
		Assert.Equal(chunks + 3, calls.Length);
		Assert.Equal(Service("clearScreenGrabData", null), calls[0]);
		int sent = 0;
		for (int i = 1; i <= chunks; i++)
		{
			// Each chunk is logged by its length only, as <N chars>. The lengths have to add up to
			// the whole grab.
			Match m = Regex.Match(calls[i], "^page: getGameInstance\\(\\)\\.invokeService\\(\"addScreenGrabData\", <(\\d+) chars>\\)$");
			Assert.True(m.Success, calls[i]);
			sent += int.Parse(m.Groups[1].Value);
		}
		Assert.Equal(Screen.width * Screen.height * 6, sent);
		Assert.Equal(Service("renderScreenGrab", null), calls[chunks + 1]);
		Assert.Equal(Service("showHighscores", "0"), calls[chunks + 2]);

		// Locked until the page answers.
		Play.Click("btPlayStart");
		Play.Click("btMoreGames");
		Assert.Equal(JetSkiInterface.StartPage, Play.Interface.State);
		Assert.Equal(0, Count(Link));
		PageAnswers();
		// ShowContinueButtons is ignored on the start page (no page there shows btMenu, so the
		// field is read).
		FieldInfo menu = typeof(JetSkiInterface).GetField("btMenu", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.False(((MovieClip)menu.GetValue(Play.Interface)).visible);

		// Back at ready: a second request runs the whole sequence again.
		Play.Click("btHighscore");
		Play.Frames(60);
		// The second request repeats exactly the same number of calls. Only UnlockInput is sent
		// after it, since ShowContinueButtons does nothing on the start page.
		Assert.Equal(2 * (chunks + 3), Play.PageCalls().Length);
		GameObject.Find("Interface").SendMessage("UnlockInput");

		Play.Click("btMoreGames");
		Assert.Equal(1, Count(Link));
		// The start page's logo clip opens the same link as MORE GAMES.
		Play.Click("mcNorronor");
		Assert.Equal(2, Count(Link));
		// The race page's logo opens nothing.
		Play.StartRace();
		Play.Click("mcNorronorLogo");
		Assert.Equal(2, Count(Link));
		Play.NoErrors();
	}

	/// <summary>
	/// A state with no behaviour of its own, used as the target of the waits below.
	/// </summary>
	private class Idle : State
	{
		public Idle(string id, StateMachine machine) : base(id, machine)
		{
		}
	}

	[Fact]
	public void WaitStateWaitsItsTimeInFramesAndJSCallerSendsNameThenData()
	{
		Play.Boot();
		StateMachine machine = new StateMachine();
		// A 0.04 s wait, then a move to "next"; "zero" waits 0 s.
		machine.AddState(new WaitState("wait", machine, 0.04f, "next"));
		machine.AddState(new WaitState("zero", machine, 0f, "next"));
		machine.AddState(new Idle("next", machine));
		// Two rounds show that entering the state again restarts its timer.
		for (int round = 0; round < 2; round++)
		{
			// 0.04 s: still waiting when used up exactly by two 0.02 s frames, done after the third;
			// the same again on re-entry.
			machine.ChangeState("wait");
			for (int i = 0; i < 2; i++)
			{
				Play.Frames(1);
				machine.Update();
				Assert.Equal("wait", machine.CurrentState.Id);
			}
			Play.Frames(1);
			machine.Update();
			Assert.Equal("next", machine.CurrentState.Id);
		}
		// A zero wait leaves on the first Update.
		machine.ChangeState("zero");
		Play.Frames(1);
		machine.Update();
		Assert.Equal("next", machine.CurrentState.Id);

		int before = Play.PageCalls().Length;
		JSCaller.Call("a");
		JSCaller.Call("b", "x y");
		JSCaller.Call(new CallArgs("c"));
		JSCaller.Call(new CallArgs("d", "42"));
		// The string form and the CallArgs form print the same page lines, with the name first and
		// then the data.
		Assert.Equal(new string[] { Service("a", null), Service("b", "x y"), Service("c", null), Service("d", "42") }, Play.PageCalls().Skip(before));
	}
}
