// The start: builds the scenes the Unity engine would load, as the host's part.
using System.Reflection;
using UnityEngine;

/// <summary>
/// The boot scene (the kept managers and the interface) and one level scene used for every level
/// name: a circular track on flat water with the player, three computer riders and the track's
/// props placed along it. Art and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
	// The track: a circle of this radius around the origin at water height 0, driven
	// anticlockwise seen from above, starting at (Radius, 0, 0).
	public const float Radius = 64f;
	public const int TrackPoints = 64;

	// Distances along the track (metres from points[0]) where the level's things stand. GO comes
	// near 90 m on the first lap, so the bonuses lie beyond it.
	public const float StartGrid = -8f;
	public const float StartLine = 12f;
	public const float FenceAt = 25f;
	public const float RampAt = 100f;
	public const float MoneyAt = 130f;
	public const float MineFieldAt = 175f;
	public const float DestructibleAt = 215f;
	public const float WaterfallAt = 260f;
	public const float TurboAt = 295f;
	public const float BranchAt = 335f;
	public const float CheatPosAt = 365f;

	// Side offsets at the start (positive is outward); the player is among the riders.
	public static readonly string[] RiderNames = { "CPU1", "CPU2", "Player", "CPU3" };
	public static readonly float[] RiderSides = { -6f, -2f, 2f, 6f };

	public static float TrackLength { get { return 2f * Mathf.PI * Radius; } }

	public static void Start()
	{
		foreach (string name in JetSkiInterface.LevelNames)
		{
			EngineHost.RegisterLevel(name, BuildLevel);
		}
		EngineHost.LoadBootScene(BuildBoot);
	}

	/// <summary>The point at a distance along the track, moved sideways (positive is outward).</summary>
	public static Vector3 PointAt(float distance, float side)
	{
		float a = distance / Radius;
		return new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * (Radius + side);
	}

	public static Vector3 TangentAt(float distance)
	{
		float a = distance / Radius;
		return new Vector3(-Mathf.Sin(a), 0f, Mathf.Cos(a));
	}

	public static void BuildBoot()
	{
		GameObject managers = Make("Managers", null, Vector3.zero);
		Object.DontDestroyOnLoad(managers);
		managers.AddComponent<TimeManager>();
		managers.AddComponent<SoundsManager>();

		GameObject gameManagers = Make("GameManagers", managers.transform, Vector3.zero);
		gameManagers.tag = "GameManagers";
		JetSkiGameManager gameManager = gameManagers.AddComponent<JetSkiGameManager>();
		gameManager.fxWaterSplash = Make("fx_water_splash", managers.transform, Vector3.zero);
		gameManager.fxExplosion = Make("fx_explosion", managers.transform, Vector3.zero);
		gameManager.fxWaterSplash.SetActive(false);
		gameManager.fxExplosion.SetActive(false);
		Fill(gameManagers.AddComponent<JetSkiSoundsManager>());
		gameManagers.AddComponent<CheatsManager>();
		gameManagers.AddComponent<StartSequenceManager>();
		gameManagers.AddComponent<NorronorAPIManager>();

		GameObject ui = Make("Interface", managers.transform, Vector3.zero);
		ui.tag = "Interface";
		ui.AddComponent<JetSkiInterface>();
	}

	public static void BuildLevel()
	{
		GameObject level = Make("Level", null, Vector3.zero);
		Transform root = level.transform;
		level.AddComponent<LevelRoot>();
		RacingManager racing = level.AddComponent<RacingManager>();
		level.AddComponent<VehiclesManager>();

		GameObject trackObject = Make("Track", root, Vector3.zero);
		Track track = trackObject.AddComponent<Track>();
		track.points = new Vector3[TrackPoints];
		for (int i = 0; i < TrackPoints; i++)
		{
			track.points[i] = PointAt(i * TrackLength / TrackPoints, 0f);
		}
		TrackMap map = trackObject.AddComponent<TrackMap>();
		map.originX = -Radius - 10f;
		map.originZ = -Radius - 10f;
		racing.laps = 3;
		racing.track = track;

		Make("Ocean", root, Vector3.zero).AddComponent<Ocean>();

		GameObject player = null;
		for (int i = 0; i < RiderNames.Length; i++)
		{
			GameObject rider = Rider(RiderNames[i], root, RiderSides[i]);
			if (rider.tag == "Player")
			{
				player = rider;
			}
		}
		BuildCamera(root, player);

		// The fence the riders break through, and before it the start line; both go at GO (the
		// fence is turned off) and come back with the start page.
		GameObject fence = Place("Fence", root, FenceAt, 0f);
		fence.tag = "Fence";
		Zone(Place("Start_line", fence.transform, StartLine, 0f), 30f, 4f, true).gameObject.AddComponent<FenceTriggerPlayer>();
		GameObject fenceAnim = Make("Fence_anim", fence.transform, Vector3.zero);
		fence.AddComponent<Fence>().anim_root = Anim(fenceAnim, "anim_9");
		Zone(Make("Fence_trigger", fence.transform, Vector3.zero), 30f, 4f, true).gameObject.AddComponent<FenceTrigger>();

		GameObject respawns = Make("Respawn_points", root, Vector3.zero);
		for (int i = 0; i < 6; i++)
		{
			GameObject point = Place("Respawn_" + i, respawns.transform, 5f + i * 66f, 0f);
			point.AddComponent<VehicleTrackData>();
			point.AddComponent<RespawnPoint>();
		}

		BonusAt("Bonus_money", root, MoneyAt, Bonus.BonusType.Money);
		BonusAt("Bonus_turbo", root, TurboAt, Bonus.BonusType.Turbo);

		GameObject ramp = Place("Ramp", root, RampAt, 0f);
		ramp.AddComponent<Ramp>();
		Zone(ramp, 30f, 10f, true).gameObject.AddComponent<RampTrigger>();
		Zone(Make("ramp_collider", ramp.transform, Vector3.zero), 30f, 1f, false).gameObject.AddComponent<RampCollider>();

		// The mine floats beside the riders' lanes, inside the field.
		GameObject field = Place("Mine_field", root, MineFieldAt, 0f);
		Zone(field, 34f, 40f, true).gameObject.AddComponent<MineField>();
		GameObject mine = Make("Mine", field.transform, new Vector3(-13f, 0f, 0f));
		mine.AddComponent<BoxCollider>().isTrigger = true;
		mine.AddComponent<Rigidbody>().useGravity = true;
		mine.AddComponent<Buoyancy>();
		mine.AddComponent<VehicleTrackData>();
		mine.AddComponent<AudioSource>();
		Fill(mine.AddComponent<Mine>());
		Make("mine_mesh", mine.transform, Vector3.zero).AddComponent<MeshRenderer>();

		BuildDestructible(root, player);

		Zone(Place("Waterfall", root, WaterfallAt, 0f), 30f, 8f, true).gameObject.AddComponent<Waterfall>();
		Zone(Place("Branch_trigger", root, BranchAt, 0f), 30f, 10f, true).gameObject.AddComponent<BranchTrigger>();
		Place("CheatPos", root, CheatPosAt, 0f);
	}

	static void BuildCamera(Transform root, GameObject player)
	{
		GameObject cam = Make("Main Camera", root, PointAt(StartGrid - 10f, 0f) + Vector3.up * 3f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		FollowVehicleClassic follow = cam.AddComponent<FollowVehicleClassic>();
		follow.vehicle = player;
		follow.sourceOffset = new Vector3(0f, 2.5f, -7f);
		follow.targetOffset = new Vector3(0f, 0.5f, 6f);
		cam.AddComponent<JetSkiCameraManager>().playerRef = player;
		FiniteStateMachine fsm = cam.AddComponent<FiniteStateMachine>();
		fsm.stateNames = new string[] { "FollowVehicleClassic", "TopCam", "EndCamera", "StartCamera", "StartCameraTwo" };
		fsm.startState = 3;
		cam.AddComponent<CameraInterpolator>();
		// Offsets in the fence's space: first a wide view from beyond it, then one from the side.
		StartCamera start = cam.AddComponent<StartCamera>();
		start.sourceOffset = new Vector3(6f, 5f, 18f);
		start.targetOffset = new Vector3(0f, 0f, -25f);
		start.sourceOffsetTwo = new Vector3(-14f, 3f, 4f);
		start.targetOffsetTwo = new Vector3(0f, 1f, -15f);
		cam.AddComponent<EndCamera>().vehicle = player;
		cam.AddComponent<TopCam>().vehicle = player;
		cam.AddComponent<DestructionCamera>();
		cam.AddComponent<InterpolatedTimeEffects>();
		cam.AddComponent<WaterPostEffect>().waterCompositionMaterial = new Material("WaterComposition");
	}

	static GameObject Rider(string name, Transform root, float side)
	{
		bool human = name == "Player";
		GameObject go = Place(name, root, StartGrid, side);
		if (human)
		{
			go.tag = "Player";
		}
		go.AddComponent<Rigidbody>().useGravity = true;
		go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 2.6f);
		go.AddComponent<VehiclePhysicsSimple>();
		go.AddComponent<VehicleRaceData>();
		go.AddComponent<VehicleTrackData>();
		GameObject sensor = Make("Sensor", go.transform, Vector3.zero);
		SphereCollider sphere = sensor.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 20f;
		sensor.AddComponent<AISensor>();
		// The AI drives every rider until GO; the human's own inputs start off.
		go.AddComponent<VehicleAIBase>();
		if (human)
		{
			go.AddComponent<KeyboardInputs>().enabled = false;
			go.AddComponent<AirThrottle>().enabled = false;
		}
		go.AddComponent<Buoyancy>();
		go.AddComponent<ResetToTrack>();

		// The rider's model: the paths PlayerController and PlayerAnimations look up.
		GameObject model = Make("player", Make("Root", go.transform, Vector3.zero).transform, Vector3.zero);
		Animation anim = Anim(model, "idle");
		foreach (string clip in new string[] { "turn", "rampCharge", "jump", "land", "death", "groundHit" })
		{
			anim.AddClip(Clip(clip), clip);
		}
		Transform bone = Make("ROOT", Make("char", model.transform, Vector3.zero).transform, Vector3.zero).transform;
		bone.gameObject.AddComponent<SkinnedMeshRenderer>();
		foreach (string part in new string[] { "pelvis", "spine1", "spine2", "spine3", "neck", "head", "helmet" })
		{
			bone = Make(part, bone, Vector3.zero).transform;
		}
		bone.gameObject.AddComponent<MeshRenderer>();
		Make("boat", Make("sky_jet", model.transform, Vector3.zero).transform, Vector3.zero).AddComponent<MeshRenderer>();

		Fill(go.AddComponent<PlayerController>());
		go.AddComponent<PlayerAnimations>();
		Fill(go.AddComponent<JetSkiPlayerSounds>());
		go.AddComponent<JetSkiPlayerInterface>().isHumanPlayer = human;
		go.AddComponent<TrackMapMarker>();
		go.AddComponent<Turbo>().turboTraction = 9000f;
		Fill(go.AddComponent<RampEvents>());
		if (!human)
		{
			// The balancer keeps each computer rider near the player: CPU1 ends a little ahead, the
			// others behind, so full throttle places second and a slow player comes fourth.
			AIBalancer balancer = go.AddComponent<AIBalancer>();
			balancer.EndTargetDeltaTrackPos = name == "CPU1" ? 15f : name == "CPU2" ? -25f : -45f;
		}
		return go;
	}

	static void BuildDestructible(Transform root, GameObject player)
	{
		GameObject go = Place("Destructible", root, DestructibleAt, 0f);
		Make("Camera_target", go.transform, new Vector3(-16f, 3f, 12f));
		Zone(Make("Destruction_trigger", go.transform, Vector3.zero), 30f, 8f, true).gameObject.AddComponent<DestructionTrigger>();

		// Its animation: the explosion plays early, and the wreck stops killing soon after.
		GameObject animRoot = Make("Anim_root", go.transform, new Vector3(-16f, 0f, 12f));
		Animation anim = Anim(animRoot, "collapse");
		AnimationEvent emit = new AnimationEvent();
		emit.time = 0.1f;
		emit.functionName = "PlayEmitter";
		emit.stringParameter = "explosion_fx";
		anim.clip.AddEvent(emit);
		AnimationEvent safe = new AnimationEvent();
		safe.time = 0.5f;
		safe.functionName = "RemoveKiller";
		anim.clip.AddEvent(safe);
		// A piece of the wreck: it kills riders who hit it until RemoveKiller.
		Make("debris", animRoot.transform, Vector3.zero).AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		AnimEvents events = animRoot.AddComponent<AnimEvents>();
		events.emitters = new ParticleSystem[] { Make("explosion_fx", animRoot.transform, Vector3.zero).AddComponent<ParticleSystem>() };
		AudioSource audio = Make("explosion_fx_audio", animRoot.transform, Vector3.zero).AddComponent<AudioSource>();
		audio.clip = new AudioClip("explosion", 1f);
		events.audioSources = new AudioSource[] { audio };
		events.colliders = new Collider[0];

		DestructibleObject destructible = go.AddComponent<DestructibleObject>();
		destructible.playerRef = player;
		destructible.anim_root = anim;
		destructible.branchMaskAI = new int[] { 4 };
		destructible.ActivateAtLap = 0;
		destructible.deactivateGameObjects = new GameObject[0];
		destructible.activateGameObjects = new GameObject[0];
	}

	static void BonusAt(string name, Transform root, float distance, Bonus.BonusType type)
	{
		GameObject go = Place(name, root, distance, 0f);
		Zone(go, 12f, 4f, true);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Bonus>().type = type;
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	/// <summary>An object on the track, facing along it (its local x points outward).</summary>
	static GameObject Place(string name, Transform parent, float distance, float side)
	{
		GameObject go = Make(name, parent, Vector3.zero);
		go.transform.position = PointAt(distance, side);
		go.transform.rotation = Quaternion.LookRotation(TangentAt(distance));
		return go;
	}

	/// <summary>
	/// A box across the track, 6 high. Colliders ignore rotation here, so the world-aligned size
	/// is made from the object's heading.
	/// </summary>
	static BoxCollider Zone(GameObject go, float width, float length, bool trigger)
	{
		Vector3 f = go.transform.forward;
		float x = Mathf.Abs(f.x) * length + Mathf.Abs(f.z) * width;
		float z = Mathf.Abs(f.z) * length + Mathf.Abs(f.x) * width;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, 6f, z);
		box.isTrigger = trigger;
		return box;
	}

	static AnimationClip Clip(string name)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = 1f;
		return clip;
	}

	/// <summary>An Animation whose default clip is a blank one of that name.</summary>
	static Animation Anim(GameObject go, string clipName)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.clip = Clip(clipName);
		return anim;
	}

	/// <summary>
	/// Sets what a scene would give a component's public fields: a blank clip for each AudioClip,
	/// three for each AudioClip array, and a blank child object with a ParticleSystem for each
	/// ParticleSystem.
	/// </summary>
	static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields())
		{
			if (f.FieldType == typeof(AudioClip))
			{
				f.SetValue(c, new AudioClip(f.Name, 1f));
			}
			else if (f.FieldType == typeof(AudioClip[]))
			{
				f.SetValue(c, new AudioClip[] { new AudioClip(f.Name + "1", 1f), new AudioClip(f.Name + "2", 1f), new AudioClip(f.Name + "3", 1f) });
			}
			else if (f.FieldType == typeof(ParticleSystem))
			{
				f.SetValue(c, Make(f.Name, c.transform, Vector3.zero).AddComponent<ParticleSystem>());
			}
		}
	}
}
