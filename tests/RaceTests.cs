// Tests the race itself: start, HUD, bonuses, ramp, mine, respawn, destructible, waterfall, wrong way and AI balancing.
using System.Reflection;
using System.Text.RegularExpressions;
using DALTETEC.Core;
using pumpkin.display;
using UnityEngine;
using Xunit;
using Data = JetSkiCameraManager.CameraData;

public class RaceTests
{
	static GameObject P
	{
		get { return Play.Player; }
	}

	static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	static void Put(GameObject g, float distance, float side)
	{
		g.transform.position = Scenes.PointAt(distance, side);
		g.transform.rotation = Quaternion.LookRotation(Scenes.TangentAt(distance));
	}

	static float Pos(GameObject g)
	{
		return g.GetComponent<VehicleTrackData>().TrackPosition;
	}

	static float Now
	{
		get { return Play.Clock.TotalTime; }
	}

	// A flyer showing that text.
	static bool Says(string text)
	{
		return UIHost.Show().Contains("tfLabel: \"" + text + "\"");
	}

	static int Count(string clip)
	{
		return Regex.Matches(UIHost.Show(), Regex.Escape(clip)).Count;
	}

	static bool Live(GameObject mine)
	{
		return mine.GetComponent<BoxCollider>().enabled && mine.GetComponentInChildren<MeshRenderer>().enabled;
	}

	// Drives the player over the line once more: from 240 m to just before the line.
	static void Lap()
	{
		VehicleRaceData race = P.GetComponent<VehicleRaceData>();
		int lap = race.Lap;
		Play.Throttle(1);
		Put(P, 240, 2);
		Play.Frames(1);
		Put(P, Scenes.TrackLength - 4, 2);
		Play.Until(() => race.Lap > lap, 50);
	}

	// The follow camera's preset: its offsets only blend toward it, so it is read from the manager.
	static Data Preset()
	{
		FieldInfo f = typeof(JetSkiCameraManager).GetField("currentCameraData", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Data)f.GetValue(Get<JetSkiCameraManager>("Main Camera"));
	}

	// Moves the destructible's wreck piece (a box under Anim_root) onto the track.
	static void Debris(float distance, float side)
	{
		GameObject.Find("debris").transform.position = Scenes.PointAt(distance, side);
	}

	[Fact]
	public void StartLineStartsReadyGoTheFenceBreaksInSlowMotionAndGoHandsControlOver()
	{
		Play.Boot();
		Play.Click("btPlayStart");
		FiniteStateMachine cam = Get<FiniteStateMachine>("Main Camera");
		Animation fence = Get<Fence>("Fence").anim_root;
		KeyboardInputs keys = P.GetComponent<KeyboardInputs>();
		// The start camera shows the fence while the AI brings the player to the line.
		Assert.Equal((int)JetSkiCameraManager.CamStates.startCameraTwo, cam.State);
		Assert.True(P.GetComponent<VehicleAIBase>().enabled);
		Assert.False(keys.enabled);
		Play.Until(() => cam.State == (int)JetSkiCameraManager.CamStates.follow, 100);
		float crossed = Now;
		Assert.False(Says("READY?"));
		float least = 1f;
		int slow = 0;
		Play.Until(() =>
		{
			least = Mathf.Min(least, Play.Clock.TimeMultiplier);
			slow += Play.Clock.TimeMultiplier < 0.101f ? 1 : 0;
			return Says("READY?");
		}, 300);
		Assert.InRange(Now - crossed, 1.49f, 1.53f);
		// The fence broke: its animation runs at 0.75 and time was held at a tenth for 0.75 s.
		Assert.True(fence.isPlaying);
		Assert.Equal(0.75f, fence["anim_9"].speed);
		Assert.InRange(least, 0.099f, 0.101f);
		Assert.InRange(slow, 36, 40);
		float ready = Now;
		Play.Until(() => keys.enabled, 200);
		Assert.InRange(Now - ready, 1.19f, 1.23f);
		Assert.True(Says("GO!"));
		Assert.False(P.GetComponent<VehicleAIBase>().enabled);
		Assert.Null(GameObject.Find("Fence"));
		Assert.Equal(1f, Play.Clock.TimeMultiplier);
		Play.NoErrors();
	}

	[Fact]
	public void HudShowsTimeSpeedLapsBestLapAndMapMarkers()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		Play.Frames(60);
		VehicleRaceData race = P.GetComponent<VehicleRaceData>();
		Assert.Equal(StringUtils.MillisecondsToTime(race.RaceTime, true), Play.Text("tfTime"));
		Assert.NotEqual("00:00:00", Play.Text("tfTime"));
		// The needle follows the speed (half the km/h, x1.6); the digits ease to it, here coming
		// down from the ramp's turbo.
		Vector3 v = P.GetComponent<Rigidbody>().velocity;
		float kmh = (float)System.Math.Floor(new Vector3(v.x, 0f, v.z).magnitude) * 3.6f * 0.5f;
		MovieClip speedo = Play.Interface.Ingame.getChildByName<MovieClip>("mcSpeedometer");
		Assert.Equal(kmh * 1.6f, speedo.getChildByName<MovieClip>("mcNeedle").rotation, 3);
		Assert.Equal(((int)kmh).ToString(), Play.Text("tfSpeed2") + Play.Text("tfSpeed1"));
		// Four markers on the map, the player's on top where its position maps to.
		MovieClip maps = Play.Interface.Ingame.getChildByName<MovieClip>("mcMaps");
		Assert.Equal(3, Count("(mcCheckOpponentClass)"));
		Assert.Equal(1, Count("(mcCheckPlayerClass)"));
		TrackMap map = Get<TrackMap>("Track");
		MovieClip marker = maps.getChildAt<MovieClip>(maps.numChildren - 1);
		Assert.Equal(Mathf.RoundToInt((P.transform.position.x - map.originX) * map.scale), marker.x);
		Assert.Equal(Mathf.RoundToInt((map.originZ - P.transform.position.z) * map.scale) - 10, marker.y);
		// Laps: none stored, so the first lap is the best; the third brings the final-lap flyer.
		Assert.Equal("1/3", Play.Text("tfLap"));
		Assert.Equal("--:--:--", Play.Text("tfBestLapTime"));
		Lap();
		Assert.Equal("2/3", Play.Text("tfLap"));
		Assert.Equal(race.LastLapTime, Play.Interface.PlayerData.GetCurrentBestLap());
		Assert.Equal(StringUtils.MillisecondsToTime(race.LastLapTime, true), Play.Text("tfBestLapTime"));
		Assert.True(Says("BEST LAP"));
		Assert.False(Says("FINAL LAP!"));
		Lap();
		Assert.Equal("3/3", Play.Text("tfLap"));
		Assert.True(Says("FINAL LAP!"));
		Play.NoErrors();
	}

	[Fact]
	public void PositionShowsTheSuffixOfEachPlace()
	{
		Play.Boot();
		Play.StartRace();
		string[] suffix = { "st", "nd", "rd", "th" };
		for (int i = 0; i < 4; i++)
		{
			Put(GameObject.Find("CPU1"), 40, -2);
			Put(GameObject.Find("CPU2"), 50, -2);
			Put(GameObject.Find("CPU3"), 60, -2);
			Put(P, 65 - i * 10, 2);
			Play.Frames(2);
			Assert.Matches("mcPosition \\[" + suffix[i] + "\\]", UIHost.Show());
		}
		Assert.Equal("4", Play.Text("tfPos"));
	}

	[Fact]
	public void BestLapIsReplacedOnlyByAFasterLap()
	{
		Play.Boot("bl0=float:5");
		Play.StartRace();
		Assert.Equal("00:05:00", Play.Text("tfBestLapTime"));
		Put(P, 40, 2);
		Play.Frames(280);
		Lap();
		Assert.True(P.GetComponent<VehicleRaceData>().LastLapTime > 5f);
		Assert.Equal(5f, Play.Interface.PlayerData.GetCurrentBestLap());
		Assert.Equal("00:05:00", Play.Text("tfBestLapTime"));
		Assert.False(Says("BEST LAP"));
		Lap();
		float lap = P.GetComponent<VehicleRaceData>().LastLapTime;
		Assert.Equal(lap, Play.Interface.PlayerData.GetCurrentBestLap());
		Assert.Equal(StringUtils.MillisecondsToTime(lap, true), Play.Text("tfBestLapTime"));
		Assert.True(Says("BEST LAP"));
	}

	[Fact]
	public void MoneyBonusScoresTwoHundredWhenItsFlyerEndsAndTurboBonusRaisesTractionForAWhile()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		GameObject money = GameObject.Find("Bonus_money");
		Put(P, 40, 2);
		// A computer rider passes through without taking it.
		Put(GameObject.Find("CPU1"), Scenes.MoneyAt - 4, 0);
		Play.Frames(15);
		Assert.True(money.GetComponent<Collider>().enabled);
		Put(P, Scenes.MoneyAt - 5, 0);
		Play.Until(() => Says("200"), 20);
		Assert.False(money.GetComponent<Collider>().enabled);
		Assert.False(money.GetComponent<MeshRenderer>().enabled);
		Assert.Equal("0", Play.Text("tfScore"));
		Play.Until(() => !Says("200"), 110);
		Assert.Equal("200", Play.Text("tfScore"));

		Turbo turbo = P.GetComponent<Turbo>();
		VehiclePhysicsSimple physics = P.GetComponent<VehiclePhysicsSimple>();
		Put(P, Scenes.TurboAt - 5, 0);
		Play.Until(() => turbo.TurboActive, 20);
		float start = Now;
		Assert.Equal(9000f, physics.traction);
		Play.Frames(5);
		Assert.InRange(P.GetComponent<Rigidbody>().velocity.magnitude, 40f, 42f);
		Play.Until(() => !turbo.TurboActive, 120);
		Assert.InRange(Now - start, 1.9f, 1.95f);
		Assert.Equal(6579f, physics.traction);
		Play.NoErrors();
	}

	[Fact]
	public void RampGivesTurboAndCameraPresetsThenAirControlUntilTheLanding()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		PlayerController pc = P.GetComponent<PlayerController>();
		KeyboardInputs keys = P.GetComponent<KeyboardInputs>();
		AirThrottle air = P.GetComponent<AirThrottle>();
		VehicleAIBase ai = P.GetComponent<VehicleAIBase>();
		Put(P, Scenes.RampAt - 8, 0);
		Play.Until(() => pc.IsOnRamp, 20);
		// On the ramp: turbo, the AI steers and the camera takes the ramp preset.
		Assert.True(P.GetComponent<Turbo>().TurboActive);
		Assert.True(ai.enabled);
		Assert.False(keys.enabled);
		Assert.Equal(Data.OnRamp, Preset());
		Play.Until(() => !pc.IsOnRamp, 40);
		// Off its end: air control, the jump preset, turbo over.
		Assert.True(air.enabled);
		Assert.False(keys.enabled);
		Assert.False(ai.enabled);
		Assert.False(P.GetComponent<Turbo>().TurboActive);
		Assert.Equal(Data.StartJump, Preset());
		// The stand-in's ramp lifts nobody, so the test throws the rider up as the ramp would.
		P.transform.position += Vector3.up * 3f;
		P.GetComponent<Rigidbody>().velocity += Vector3.up * 6f;
		Play.Frames(35);
		Assert.Equal(Data.MidRamp, Preset());
		Play.Frames(15);
		Assert.Equal(Data.EndRamp, Preset());
		Assert.True(air.enabled);
		Assert.True(P.GetComponent<PlayerAnimations>().IsJumping);
		Play.Until(() => keys.enabled, 60);
		// Landed: keyboard back, air control off, the normal camera.
		Assert.False(air.enabled);
		Assert.Equal(Data.Normal, Preset());
		Assert.True(P.GetComponent<PlayerAnimations>().IsLanding);
		Play.NoErrors();
	}

	[Fact]
	public void MineKillsThePlayerWhoRespawnsWhereHeDiedBlinkingAndInvulnerable()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		Play.Until(() => Pos(P) > 110f, 60);
		PlayerController pc = P.GetComponent<PlayerController>();
		GameObject mine = GameObject.Find("Mine");
		Put(P, Scenes.MineFieldAt - 1.5f, -13);
		Play.Until(() => pc.IsDead, 5);
		// The mine goes off and hides; the rider dies with his inputs off.
		Assert.False(Live(mine));
		Assert.StartsWith("explosion", mine.GetComponent<AudioSource>().clip.name);
		Assert.True(mine.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(PlayerAnimations.State.Death, P.GetComponent<PlayerAnimations>().FSMState);
		Assert.False(P.GetComponent<KeyboardInputs>().enabled);
		float died = Now;
		float at = Pos(P);
		Play.Throttle(0);
		Play.Until(() => !pc.IsDead, 100);
		Assert.InRange(Now - died, 1.4f, 1.43f);
		Play.Frames(1);
		// Back where he stopped (no respawn point), blinking and invulnerable for 3 s.
		Assert.InRange(Pos(P), at, at + 5);
		Assert.True(pc.IsInvul);
		Assert.True(P.GetComponent<KeyboardInputs>().enabled);
		Renderer body = P.transform.Find("Root/player/char/ROOT").GetComponent<SkinnedMeshRenderer>();
		int hidden = 0;
		Play.Until(() =>
		{
			hidden += body.enabled ? 0 : 1;
			return !pc.IsInvul;
		}, 200);
		Assert.InRange(hidden, 70, 80);
		Assert.True(body.enabled);
		Assert.InRange(Now - died, 4.4f, 4.55f);
		Play.NoErrors();
	}

	[Fact]
	public void MineHasAGraceTimeSparesFarAiRidersAndReturnsOnlyLateAndFar()
	{
		Play.Boot();
		Play.StartRace();
		PlayerController pc = P.GetComponent<PlayerController>();
		GameObject cpu = GameObject.Find("CPU1");
		GameObject mine = GameObject.Find("Mine");
		// Within 3.5 s of the race reset it lets even the player through.
		Assert.True(Now < 3.5f);
		Put(P, Scenes.MineFieldAt - 1.5f, -13);
		Play.Frames(3);
		Assert.False(pc.IsDead);
		Assert.True(Live(mine));
		Play.Until(() => Now > 3.7f, 50);
		// AI riders 16+ m behind the player, or 40 to 100 m ahead, pass; nearer ones set it off.
		float[] playerAt = { 200, 120, 150 };
		for (int i = 0; i < 3; i++)
		{
			Put(P, playerAt[i], 2);
			Play.Frames(1);
			Put(cpu, Scenes.MineFieldAt - 1.5f, -13);
			Play.Frames(3);
			Assert.Equal(i == 2, !Live(mine));
			Assert.Equal(i == 2, cpu.GetComponent<PlayerController>().IsDead);
		}
		// It comes back after 12 s with the player over 200 m away, not before either.
		float gone = Now;
		Put(P, 390, 2);
		Play.Frames(300);
		Assert.False(Live(mine));
		Put(P, 370, 2);
		Play.Until(() => Now - gone > 12.2f, 400);
		Assert.False(Live(mine));
		Put(P, 390, 2);
		Play.Frames(2);
		Assert.True(Live(mine));
		Play.NoErrors();
	}

	[Fact]
	public void DeathRespawnsAtTheNearestPointBehindAsideOfARiderThereAndInvulnerableSurvivesAMine()
	{
		Play.Boot();
		Play.StartRace();
		PlayerController pc = P.GetComponent<PlayerController>();
		VehicleTrackData track = P.GetComponent<VehicleTrackData>();
		Debris(250, 4);
		// Respawn_3 (203 m) is the nearest behind 250 m; Respawn_4 (269 m) is nearer but ahead.
		Put(P, 250, 4);
		Play.Until(() => pc.IsDead, 3);
		Play.Until(() => !pc.IsDead, 100);
		Play.Frames(1);
		Assert.InRange(Pos(P), 203f, 204f);
		Assert.InRange(track.Trasversal, -0.3f, 0.3f);
		// With a rider on the point the spawn moves 5.25 m aside.
		GameObject cpu = GameObject.Find("CPU1");
		Play.Until(() => !pc.IsInvul, 200);
		Put(P, 250, 4);
		Play.Until(() => pc.IsDead, 3);
		Play.Until(() =>
		{
			Put(cpu, 203, 0);
			return !pc.IsDead;
		}, 100);
		Play.Frames(1);
		Assert.InRange(Pos(P), 203f, 204f);
		Assert.InRange(Mathf.Abs(track.Trasversal), 5f, 5.5f);
		// Invulnerable after the respawn: the mine does not kill.
		Assert.True(pc.IsInvul);
		Put(P, Scenes.MineFieldAt - 1.5f, -13);
		Play.Frames(3);
		Assert.False(pc.IsDead);
		Play.NoErrors();
	}

	[Fact]
	public void DestructibleGoesOffWithSlowMotionCameraAndBranchChangeAndItsDebrisKillsUntilRemoveKiller()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		DestructibleObject d = Get<DestructibleObject>("Destructible");
		VehicleAIBase ai = P.GetComponent<VehicleAIBase>();
		PlayerController pc = P.GetComponent<PlayerController>();
		MovieClip map = Play.Interface.Ingame.getChildByName<MovieClip>("mcMaps").getChildAt<MovieClip>(0);
		Transform cam = GameObject.Find("Main Camera").transform;
		Vector3 target = GameObject.Find("Camera_target").transform.position;
		// The intact scenery kills; the player comes back at 203 m and drives into the trigger.
		Debris(Scenes.DestructibleAt + 12, 4);
		Put(P, Scenes.DestructibleAt + 12, 4);
		Play.Until(() => pc.IsDead, 3);
		Assert.Equal(1, map.currentFrame);
		Play.Until(() => d.anim_root["collapse"].speed == 1f, 100);
		Assert.InRange(Pos(P), 203f, 207f);
		// The map shows the other route, the AI drives the player and the camera turns to the wreck.
		Assert.Equal(2, map.currentFrame);
		Assert.True(ai.enabled);
		Play.Frames(70);
		Assert.InRange(Play.Clock.TimeMultiplier, 0.24f, 0.26f);
		Assert.True(Vector3.Dot(cam.forward, (target - cam.position).normalized) > 0.9f);
		// Once its animation calls RemoveKiller the wreck is harmless.
		Assert.False(d.Killer);
		Put(P, Scenes.DestructibleAt + 12, 4);
		Play.Frames(3);
		Assert.False(pc.IsDead);
		// Slow motion over: normal time, the player drives again.
		Play.Until(() => Play.Clock.TimeMultiplier == 1f, 100);
		Assert.False(ai.enabled);
		Play.Frames(30);
		Assert.True(Vector3.Dot(cam.forward, (target - cam.position).normalized) < 0.5f);
		// Every computer rider takes branch 4 at the next branch trigger.
		foreach (string name in new string[] { "CPU1", "CPU2", "CPU3" })
		{
			Put(GameObject.Find(name), Scenes.BranchAt - 3, 0);
			Play.Frames(2);
			Assert.Equal(4, GameObject.Find(name).GetComponent<VehicleTrackData>().branchesMask);
		}
		// Animation events that switch a linked collider off and on again leave it on.
		AnimEvents events = Get<AnimEvents>("Anim_root");
		Collider debris = Get<BoxCollider>("debris");
		events.colliders = new Collider[] { debris };
		events.SendMessage("DisableCollider", "debris");
		Assert.False(debris.enabled);
		events.SendMessage("EnableCollider", "debris");
		Assert.True(debris.enabled);
		Play.NoErrors();
	}

	[Fact]
	public void DestructibleIgnoresComputerRidersAndWaitsForItsActivationLap()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		DestructibleObject d = Get<DestructibleObject>("Destructible");
		d.ActivateAtLap = 2;
		Put(GameObject.Find("CPU1"), Scenes.DestructibleAt - 8, 0);
		Play.Frames(25);
		Assert.Equal(0f, d.anim_root["collapse"].speed);
		Put(P, Scenes.DestructibleAt - 8, 0);
		Play.Frames(25);
		Assert.Equal(0f, d.anim_root["collapse"].speed);
		Lap();
		Put(P, Scenes.DestructibleAt - 8, 0);
		Play.Until(() => d.anim_root["collapse"].speed == 1f, 20);
		Play.NoErrors();
	}

	[Fact]
	public void WaterfallDropsOnThePlayerAndTheWrongWayFlyerHasHysteresis()
	{
		Play.Boot();
		Play.StartRace();
		Play.Throttle(1);
		Put(P, 40, 2);
		Put(GameObject.Find("CPU1"), Scenes.WaterfallAt - 8, 0);
		Play.Frames(25);
		Assert.Equal(0, Count("(mcDropClass)"));
		Put(P, Scenes.WaterfallAt - 8, 0);
		Play.Until(() => Count("(mcDropClass)") > 0, 20);
		Assert.Equal(18, Count("(mcDropClass)"));
		Play.Frames(79);
		Assert.Equal(0, Count("(mcDropClass)"));
		// Turning back shows the flyer; it clears past square to the track, not before.
		Play.Throttle(-1);
		Play.Until(() => Play.Shown("wrongWayFlyier"), 10);
		Play.Throttle(0);
		Play.Frames(1);
		float[] dots = { -0.05f, 0.05f, -0.05f, -0.2f };
		bool[] shown = { true, false, false, true };
		for (int i = 0; i < 4; i++)
		{
			Vector3 t = P.GetComponent<VehicleTrackData>().TokenTangent;
			P.transform.rotation = Quaternion.LookRotation(t) * Quaternion.Euler(0f, (float)System.Math.Acos(dots[i]) * Mathf.Rad2Deg, 0f);
			Play.Frames(2);
			Assert.Equal(shown[i], Play.Shown("wrongWayFlyier"));
		}
		// Quitting with the flyer up leaves the next race without it.
		Play.Click("btQuit");
		Play.Click("btYes");
		Play.Click("btPlayStart");
		Play.Frames(2);
		Assert.False(Play.Shown("wrongWayFlyier"));
		Play.NoErrors();
	}

	[Fact]
	public void AiTractionPullsTowardTheTargetGapExceptInTurbo()
	{
		Play.Boot();
		Play.StartRace();
		GameObject cpu = GameObject.Find("CPU1");
		VehiclePhysicsSimple physics = cpu.GetComponent<VehiclePhysicsSimple>();
		// The target gap runs from 160 m ahead of the player to CPU1's 15 m over the 3 laps:
		// near 160 m here it is about 140 m, with a dead band of 10 m either way.
		Put(P, 20, 2);
		float[] at = { 176, 145, 160 };
		float[] traction = { 5483.75f, 7409.5f, 6579f };
		for (int i = 0; i < 3; i++)
		{
			Put(cpu, at[i], -2);
			Play.Frames(2);
			Assert.Equal(traction[i], physics.traction);
		}
		Put(cpu, Scenes.RampAt - 8, -2);
		Play.Until(() => cpu.GetComponent<Turbo>().TurboActive, 20);
		Play.Frames(3);
		Assert.Equal(9000f, physics.traction);
	}
}
