// Tests the race's presentation: race end, sounds and music, rider animation, cameras, cheat keys and the water post effect.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using pumpkin.display;
using UnityEngine;
using Xunit;

public class PresentationTests
{
	static GameObject Cam
	{
		get { return GameObject.Find("Main Camera"); }
	}

	static int CamState
	{
		get { return Cam.GetComponent<FiniteStateMachine>().State; }
	}

	static FollowVehicleClassic Follow
	{
		get { return Cam.GetComponent<FollowVehicleClassic>(); }
	}

	static PlayerController Rider
	{
		get { return Play.Player.GetComponent<PlayerController>(); }
	}

	static PlayerAnimations.State Pose
	{
		get { return Play.Player.GetComponent<PlayerAnimations>().FSMState; }
	}

	// The game managers' sources: music, cues, turbo, then the two off-game engine sources.
	static AudioSource[] ManagerSources
	{
		get { return GameObject.FindGameObjectWithTag("GameManagers").GetComponents<AudioSource>(); }
	}

	static string Music
	{
		get { return ManagerSources[0].isPlaying ? ManagerSources[0].clip.name : "none"; }
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance)
	{
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
	}

	// Lifts the player above the water and runs until it is back on it.
	static void Drop(float height)
	{
		Play.Player.transform.position += Vector3.up * height;
		Play.Until(() => Rider.lastJumpTime > 0f, 5);
		Play.Until(() => Rider.lastJumpTime < 0f, 200);
	}

	static void RaceToFinish(float throttle)
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(throttle);
		Play.Until(() => Play.Player.GetComponent<VehicleRaceData>().RaceEnded, 6000);
	}

	[Fact]
	public void FinishingSecondShowsTheFinishCameraAndJingleThenTheEndCameraAndTheRewardPage()
	{
		RaceToFinish(1f);
		float finish = Play.Clock.TotalTime;
		Assert.Equal("positiveJingle", Music);
		Assert.True(Rider.IsAIEnabled);
		Assert.False(Play.Player.GetComponent<KeyboardInputs>().enabled);

		// 2.45 s later: the end camera, in slow motion, after the finish view beside the rider.
		Play.Until(() => CamState == (int)JetSkiCameraManager.CamStates.endCamera, 200);
		Assert.InRange(Play.Clock.TotalTime - finish, 2.4f, 2.5f);
		Near(new Vector3(2.75f, 1.5f, 2.5f), Follow.sourceOffset, 0.25f);
		Assert.Equal(0.25f, Play.Clock.TimeMultiplier);

		// 2 s more: the reward page for second place, at normal speed, with the menu music.
		Play.Until(() => Play.Interface.State != JetSkiInterface.IngamePage, 400);
		Assert.Equal(JetSkiInterface.RewardPage, Play.Interface.State);
		Assert.InRange(Play.Clock.TotalTime - finish, 4.4f, 4.5f);
		Assert.Equal(1f, Play.Clock.TimeMultiplier);
		Assert.Equal("2nd", Play.Text("tfPlacementBonusPlace"));
		Assert.Equal("interfaceMusic", Music);
		Play.NoErrors();
	}

	[Fact]
	public void FinishingFourthPlaysTheSadJingleKeepsTheFinishViewAndOpensTheRetryPage()
	{
		RaceToFinish(0.7f);
		Assert.Equal("negativeJingle", Music);

		// A landing does not take the camera off the finish preset...
		Drop(2f);
		Play.Frames(20);
		Assert.True(Follow.sourceOffset.x > 2f, "finish view left: " + Follow.sourceOffset);
		// ...an immediate switch does (the follow camera by the cheat keys).
		Play.Key("t");
		Play.Key("t");
		Assert.InRange(Follow.sourceOffset.x, 0f, 0.1f);
		Near(new Vector3(0f, 0.5f, 6f), Follow.targetOffset, 0.2f);

		Play.Until(() => Play.Interface.State != JetSkiInterface.IngamePage, 400);
		Assert.Equal(JetSkiInterface.NegRewardPage, Play.Interface.State);
		Assert.Equal("YOU LOST", Play.Text("tfLoseMessage"));
		Assert.Equal("interfaceMusic", Music);
		Play.NoErrors();
	}

	[Fact]
	public void EngineAndWaterFollowTheSpeedAndLandingsSoundLouderFromHigher()
	{
		Play.Boot();
		Play.StartRace();
		AudioSource[] sources = Play.Player.GetComponents<AudioSource>();
		AudioSource engine = sources[0];
		AudioSource water = sources[4];
		Assert.True(engine.isPlaying && water.isPlaying);

		// Turbo on the ramp: past the top speed of 40 both stop rising.
		Play.Throttle(1f);
		Play.Until(() => Rider.IsOnRamp, 60);
		Play.Frames(3);
		Assert.Equal(1.6f, engine.pitch, 3);
		Assert.Equal(0.74f, water.volume, 3);
		// Full throttle, 30: three quarters of the range.
		Play.Until(() => !Rider.IsOnRamp, 60);
		Play.Frames(5);
		Assert.Equal(1.225f, engine.pitch, 3);
		Assert.Equal(0.615f, water.volume, 3);
		// Standing still: idle pitch and volume.
		Play.Throttle(0f);
		Play.Frames(60);
		Assert.InRange(engine.pitch, 0.1f, 0.11f);
		Assert.InRange(water.volume, 0.24f, 0.245f);

		// The landing sound is louder the higher the jump, up to full volume.
		AudioSource cues = Play.Player.GetComponent<JetSkiPlayerSounds>().LogSource;
		Drop(2f);
		Assert.Equal("landing", cues.clip.name);
		Assert.True(cues.isPlaying);
		Assert.InRange(cues.volume, 0.45f, 0.5f);
		Drop(7.5f);
		Assert.Equal(1f, cues.volume);
		Play.NoErrors();
	}

	[Fact]
	public void MusicFollowsThePagesAndTheSoundButtonsStopAndResumeIt()
	{
		Play.Boot();
		Assert.Equal("interfaceMusic", Music);
		Assert.True(ManagerSources[0].loop);

		// Sound off: the music stops and no engine rev plays on the start page.
		Play.Click("btSoundOn");
		Assert.False(SoundsManager.Instance.SoundsActive);
		Assert.Equal("none", Music);
		Play.Frames(100);
		Assert.False(ManagerSources[3].isPlaying || ManagerSources[4].isPlaying);

		// Sound on: the same music again, then the race music with PLAY.
		Play.Click("btSoundOff");
		Assert.True(SoundsManager.Instance.SoundsActive);
		Assert.Equal("interfaceMusic", Music);
		Play.Click("btPlayStart");
		Assert.Equal("ingameMusic", Music);
		Play.NoErrors();
	}

	[Fact]
	public void StartPageRevsTheEngineAfterHalfASecondThenAtRandomGapsNeverTheSameClipTwice()
	{
		Play.Boot();
		AudioSource[] sources = ManagerSources;
		Play.Frames(20);
		Assert.False(sources[3].isPlaying);
		Play.Frames(10);
		Assert.True(sources[3].isPlaying);
		Assert.StartsWith("offgameEngine", sources[3].clip.name);

		string revs = "";
		bool playing = false;
		for (int i = 0; i < 1250; i++)
		{
			Play.Frames(1);
			if (sources[3].isPlaying && !playing)
			{
				revs += sources[3].clip.name.Last();
			}
			playing = sources[3].isPlaying;
		}
		Assert.True(revs.Length >= 3, "revs: " + revs);
		Assert.DoesNotMatch("(.)\\1", revs);
	}

	[Fact]
	public void RiderHitBySomeoneFasterPlaysTheHitSounds()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Play.Frames(60);
		Play.Throttle(0f);
		Play.Frames(30);

		// The player, nearly stopped, right in front of a computer rider at full speed.
		GameObject cpu = GameObject.Find("CPU1");
		Play.Player.transform.position = cpu.transform.position + cpu.transform.forward * 1.5f;
		Play.Frames(1);
		Assert.StartsWith("ouch", Play.Player.GetComponent<JetSkiPlayerSounds>().LogSource.clip.name);
		Assert.StartsWith("hit", cpu.GetComponent<JetSkiPlayerSounds>().LogSource.clip.name);
	}

	[Fact]
	public void RiderJumpsAtTheStartLineDiesOnAMineStaysDeadOnLandingAndComesBackIdle()
	{
		Play.Boot();
		Play.Click("btPlayStart");
		Assert.Equal(PlayerAnimations.State.Idle, Pose);
		Play.Until(() => Pose == PlayerAnimations.State.Jump, 300);
		Play.Until(() => Play.Player.GetComponent<KeyboardInputs>().enabled && Play.Clock.TotalTime > 3.6f, 1500);

		Play.Player.transform.position = GameObject.Find("Mine").transform.position;
		Play.Frames(1);
		Assert.True(Rider.IsDead);
		Assert.Equal(PlayerAnimations.State.Death, Pose);
		// A landing can't pull a dead rider out of the death pose.
		Drop(2f);
		Assert.Equal(PlayerAnimations.State.Death, Pose);

		Play.Until(() => !Rider.IsDead, 100);
		Assert.Equal(PlayerAnimations.State.Idle, Pose);
		// Following the bend, the rider sits nearly upright: the lean clip near its middle.
		Play.Frames(10);
		Assert.InRange(Play.Player.transform.Find("Root/player").GetComponent<Animation>()["turn"].normalizedTime, 0.45f, 0.55f);
		Play.NoErrors();
	}

	[Fact]
	public void LandingPoseGoesBackToIdleWhenTheLandClipHasPlayed()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Play.Until(() => Pose == PlayerAnimations.State.Land, 100);
		Play.Frames(45);
		Assert.Equal(PlayerAnimations.State.Land, Pose);
		Play.Until(() => Pose == PlayerAnimations.State.Idle, 15);
	}

	[Fact]
	public void SteeringHardLeansTheRiderAndPlaysOneTurnSoundASide()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Play.Frames(50);
		Animation anim = Play.Player.transform.Find("Root/player").GetComponent<Animation>();
		AudioSource log = Play.Player.GetComponent<JetSkiPlayerSounds>().LogSource;

		// A hard turn right slides the craft: the rider leans and a turn sound plays.
		EngineHost.SetAxis("Horizontal", 1f);
		Play.Until(() => log.isPlaying && log.clip.name.StartsWith("turn"), 10);
		Play.Frames(5);
		Assert.True(anim["turn"].normalizedTime < 0.45f, "lean " + anim["turn"].normalizedTime);

		// Straightening slides it the other way: the other side's sound, the other lean.
		log.Stop();
		EngineHost.SetAxis("Horizontal", 0f);
		Play.Until(() => log.isPlaying && log.clip.name.StartsWith("turn"), 10);
		Play.Frames(5);
		Assert.True(anim["turn"].normalizedTime > 0.5f, "lean " + anim["turn"].normalizedTime);
		Play.NoErrors();
	}

	[Fact]
	public void FollowCameraOffsetsFollowSmallJumpsLandingsAndHighFlights()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Play.Frames(60);
		Vector3 normal = new Vector3(0f, 0.5f, 6f);
		Near(normal, Follow.targetOffset, 0.001f);

		// A small jump aims lower and further; the landing aims back.
		Play.Player.transform.position += Vector3.up * 3f;
		Play.Frames(30);
		Near(new Vector3(0f, -1.1f, 8.5f), Follow.targetOffset, 0.001f);
		Play.Until(() => Rider.lastJumpTime < 0f, 100);
		Play.Frames(15);
		Near(normal, Follow.targetOffset, 0.001f);

		// Higher than 7: the camera rises and aims down, until the landing.
		Play.Player.transform.position += Vector3.up * 7.5f;
		Play.Frames(55);
		Near(new Vector3(0f, 3.5f, -3f), Follow.sourceOffset, 0.001f);
		Near(new Vector3(0f, -4f, 8.5f), Follow.targetOffset, 0.001f);
		Play.Until(() => Rider.lastJumpTime < 0f, 100);
		Play.Frames(15);
		Near(normal, Follow.targetOffset, 0.001f);

		// In slow motion the pivot drops at 3 a second of game time, not of frames.
		Play.Clock.TimeMultiplier = 0.1f;
		Play.Frames(30);
		Vector3 pivot = Follow.pivotOffset;
		Play.Player.transform.position += Vector3.up * 3f;
		Play.Frames(10);
		Assert.InRange(Vector3.Distance(pivot, Follow.pivotOffset), 0.05f, 0.07f);
		Play.NoErrors();
	}

	[Fact]
	public void CameraBlendsFromTheStartViewIntoTheFollowView()
	{
		Play.Boot();
		Play.Click("btPlayStart");
		// The intro shakes the second start camera: held there, it stays off its fence view.
		Rigidbody body = Play.Player.GetComponent<Rigidbody>();
		body.isKinematic = true;
		Play.Frames(180);
		Vector3 view = GameObject.FindGameObjectWithTag("Fence").transform.TransformPoint(Cam.GetComponent<StartCamera>().sourceOffsetTwo);
		Assert.InRange(Vector3.Distance(view, Cam.transform.position), 0.05f, 7f);
		body.isKinematic = false;
		Func<float> off = () => Vector3.Distance(Cam.transform.position, Play.Player.transform.TransformPoint(Follow.sourceOffset + Follow.pivotOffset));
		Play.Until(() => CamState == (int)JetSkiCameraManager.CamStates.follow, 300);
		float start = Play.Clock.TotalTime;
		Assert.True(off() > 20f, "jumped to the follow view");
		Play.Until(() => off() < 0.001f, 200);
		// 1.5 blends a second: two thirds of a second of game time.
		Assert.InRange(Play.Clock.TotalTime - start, 0.6f, 0.72f);
	}

	[Fact]
	public void DestructionCameraTurnsToTheWreckInSlowMotionThenBack()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Vector3 wreck = GameObject.Find("Camera_target").transform.position;
		Func<Vector3, float> toWreck = dir => Vector3.Dot(dir.normalized, (wreck - Cam.transform.position).normalized);
		Func<Vector3> aim = () => Play.Player.transform.TransformPoint(Follow.targetOffset) - Cam.transform.position;

		Play.Until(() => Play.Clock.TimeMultiplier == 0.25f, 400);
		Assert.True(Rider.IsAIEnabled);
		Assert.True(toWreck(Cam.transform.forward) > toWreck(aim()) + 0.03f, "not turned to the wreck");

		// Control and speed come back, then the view turns back to the rider.
		Play.Until(() => !Rider.IsAIEnabled, 100);
		Play.Until(() => Play.Clock.TimeMultiplier == 1f, 50);
		Play.Frames(60);
		Assert.True(Vector3.Dot(Cam.transform.forward, aim().normalized) > 0.9999f);
		Play.NoErrors();
	}

	[Fact]
	public void CheatKeysSlowTimeTeleportSwitchCamerasDropWaterOpenPagesAndStopTheAI()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1f);
		Play.Until(() => Rider.IsAIEnabled, 60);
		Play.Key("y");
		Assert.False(Rider.IsAIEnabled);
		Assert.True(Play.Player.GetComponent<KeyboardInputs>().enabled);

		Play.Key("1");
		Assert.Equal(0.1f, Play.Clock.TimeMultiplier);
		Play.Key("2");
		Assert.Equal(1f, Play.Clock.TimeMultiplier);

		Play.Throttle(0f);
		Play.Key("4");
		Near(GameObject.Find("CheatPos").transform.position, Play.Player.transform.position, 0.001f);

		// t: the top camera 30 above the rider (up arrow: higher), t again: the follow camera.
		Play.Key("t");
		Assert.Equal((int)JetSkiCameraManager.CamStates.top, CamState);
		Near(Play.Player.transform.position + Vector3.up * 30f, Cam.transform.position, 0.001f);
		Play.Key("up");
		Near(Play.Player.transform.position + Vector3.up * 31f, Cam.transform.position, 0.001f);
		Play.Key("t");
		Assert.Equal((int)JetSkiCameraManager.CamStates.follow, CamState);

		// l: water drops over the screen, gone when they have played.
		Play.Key("l");
		Assert.Equal(15, Regex.Matches(UIHost.Show(), "mcDropClass").Count);
		Play.Frames(80);
		Assert.DoesNotContain("mcDropClass", UIHost.Show());

		Play.Key("6");
		Assert.Equal(JetSkiInterface.NegRewardPage, Play.Interface.State);
		Assert.Equal("YOU LOST", Play.Text("tfLoseMessage"));
		Play.Key("7");
		Assert.Equal(JetSkiInterface.RewardPage, Play.Interface.State);
		Assert.True(Play.Shown("btContinue"));
		Play.Key("8");
		Assert.Equal(JetSkiInterface.FinalRewardPage, Play.Interface.State);
		Assert.Equal("NICE JOB! ALL RACES COMPLETED!", Play.Text("tfWinMessage"));
		Assert.Equal("endGame", Music);
		Play.NoErrors();
	}

	[Fact]
	public void WaterPostEffectFeedsItsMaterialAndCopiesPlainWithoutOne()
	{
		Play.Boot();
		WaterPostEffect effect = Cam.GetComponent<WaterPostEffect>();
		Material material = effect.waterCompositionMaterial;
		Vector4 size = material.GetVector("_MainTexSize");
		Assert.Equal(new float[] { 1f, 1f, 0f, 0f }, new float[] { size.x, size.y, size.z, size.w });
		Texture screen = material.GetTexture("_MainTex");
		Assert.Equal(800, screen.width);
		Assert.Equal(600, screen.height);
		// The render target in use before is kept.
		Assert.Null(RenderTexture.active);
		RenderTexture target = new RenderTexture(16, 16);
		RenderTexture.active = target;
		Play.Frames(1);
		Assert.Same(target, RenderTexture.active);

		// Without a material the image is copied as it is, without an error.
		effect.waterCompositionMaterial = null;
		Play.Frames(2);
		Play.NoErrors();
	}
}
