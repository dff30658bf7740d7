/*
 * Builds the first test chamber and, through Hall.Build at the end, the element hall beside it.
 * Build first sets the layer collision rules, then creates the two portal prefabs and the two hit
 * waves into static fields. It then lays out the room, the portal controller, the player and the
 * test elements. PredefinedPanel and PlayerObject read those static fields, so they must run after
 * the prefabs exist. Elements are linked by passing one object into another's TObject activation
 * list, so a source such as the floor button is built before the door it drives.
 */
using UnityEngine;

/// <summary>
/// A test chamber, as the editor would lay it out: a 20 x 20 room with portal-able walls (layer 8) to the
/// east and north and on the floor, a plain wall to the west, a partition to the south with a door, and
/// the exit behind it. The portal controller, the portal prefabs, the player and the test elements are
/// set up as the scripts look them up.
/// </summary>
public static class Chamber
{
	/// <summary>
	/// Unity layer indices, each below 32. They are used as GameObject.layer values and, shifted,
	/// as mask bits.
	/// </summary>
	public const int Default = 0, Zones = 2, Shadow = 4, Portalable = 8, Clone = 9, Player = 10, Movable = 11;
	public const int Funnel = 12, HardLight = 13, PortalCheckLayer = 14;
	public const int Scanner1 = 15, Scanner2 = 16, Transparency = 18, LaserGlass = 21, AntiGravity = 22;
	/// <summary>
	/// Mask of the surfaces a portal shot fails on: 1 + 512 + 2048 = 2561 for layers 0, 9 and 11.
	/// </summary>
	public const int ShotFailLayers = (1 << Default) | (1 << Clone) | (1 << Movable);

	/// <summary>
	/// Portal and hit-wave prefabs shared by the predefined panels and the player's PortalShoot.
	/// They stay null until Build fills them.
	/// </summary>
	static Transform s_Portal1, s_Portal2, s_HitWaveIn, s_HitWaveOut;

	public static void Build()
	{
		// Portal shadows are for rays only; nothing collides with them.
		for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(Shadow, i, true);
		// A portal may be placed where a funnel or a bridge ends: the check does not meet them.
		Physics.IgnoreLayerCollision(PortalCheckLayer, Funnel, true);
		Physics.IgnoreLayerCollision(PortalCheckLayer, AntiGravity, true);
		Physics.IgnoreLayerCollision(PortalCheckLayer, HardLight, true);
		// These are made before anything that reads them, since PredefinedPanel and PlayerObject
		// copy these fields.
		s_Portal1 = Portal("Portal1");
		s_Portal2 = Portal("Portal2");
		s_HitWaveIn = HitWave("Hit wave in");
		s_HitWaveOut = HitWave("Hit wave out");
		Room();
		PortalController();
		// The player spawns at z -2, between the gun stand at z 1 and the partition at z -6.
		GameObject player = PlayerObject(new Vector3(0, 1, -2));
		GunPickupStand(new Vector3(0, 0, 1));
		CompanionCube("Cube", new Vector3(-4, 0.25f, 2));
		// The button is made first because Door takes it as both its activation and its enabling
		// object.
		GameObject button = FloorButton("Floor button", new Vector3(-5, 0, -3));
		Door("Door", new Vector3(0, 1.5f, -6), button);
		// The exit trigger sits at z -8.5, between the partition at z -6 and the south wall's
		// inner face at z -10, so it lies behind the door.
		GameObject exit = global::Build.Box("Exit", null, new Vector3(0, 1, -8.5f), new Vector3(2, 2, 1), Zones, true);
		exit.AddComponent<NextLevel>();
		Tips(player);
		// Placed 30 m up and pitched 90 degrees, this camera looks straight down over the room.
		GameObject minimap = global::Build.Object("Minimap", null, new Vector3(0, 30, 0), typeof(Camera));
		minimap.transform.rotation = Quaternion.Euler(90, 0, 0);
		minimap.AddComponent<minimap>().maskTexture = new Texture2D(256, 256) { name = "minimap-mask" };
		GameObject panelA = PredefinedPanel("Predefined panel A", new Vector3(-9.85f, 1.6f, 0.5f));
		GameObject panelB = PredefinedPanel("Predefined panel B", new Vector3(-9.85f, 1.6f, 8f));
		// The trigger stands at panel A's z, 4.35 m out from it along x (x -5.5 against -9.85). It
		// is handed panel A only.
		global::Build.Box("Predefined trigger", null, new Vector3(-5.5f, 1, 0.5f), new Vector3(1.5f, 2, 1.5f), Zones, true)
			.AddComponent<PredefinedPortalCreate>().PredefinedPortal = panelA;
		GameObject switcher = Switcher("Switcher", new Vector3(-3, 0, 8));
		// This object sits 3 m above the switcher. Its TObject is non-mechanical, with the
		// switcher as its only activation object.
		GameObject predefinedSwitch = global::Build.Object("Predefined switch", null, new Vector3(-3, 3, 8));
		Element(predefinedSwitch, TObjectKind.TButton, false, switcher);
		// The switch is given both panels, while the trigger above names only panel A.
		predefinedSwitch.AddComponent<PredefinedPortalSwitch>().PredefinedPortals = new[] { panelA, panelB };
		Hall.Build();
	}

	/// <summary>A portal-able panel on the west wall that opens a portal at its centre, facing the room.</summary>
	static GameObject PredefinedPanel(string name, Vector3 position)
	{
		// At 0.3 thick and centred on x -9.85, the panel spans x -10 to -9.7, flush on the west
		// wall's inner face.
		GameObject panel = Wall(name, position, new Vector3(0.3f, 3.2f, 2.4f), Portalable);
		// The handler stands 1.5 m out into the room, with its local up turned to world -x.
		GameObject handler = global::Build.Object("Handler", null, position + new Vector3(1.5f, 0, 0));
		handler.transform.rotation = Quaternion.FromToRotation(Vector3.up, -Vector3.right);
		handler.AddComponent<HandlerIcon>();
		PortalOnSide side = panel.AddComponent<PortalOnSide>();
		side.Handler = handler.transform;
		side.isCentered = true;
		MakingPredefinedPortals maker = panel.AddComponent<MakingPredefinedPortals>();
		maker.Portal1 = s_Portal1;
		maker.Portal2 = s_Portal2;
		maker.HitWaveIn = s_HitWaveIn;
		maker.HitWaveOut = s_HitWaveOut;
		return panel;
	}

	/// <summary>A wall switch: E within reach presses its lever, which runs its animation and its timed
	/// activation.</summary>
	public static GameObject Switcher(string name, Vector3 position)
	{
		GameObject switcher = global::Build.Object(name, null, position);
		Element(switcher, TObjectKind.TSwitcher, true);
		global::Build.Animation(switcher, "Switch_Enabeling", 0.5f, "Switch_Disabeling", 0.5f);
		switcher.AddComponent<TSwitcher>().WaitTime = 2;
		switcher.AddComponent<SwitcherIcon>();
		GameObject lever = global::Build.Box("Lever", switcher.transform, new Vector3(0, 1.2f, 0), new Vector3(0.3f, 0.6f, 0.3f), Default, false);
		lever.tag = "Switcher";
		return switcher;
	}

	public static GameObject Wall(string name, Vector3 center, Vector3 size, int layer)
	{
		GameObject wall = global::Build.Box(name, null, center, size, layer, false);
		// Only portalable walls get the white concrete material; walls on every other layer get
		// the dark metal.
		global::Build.Renderer(wall, layer == Portalable ? "concrete-white" : "metal-dark");
		return wall;
	}

	/// <summary>
	/// The floor top is at y 0 and the ceiling underside at y 6, with the inner wall faces at x ±10
	/// and z ±10. The partitions cover x -10 to -1 and x 1 to 10 from y 0 to 6. The lintel covers x
	/// -1 to 1 from y 3 to 6. Together they leave a 2 by 3 m gap at z -6 for the door.
	/// </summary>
	static void Room()
	{
		Wall("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), Portalable);
		Wall("Ceiling", new Vector3(0, 6.5f, 0), new Vector3(20, 1, 20), Default);
		Wall("Wall East", new Vector3(10.5f, 1, 0), new Vector3(1, 14, 20), Portalable);
		Wall("Wall North", new Vector3(0, 1, 10.5f), new Vector3(20, 14, 1), Portalable);
		Wall("Wall West", new Vector3(-10.5f, 3, 0), new Vector3(1, 8, 20), Default);
		Wall("Wall South", new Vector3(0, 3, -10.5f), new Vector3(20, 8, 1), Default);
		Wall("Partition West", new Vector3(-5.5f, 3, -6), new Vector3(9, 6, 0.4f), Default);
		Wall("Partition East", new Vector3(5.5f, 3, -6), new Vector3(9, 6, 0.4f), Default);
		Wall("Lintel", new Vector3(0, 4.5f, -6), new Vector3(2, 3, 0.4f), Default);
		// Flush on the west wall's inner face: 0.2 thick at x -9.9, it spans x -10 to -9.8.
		Wall("Small panel", new Vector3(-9.9f, 2.5f, 4), new Vector3(0.2f, 1, 1), Portalable);
	}

	static GameObject Sparks(string name)
	{
		// The prefab is built inside the lambda passed to Host.Asset, as with the other asset
		// builders below.
		return Host.Asset(() =>
		{
			GameObject sparks = new GameObject(name, typeof(ParticleEmitter), typeof(Light), typeof(LensFlare));
			sparks.AddComponent<SparksLightOut>();
			return sparks;
		});
	}

	static GameObject SoundObject()
	{
		return Host.Asset(() =>
		{
			GameObject sound = new GameObject("Portal sound", typeof(AudioSource));
			PortalShootSound pss = sound.AddComponent<PortalShootSound>();
			pss.Portal1_Open = new AudioClip("portal1-open", 1f);
			pss.Portal2_Open = new AudioClip("portal2-open", 1f);
			pss.Portal_WasOpened = new AudioClip("portal-was-opened", 1f);
			pss.Portal_InvalidSurface = new AudioClip("portal-invalid-surface", 1f);
			pss.Portal_Destroy = new AudioClip("portal-destroy", 1f);
			pss.Portal_Close = new AudioClip("portal-close", 1f);
			return sound;
		});
	}

	/// <summary>
	/// Tagged PortalController and placed 20 m up, above the ceiling at y 6. Its collision
	/// controller gets one sound prefab and four spark prefabs.
	/// </summary>
	public static void PortalController()
	{
		GameObject pc = new GameObject("PortalController");
		pc.tag = "PortalController";
		pc.transform.position = new Vector3(0, 20, 0);
		PortalColisionController pcc = pc.AddComponent<PortalColisionController>();
		pc.AddComponent<GunPortalMouseController>();
		pcc.SoundObject = SoundObject();
		pcc.Sparks1 = Sparks("Sparks blue");
		pcc.Sparks2 = Sparks("Sparks orange");
		pcc.SparksFw1 = Sparks("Sparks fw blue");
		pcc.SparksFw2 = Sparks("Sparks fw orange");
	}

	static Transform HitWave(string name)
	{
		return Host.Asset(() =>
		{
			GameObject wave = new GameObject(name);
			global::Build.Renderer(wave, "hit-wave");
			wave.AddComponent<HitWave>();
			return wave;
		}).transform;
	}

	/// <summary>
	/// Every zone is a trigger on the Zones layer, parented to the portal; only its collider's
	/// enabled flag changes, taken from on.
	/// </summary>
	static GameObject Zone(string name, Transform portal, Vector3 center, Vector3 size, bool on)
	{
		GameObject zone = global::Build.Box(name, portal, center, size, Zones, true);
		zone.collider.enabled = on;
		return zone;
	}

	/// <summary>A portal prefab: x across, z along its length, y out of the surface it stands on.</summary>
	public static Transform Portal(string tag)
	{
		return Host.Asset(() =>
		{
			// Portal1 gets scanner layer 15 and any other tag gets layer 16, so the two portals'
			// scanners sit on different layers.
			int scannerLayer = tag == "Portal1" ? Scanner1 : Scanner2;
			GameObject p = new GameObject(tag);
			p.tag = tag;
			global::Build.Audio(p, "portal-hum", 2f);
			p.AddComponent<PortalsStuff>();
			p.AddComponent<PortalCare>();
			Transform t = p.transform;
			// The shield is 0.1 thick at y -0.05, so it fills y -0.1 to 0 just behind the surface,
			// on the Shadow layer that Build sets to ignore all collisions.
			global::Build.Box("Shield", t, new Vector3(0, -0.05f, 0), new Vector3(1.3f, 0.1f, 2.3f), Shadow, false);
			// The zones stack along y: the outside zone spans 0 to 1.2 in front, the inside zone
			// -0.8 to 0.1, and the ignore zone -1.8 to -0.8 behind. All three start disabled.
			Zone(" OutsideZone", t, new Vector3(0, 0.6f, 0), new Vector3(1.3f, 1.2f, 2.4f), false).AddComponent<OutsideTriger>();
			GameObject inside = Zone(" InsideZone", t, new Vector3(0, -0.35f, 0), new Vector3(1.3f, 0.9f, 2.4f), false);
			inside.AddComponent<InsideTrigger>();
			inside.AddComponent<PortalGoingThrough>();
			Zone(" IgnoreZone", t, new Vector3(0, -1.3f, 0), new Vector3(1.5f, 1f, 2.6f), false).AddComponent<IgnoreTriger>();
			// HighSpeedZone is the only zone built enabled, and it spans y -1.2 to 1.2 around the
			// surface.
			Zone("HighSpeedZone", t, Vector3.zero, new Vector3(1.5f, 2.4f, 2.6f), true).AddComponent<HighSpeedTrigger>();
			Zone(" ScanerZone", t, Vector3.zero, new Vector3(4f, 3f, 5f), false).AddComponent<ScanerTrigger>();
			global::Build.Object(" ScanerIn", t, Vector3.zero, typeof(ScanerScript)).layer = scannerLayer;
			global::Build.Object(" ScanerOut", t, Vector3.zero).layer = scannerLayer;
			// Edge markers sit at the rim of the 1.3 by 2.4 opening, at x ±0.65 and z ±1.2, each
			// with its local up turned outward from the centre.
			Transform panels = global::Build.Object("BlockPanels", t, Vector3.zero).transform;
			global::Build.Object("Left", panels, new Vector3(-0.65f, 0, 0)).transform.localRotation = Quaternion.FromToRotation(Vector3.up, -Vector3.right);
			global::Build.Object("Right", panels, new Vector3(0.65f, 0, 0)).transform.localRotation = Quaternion.FromToRotation(Vector3.up, Vector3.right);
			global::Build.Object("Top", panels, new Vector3(0, 0, 1.2f)).transform.localRotation = Quaternion.FromToRotation(Vector3.up, Vector3.forward);
			global::Build.Object("Bottom", panels, new Vector3(0, 0, -1.2f)).transform.localRotation = Quaternion.FromToRotation(Vector3.up, -Vector3.forward);
			GameObject image = global::Build.Object("Image", t, Vector3.zero);
			global::Build.Renderer(image, "portal-surface");
			if (tag == "Portal1") image.AddComponent<ClipObject_Portal1>(); else image.AddComponent<ClipObject_Portal2>();
			GameObject active = global::Build.Object("Active", image.transform, Vector3.zero);
			global::Build.Renderer(active, "portal-view");
			active.AddComponent<PortalView>();
			// Offset 0.3 up, the 0.6 deep box fills y 0 to 0.6 in front of the image, on the
			// Transparency layer.
			GameObject transparency = global::Build.Box("Transparency", image.transform, Vector3.zero, new Vector3(1.3f, 0.6f, 2.4f), Transparency, true);
			((BoxCollider)transparency.collider).center = new Vector3(0, 0.3f, 0);
			transparency.AddComponent<TransparencyCotroller>();
			GameObject surface = global::Build.Object("Surface", t, Vector3.zero);
			global::Build.Renderer(surface, "portal-glow");
			surface.AddComponent<PortalAppear>();
			GameObject frame = global::Build.Object("Frame", t, Vector3.zero);
			global::Build.Renderer(frame, "portal-frame");
			frame.AddComponent<FrameAppear>();
			return p;
		}).transform;
	}

	static Transform PortalCheck(GameObject sound)
	{
		return Host.Asset(() =>
		{
			// The check is a 0.2 m trigger cube. Its kinematic, gravity-free Rigidbody lets Unity
			// report its trigger contacts without physics moving it.
			GameObject check = global::Build.Box("Portal check", null, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), PortalCheckLayer, true);
			Rigidbody body = check.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			check.AddComponent<PortalPlacementCheck>().SoundObject = sound;
			return check;
		}).transform;
	}

	public static GameObject PlayerObject(Vector3 position)
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.layer = Player;
		player.transform.position = position;
		// The capsule is 1.8 tall and 0.6 across. The eyes sit 0.5 above its centre, at y 1.5 for
		// a spawn height of 1.
		CharacterController cc = player.AddComponent<CharacterController>();
		cc.radius = 0.3f;
		cc.height = 1.8f;
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		global::Build.Audio(player, "step", 0.3f);

		// A trigger box of 0.7 by 1.9 by 0.7, a little larger than the capsule, on the Zones
		// layer.
		GameObject playerBody = global::Build.Box("PlayerBody", player.transform, Vector3.zero, new Vector3(0.7f, 1.9f, 0.7f), Zones, true);
		playerBody.AddComponent<FpsBodyKeeper>();
		GameObject eyes = global::Build.Object("PlayerEyes", player.transform, new Vector3(0, 0.5f, 0), typeof(Camera));
		eyes.tag = "MainCamera";
		FadeInOut fade = eyes.AddComponent<FadeInOut>();
		fade.FadeTexture = new Texture2D(1, 1) { name = "black" };
		global::Build.Object("Glasses", eyes.transform, Vector3.zero);
		// Eyes carries Glasses, GunCamera and Hands. Hands nests GunHolder, then Gun, then
		// GunModel, all at the hand's offset.
		GameObject gunCamera = global::Build.Object("GunCamera", eyes.transform, Vector3.zero, typeof(Camera));
		GameObject hands = global::Build.Object("Hands", eyes.transform, new Vector3(-0.25f, -0.06f, -0.4f));
		GameObject holder = global::Build.Object("GunHolder", hands.transform, Vector3.zero);
		GameObject gun = global::Build.Object("Gun", holder.transform, Vector3.zero);
		GameObject model = global::Build.Object("GunModel", gun.transform, Vector3.zero);
		global::Build.Animation(model, "closed", 0.1f, "opening", 1.0f, "closing", 0.5f, "idle", 2f, "fire", 0.3f);
		global::Build.Renderer(model, "gun-chrome");
		model.AddComponent<RenderCubeMap>();
		GameObject gunSound = global::Build.Object("GunSound", player.transform, Vector3.zero);
		global::Build.Audio(gunSound, "gun-power-up", 1f);

		// The walker takes references to every part built above, so those objects must exist
		// before it is wired.
		FpsWalker walker = player.AddComponent<FpsWalker>();
		walker.Body = playerBody;
		walker.Eyes = eyes;
		walker.GunCamera = gunCamera;
		walker.Hands = hands;
		walker.GunModel = model;
		walker.Gun = gun;
		walker.GunHolder = holder;
		walker.GunSound = gunSound;
		walker.GunCursor = Host.Asset(() => new GameObject("Gun cursor", typeof(GUITexture)));
		// Both portal colours start off. The gun stand's GunPickup carries AllowGreen and AllowRed
		// set to true.
		walker.AllowGreenPortal = false;
		walker.AllowRedPortal = false;
		walker.Gun_shoot_red = new AudioClip("gun-shoot-red", 0.5f);
		walker.Gun_shoot_green = new AudioClip("gun-shoot-green", 0.5f);
		walker.land = new AudioClip("land", 0.3f);
		walker.jump = new AudioClip("jump", 0.3f);
		// All four step fields share one AudioClip instance.
		walker.step_1 = walker.step_2 = walker.step_3 = walker.step_4 = new AudioClip("step", 0.3f);

		PortalShoot shoot = player.AddComponent<PortalShoot>();
		shoot.mainCamera = eyes.camera;
		shoot.Portal1 = s_Portal1;
		shoot.Portal2 = s_Portal2;
		// The check is handed the result of a separate SoundObject call, not the one given to the
		// controller.
		shoot.PortalCheck = PortalCheck(SoundObject());
		shoot.HitWaveIn = s_HitWaveIn;
		shoot.HitWaveOut = s_HitWaveOut;
		// Shots land on layer 8 only (mask 256) and fail on ShotFailLayers.
		shoot.layerMask = 1 << Portalable;
		shoot.layerMaskFail = ShotFailLayers;
		player.AddComponent<FPSDragObject>();
		// Pushes only movables: 1 << 11 = 2048.
		player.AddComponent<PushBodies>().pushLayers = 1 << Movable;
		player.AddComponent<MagnetoFPS>();
		player.AddComponent<FpsIcon>();
		return player;
	}

	static void GunPickupStand(Vector3 position)
	{
		// The stand's trigger is 2 m tall and raised 1 m, so its base sits on the floor at y 0.
		GameObject stand = global::Build.Box("Gun pickup", null, position + new Vector3(0, 1, 0), new Vector3(1, 2, 1), Zones, true);
		GunPickup pickup = stand.AddComponent<GunPickup>();
		pickup.GunModel = global::Build.Object("Gun on stand", stand.transform, Vector3.zero);
		global::Build.Renderer(pickup.GunModel, "gun-chrome");
		pickup.GunModel.AddComponent<RotateObject>();
		pickup.GunModel.AddComponent<RenderCubeMapOnce>();
		pickup.AllowGreen = true;
		pickup.AllowRed = true;
	}

	public static GameObject CompanionCube(string name, Vector3 position)
	{
		// With a half-size of 0.25, a cube at y 0.25 rests on the floor top at y 0.
		GameObject cube = global::Build.Box(name, null, position, new Vector3(0.5f, 0.5f, 0.5f), Movable, false);
		cube.tag = "Cube";
		global::Build.Renderer(cube, "companion-cube");
		cube.AddComponent<Rigidbody>();
		cube.AddComponent<DragObject>().FreeRotation = false;
		cube.AddComponent<MagnetoObject>();
		cube.AddComponent<ObjectAntiGravity>();
		cube.AddComponent<ShakeObject>();
		cube.AddComponent<SpeedLimiter>();
		cube.AddComponent<CubeIcon>();
		// The Keeper trigger is 0.05 wider than the solid cube on every axis.
		global::Build.Box("Keeper", cube.transform, Vector3.zero, new Vector3(0.55f, 0.55f, 0.55f), Zones, true).AddComponent<ObjectKeeper>();
		return cube;
	}

	/// <summary>
	/// Adds and fills the TObject that every element carries. With no activation objects, params
	/// gives an empty array, never null.
	/// </summary>
	public static TObject Element(GameObject go, TObjectKind kind, bool mechanical, params GameObject[] activation)
	{
		TObject t = go.AddComponent<TObject>();
		t.Type = kind;
		t.Name = go.name;
		t.UseMechanicActivation = mechanical;
		t.ActivationObjects = activation;
		return t;
	}

	/// <summary>A floor button: its cap sinks along its local z, which points up.</summary>
	public static GameObject FloorButton(string name, Vector3 position)
	{
		GameObject button = global::Build.Object(name, null, position);
		// Euler(-90, 0, 0) turns local z to world up, so the cap offset and both zones along z
		// stack upward.
		button.transform.rotation = Quaternion.Euler(-90, 0, 0);
		TObject t = Element(button, TObjectKind.TButton, true);
		// The two path pieces lie 2 and 3 m along +x from the button, 0.01 above its base.
		t.VisibleActivationPath = new[] { PathPiece("Path", position + new Vector3(2, 0.01f, 0), "mtrPath"), PathPiece("Path header", position + new Vector3(3, 0.01f, 0), "mtrPathHeader") };
		TButton tb = button.AddComponent<TButton>();
		tb.Button = global::Build.Object("Cap", button.transform, new Vector3(0, 0, 0.03f)).transform;
		GameObject baseObject = global::Build.Object("Base", button.transform, Vector3.zero);
		global::Build.Renderer(baseObject, "button-metal", "button-light");
		tb.Base = baseObject.transform;
		// The player zone reaches 1 m above the button and the cube zone 0.6 m; only the first
		// sets PlayerMode.
		global::Build.Box("Player zone", button.transform, new Vector3(0, 0, 0.5f), new Vector3(1.2f, 1.2f, 1f), Zones, true).AddComponent<TButtonPlayerZoneTrigger>().PlayerMode = true;
		global::Build.Box("Cube zone", button.transform, new Vector3(0, 0, 0.3f), new Vector3(1.2f, 1.2f, 0.6f), Zones, true).AddComponent<TButtonPlayerZoneTrigger>();
		button.AddComponent<FloorButtonIcon>();
		return button;
	}

	static GameObject PathPiece(string name, Vector3 position, string material)
	{
		GameObject piece = global::Build.Object(name, null, position);
		global::Build.Renderer(piece, material);
		return piece;
	}

	/// <summary>A door across a 2 m gap: its local y runs across the gap, so the leaves slide apart.</summary>
	public static GameObject Door(string name, Vector3 position, params GameObject[] activation)
	{
		GameObject door = global::Build.Object(name, null, position);
		// Rotating 90 degrees about z turns local x to world up and local y to world -x.
		door.transform.rotation = Quaternion.Euler(0, 0, 90);
		TObject t = Element(door, TObjectKind.TButton, false, activation);
		// A door that needs no mechanic opens whenever it is enabled, so what activates it enables it too.
		if (activation.Length > 0)
		{
			t.EnabelingObjects = activation;
			t.Enable = false;
			t.EnableOnce = false;
		}
		TDoor td = door.AddComponent<TDoor>();
		GameObject baseObject = global::Build.Object("Base", door.transform, Vector3.zero);
		global::Build.Renderer(baseObject, "door-frame", "door-light");
		td.Base = baseObject.transform;
		// Each leaf is 3 along local x (world height) and 1 along local y. Centres at local y ±0.5
		// put the leaves at world x ∓0.5. Together they close x -1 to 1, and y 0 to 3 about the
		// door's y of 1.5.
		GameObject left = global::Build.Box("Left leaf", door.transform, Vector3.zero, new Vector3(3, 1, 0.2f), Default, false);
		((BoxCollider)left.collider).center = new Vector3(0, 0.5f, 0);
		GameObject right = global::Build.Box("Right leaf", door.transform, Vector3.zero, new Vector3(3, 1, 0.2f), Default, false);
		((BoxCollider)right.collider).center = new Vector3(0, -0.5f, 0);
		td.LeftDoor = left.transform;
		td.RightDoor = right.transform;
		// The front zone at local z 1.2 lands at world z -4.8, on the room side. The back zone at
		// z -7.2 is on the exit side.
		global::Build.Box("Front zone", door.transform, new Vector3(0, 0, 1.2f), new Vector3(3, 2, 2), Zones, true).AddComponent<TDoorZoneFront>();
		global::Build.Box("Back zone", door.transform, new Vector3(0, 0, -1.2f), new Vector3(3, 2, 2), Zones, true).AddComponent<TDoorZoneBack>();
		return door;
	}

	/// <summary>Four control tips over the screen, and the two places that unlock the third and fourth.</summary>
	static void Tips(GameObject player)
	{
		TipController tips = player.AddComponent<TipController>();
		tips.tips = new GUITexture[4];
		for (int i = 0; i < 4; i++)
		{
			// A GUITexture reads its position in viewport coordinates, so each tip is centred
			// across the screen at 20% up. Alpha 0 makes it start invisible.
			GUITexture tip = global::Build.Object("Tip " + (i + 1), null, new Vector3(0.5f, 0.2f, 0), typeof(GUITexture)).GetComponent<GUITexture>();
			tip.color = new Color(0.5f, 0.5f, 0.5f, 0f);
			tips.tips[i] = tip;
		}
		// This zone is on the Player layer (10), while the next one is on Zones.
		global::Build.Box("Tip zone carry", null, new Vector3(-7, 1, 6), new Vector3(2, 2, 2), Player, true);
		global::Build.Box("Tip zone slow motion", null, new Vector3(-7, 1, -3.5f), new Vector3(2, 2, 2), Zones, true);
	}
}
