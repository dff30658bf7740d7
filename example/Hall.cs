/*
 * Builds the element hall east of the chamber and wires each element's TObject to its source.
 * Floor buttons and wall switches made by Chamber are passed in as activation objects. The laser,
 * funnels and bridge cast rays against the Surfaces mask (1 + 16 + 256 = 273), so they stop at
 * walls, floors and portal shadows. The generated cube prefabs are registered as resources before
 * the dispensers are built.
 */
using UnityEngine;
using B = Build;

/// <summary>
/// The element hall beside the chamber (x 22 to 42): jump pads, platforms, the cube dispenser and the
/// fizzlers, a laser with its acceptors and a laser cube, anti-gravity funnels, a hard-light bridge and
/// the moving map parts, each wired through its TObject to what drives it.
/// </summary>
public static class Hall
{
	/// <summary>
	/// Aliases of Chamber's layer numbers, so both builders share one numbering.
	/// </summary>
	const int Default = Chamber.Default, Zones = Chamber.Zones, Portalable = Chamber.Portalable, Movable = Chamber.Movable;
	/// <summary>Walls, floors and portal shadows: what beams and funnels stop at.</summary>
	const int Surfaces = (1 << Default) | (1 << Chamber.Shadow) | (1 << Portalable);

	public static void Build()
	{
		// The hall floor spans x 22 to 42 and z -10 to 10, with its top at y 0. Its west wall
		// fills x 21 to 22, beside the chamber's east wall at x 10 to 11.
		Chamber.Wall("Hall floor", new Vector3(32, -0.5f, 0), new Vector3(20, 1, 20), Portalable);
		Chamber.Wall("Hall ceiling", new Vector3(32, 8.5f, 0), new Vector3(20, 1, 20), Portalable);
		Chamber.Wall("Hall wall west", new Vector3(21.5f, 4, 0), new Vector3(1, 8, 20), Default);
		Chamber.Wall("Hall wall east", new Vector3(42.5f, 3, 0), new Vector3(1, 12, 20), Portalable);
		Chamber.Wall("Hall wall north", new Vector3(32, 4, 10.5f), new Vector3(20, 8, 1), Default);
		Chamber.Wall("Hall wall south", new Vector3(32, 4, -10.5f), new Vector3(20, 8, 1), Default);

		// The second pad starts with its TObject inactive.
		JumpPad("Jump pad", new Vector3(25, 0, -6), true);
		JumpPad("Jump pad off", new Vector3(25, 0, -2), false);
		// Without a button, this platform shuttles between y 0.1 and y 3. The lift is given the
		// button 1.5 m west of it, so it stands only at its low or high point.
		Platform("Platform", new Vector3(29, 0.1f, -8), new Vector3(29, 3, -8), null);
		GameObject liftButton = Chamber.FloorButton("Lift button", new Vector3(31.5f, 0, -3));
		Platform("Lift", new Vector3(33, 0.1f, -3), new Vector3(33, 2, -3), liftButton);
		GameObject dispenserSwitch = Chamber.Switcher("Dispenser switch", new Vector3(36, 0, -9.5f));
		// Both prefabs are registered under these resource paths before either dispenser exists.
		Host.RegisterResource("FirstOrderGenerated/pfbCompanionCube", GeneratedCube("Companion cube", false));
		Host.RegisterResource("FirstOrderGenerated/pfbLaserCube", GeneratedCube("Laser cube", true));
		// One dispenser replaces its cube when switched, the other makes a new one when its cube is fizzled.
		Dispenser("Dispenser", new Vector3(37, 3, -7), dispenserSwitch).DestroyOnGenerateNew = true;
		// Both dispensers set GenerateObjectKind to TCube and generate on start; only the first
		// has the switch as an activation object.
		Dispenser("Dispenser B", new Vector3(40, 3, -8), null).GenerateAutomaticallyOnDestroy = true;
		Fizzler("Fizzler", new Vector3(39.5f, 1.5f, -4), false);
		Fizzler("Deadly fizzler", new Vector3(40.5f, 1.5f, 8), true);

		// Low enough that a laser cube standing on the floor takes the beam.
		Laser("Laser", new Vector3(22.5f, 0.3f, 2), Vector3.right);
		// The acceptor at x 41.5 faces -x, straight back along the laser's +x beam at the same y
		// 0.3 and z 2.
		LaserAcceptor("Laser acceptor", new Vector3(41.5f, 0.3f, 2), -Vector3.right);
		LaserAcceptor("Laser acceptor north", new Vector3(30, 0.3f, 9.5f), -Vector3.forward);
		// The laser cube starts at z 6, off the beam's line at z 2.
		LaserCube("Laser cube", new Vector3(30, 0.25f, 6));

		Funnel("Funnel", new Vector3(36, 0, 4), null);
		Funnel("Funnel B", new Vector3(39, 0, 4), Chamber.Switcher("Funnel switch", new Vector3(39, 0, 9.5f)));
		// Built with no activation objects, so Door skips its enabling setup; the element is then
		// switched to mechanical activation.
		GameObject door = Chamber.Door("Mechanical door", new Vector3(28, 1.5f, -1));
		door.GetComponent<TObject>().UseMechanicActivation = true;
		// The bridge starts 3 m up at the hall's west wall and points east.
		Bridge("Bridge", new Vector3(22.5f, 3, 6), Vector3.right);

		MapPartAa(Chamber.Switcher("Switcher aa", new Vector3(24, 0, 9.5f)));
		MapPartAb(Chamber.Switcher("Switcher ab", new Vector3(27, 0, 9.5f)));
		MapPartRotating(Chamber.Switcher("Switcher rotate", new Vector3(33, 0, 9.5f)));
	}

	/// <summary>Its right is the launch's sideways part: x 0.5 blends halfway to up.</summary>
	static void JumpPad(string name, Vector3 position, bool active)
	{
		// The element is non-mechanical with no activation objects; active sets its starting
		// Active flag.
		GameObject pad = B.Object(name, null, position);
		Chamber.Element(pad, TObjectKind.TJumper, false).Active = active;
		TJumper jumper = pad.AddComponent<TJumper>();
		GameObject baseObject = B.Object("Base", pad.transform, Vector3.zero);
		B.Renderer(baseObject, "jumper-metal", "jumper-light");
		jumper.Base = baseObject.transform;
		// The player and objects share x 0.5 but differ in y, 600 against 400.
		jumper.UserParams = new Vector2(0.5f, 600);
		jumper.ObjectParams = new Vector2(0.5f, 400);
		// The trigger fills the 1 m above the pad, 1.5 by 1.5 across.
		GameObject zone = B.Box("Zone", pad.transform, new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1.5f), Zones, true);
		TJumperZoneTrigger trigger = zone.AddComponent<TJumperZoneTrigger>();
		GameObject mesh = B.Object("Jumper mesh", pad.transform, Vector3.zero);
		B.Animation(mesh, "jump", 0.4f);
		trigger.JumperMesh = mesh.transform;
	}

	/// <summary>Ping-pongs between A and B while active, or with a button goes to the point for its state.</summary>
	static void Platform(string name, Vector3 a, Vector3 b, GameObject button)
	{
		GameObject platform = B.Box(name, null, a, new Vector3(2, 0.2f, 2), Default, false);
		B.Renderer(platform, "platform");
		// Without a button, the platform gets an empty activation array and starts active. With
		// one, the button is its only activation object and it starts inactive.
		TObject t = Chamber.Element(platform, TObjectKind.TPlatform, false, button == null ? new GameObject[0] : new[] { button });
		t.Active = button == null;
		PlatformMover mover = platform.AddComponent<PlatformMover>();
		mover.targetA = B.Object(name + " A", null, a, typeof(PlatformTarget)).transform;
		mover.targetB = B.Object(name + " B", null, b, typeof(PlatformTarget)).transform;
		mover.speed = 1f;
		if (button != null)
		{
			mover.UseFixedPointsForDifferentStates = true;
			// An active TObject sends it to B and an inactive one to A, so the lift stands at y 2
			// while active.
			mover.OnActivePoint = mover.targetB;
			mover.OnDeactivePoint = mover.targetA;
		}
		// Both zones react to layers 10 and 11 (mask 3072). The carry zone fills y 0.1 to 1.1
		// above the platform's centre, and the stop zone fills -0.5 to -0.1 under it.
		B.Box("Carry zone", platform.transform, new Vector3(0, 0.6f, 0), new Vector3(1.8f, 1, 1.8f), Zones, true)
			.AddComponent<PlatformTrigger>().Layers = (1 << Chamber.Player) | (1 << Movable);
		B.Box("Stop zone", platform.transform, new Vector3(0, -0.3f, 0), new Vector3(1.8f, 0.4f, 1.8f), Zones, true)
			.AddComponent<PlatformStopTrigger>().Layers = (1 << Chamber.Player) | (1 << Movable);
	}

	public static GameObject GeneratedCube(string name, bool laser)
	{
		return Host.Asset(() =>
		{
			// The prefab reuses the laser-cube or companion-cube builder at the origin and adds
			// DestroyObject, whose CubeType follows the laser flag. Its three effect objects each
			// pass through Host.Asset as well.
			GameObject cube = laser ? LaserCube(name, Vector3.zero) : Chamber.CompanionCube(name, Vector3.zero);
			DestroyObject destroy = cube.AddComponent<DestroyObject>();
			destroy.CubeType = laser ? TObjectKind.TLaserCube : TObjectKind.TCube;
			destroy.DestroyingSparks = Host.Asset(() => new GameObject("Fizzle sparks", typeof(ParticleEmitter)));
			destroy.DestroyingMinSparks = Host.Asset(() => new GameObject("Fizzle small sparks", typeof(ParticleEmitter)));
			destroy.DestroyingLight = Host.Asset(() => new GameObject("Fizzle light", typeof(Light), typeof(LensFlare), typeof(LightController)));
			return cube;
		});
	}

	static TCubeGenerator Dispenser(string name, Vector3 position, GameObject activation)
	{
		GameObject dispenser = B.Object(name, null, position);
		Chamber.Element(dispenser, TObjectKind.TCubeGenerator, false, activation == null ? new GameObject[0] : new[] { activation });
		// The two clips, opening and closing, run 0.5 s each.
		B.Animation(dispenser, "opening", 0.5f, "closing", 0.5f);
		TCubeGenerator generator = dispenser.AddComponent<TCubeGenerator>();
		GameObject baseObject = B.Object("Base", dispenser.transform, Vector3.zero);
		B.Renderer(baseObject, "generator-metal", "generator-light");
		generator.Base = baseObject.transform;
		generator.GenerateObjectKind = TObjectKind.TCube;
		generator.GenerateAutomaticallyOnStart = true;
		return generator;
	}

	static void Fizzler(string name, Vector3 position, bool deadly)
	{
		// The fizzler is 0.2 thick across x and fills y 0 to 3 and 3 m along z, as a trigger on
		// Zones. Only a deadly one sets DestroyUser.
		GameObject fizzler = B.Box(name, null, position, new Vector3(0.2f, 3, 3), Zones, true);
		fizzler.AddComponent<Reset_DestroyerScript>().DestroyUser = deadly;
		GameObject field = B.Object("Field", fizzler.transform, Vector3.zero);
		B.Renderer(field, "fizzler-field");
		field.AddComponent<SpriteAnimation>();
	}

	/// <summary>
	/// The world rotation is set after parenting, so the beam's local up points along direction
	/// whatever the parent's rotation.
	/// </summary>
	static GameObject Beam(string name, Transform parent, Vector3 direction)
	{
		GameObject beam = B.Object(name, parent, Vector3.zero);
		beam.transform.rotation = Quaternion.FromToRotation(Vector3.up, direction);
		return beam;
	}

	static void Laser(string name, Vector3 position, Vector3 direction)
	{
		GameObject laser = B.Object(name, null, position);
		Chamber.Element(laser, TObjectKind.TLaser, false).Active = true;
		laser.AddComponent<LaserIcon>();
		GameObject beam = Beam("LaserBeam", laser.transform, direction);
		PerFrameRaycast ray = beam.AddComponent<PerFrameRaycast>();
		// Surfaces 273 plus player 1024, movables 2048 and laser glass 2097152 gives 2100497. Zone
		// triggers (mask 4) are set separately.
		ray.Layers = Surfaces | (1 << Chamber.Player) | (1 << Movable) | (1 << Chamber.LaserGlass);
		ray.TrigerLayers = 1 << Zones;
		beam.AddComponent<LineRenderer>();
		TLaserBeam laserBeam = beam.AddComponent<TLaserBeam>();
		// The pointer and sparks are children of the beam at its origin.
		laserBeam.pointer = B.Object("Pointer", beam.transform, Vector3.zero);
		B.Renderer(laserBeam.pointer, "laser-pointer");
		laserBeam.pointer.AddComponent<SpriteFBAnimation>();
		laserBeam.sparks = B.Object("Sparks", beam.transform, Vector3.zero, typeof(ParticleEmitter));
		GameObject mesh = B.Object("Mesh", laser.transform, Vector3.zero);
		B.Renderer(B.Object("LazerGen", mesh.transform, Vector3.zero), "laser-metal", "Lightening-Material");
		B.Object("LensFlare", laser.transform, Vector3.zero, typeof(Light), typeof(LensFlare)).AddComponent<LightFlareCotroller>();
		laser.AddComponent<TLaser>();
	}

	/// <summary>Lit through its receiver, a trigger in front of its face.</summary>
	static void LaserAcceptor(string name, Vector3 position, Vector3 facing)
	{
		// A solid 0.6 cube on layer 0, its local up turned to facing.
		GameObject acceptor = B.Box(name, null, position, new Vector3(0.6f, 0.6f, 0.6f), Default, false);
		acceptor.transform.rotation = Quaternion.FromToRotation(Vector3.up, facing);
		Chamber.Element(acceptor, TObjectKind.TLaserAcceptor, true);
		TLaserAccept accept = acceptor.AddComponent<TLaserAccept>();
		accept.Lightening = B.Object("Lamp", acceptor.transform, Vector3.zero);
		B.Renderer(accept.Lightening, "acceptor-metal", "Lightening-Material");
		accept.InnerLight = B.Object("Inner light", acceptor.transform, Vector3.zero, typeof(Light));
		// The inner light starts dark, at intensity 0.
		accept.InnerLight.light.intensity = 0;
		accept.RotatePart = B.Object("Rotor", acceptor.transform, Vector3.zero);
		// The receiver spans local y 0.3 to 0.7, just past the body's 0.3 half-height along
		// facing.
		B.Box("Receiver", acceptor.transform, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 0.4f, 0.6f), Zones, true);
		acceptor.AddComponent<LaserAcceptorIcon>();
	}

	/// <summary>Sends a beam that reaches it on along its own up. It is carried as a movable (layer 11), held
	/// with its up along the player's forward; the beam meets its glass (layer 21), a little wider.</summary>
	public static GameObject LaserCube(string name, Vector3 position)
	{
		GameObject cube = B.Box(name, null, position, new Vector3(0.5f, 0.5f, 0.5f), Movable, false);
		cube.tag = "Cube";
		B.Renderer(cube, "laser-glass");
		cube.AddComponent<Rigidbody>();
		cube.AddComponent<DragObject>().FreeRotation = false;
		// The glass is 0.6 across x and z against the cube's 0.5, and the same 0.5 in y.
		B.Box("Glass", cube.transform, Vector3.zero, new Vector3(0.6f, 0.5f, 0.6f), Chamber.LaserGlass, false);
		TLaserCube laserCube = cube.AddComponent<TLaserCube>();
		// Three flare LineRenderers, each with its renderer disabled at start.
		laserCube.Flares = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject flare = B.Object("Flare " + i, cube.transform, Vector3.zero, typeof(LineRenderer));
			flare.renderer.enabled = false;
			laserCube.Flares[i] = flare.transform;
		}
		laserCube.InnerLight = B.Object("Inner light", cube.transform, Vector3.zero, typeof(Light)).transform;
		cube.AddComponent<LaserCubeIcon>();
		return cube;
	}

	/// <summary>A funnel pointing up. One with a switch sizes its tube with AntiGravityInitialization, and the
	/// switch both activates and inverts it.</summary>
	static void Funnel(string name, Vector3 position, GameObject inverter)
	{
		// A switch becomes both the only activation object and the only inverting object. Without
		// one, the activation array is empty and InvertingObjects is left unset.
		bool initialization = inverter != null;
		GameObject funnel = B.Object(name, null, position);
		Chamber.Element(funnel, TObjectKind.TEnergieTool, false, initialization ? new[] { inverter } : new GameObject[0]);
		TAntiGravity antiGravity = funnel.AddComponent<TAntiGravity>();
		if (initialization) antiGravity.InvertingObjects = new[] { inverter };
		GameObject baseObject = B.Object("Base", funnel.transform, Vector3.zero);
		B.Renderer(baseObject, "funnel-metal", "antigrav-light");
		antiGravity.MeshBase = baseObject.transform;
		antiGravity.Center = funnel.transform;
		antiGravity.RotatePart = B.Object("Rotor", funnel.transform, Vector3.zero);
		GameObject ray = B.Object("Ray", funnel.transform, Vector3.zero);
		// The ray is not turned, so it points along the funnel's world up.
		ray.AddComponent<IndustrialPerFrameRaycast>().Layers = Surfaces;
		Transform parts = ray.transform;
		if (initialization)
		{
			ray.AddComponent<AntiGravityInitialization>();
			// With a switch, the tube and zone hang under PartOriginal beside an empty PartCloned.
			// Without one they hang straight under the ray, which gets TAntiGravityBeam instead.
			parts = B.Object("PartOriginal", ray.transform, Vector3.zero).transform;
			B.Object("PartCloned", ray.transform, Vector3.zero);
		}
		else ray.AddComponent<TAntiGravityBeam>();
		GameObject tube = B.Object("Tube", parts, Vector3.zero);
		B.Renderer(tube, "funnel-stream");
		tube.AddComponent<MovingNoiseTexture>();
		antiGravity.Tube = tube;
		// A 2 m trigger on the Funnel layer (12), the layer Build hides from the portal check.
		GameObject zone = B.Box("Zone", parts, Vector3.zero, new Vector3(2, 2, 2), Chamber.Funnel, true);
		zone.AddComponent<TAntiGravityBeamProperties>();
	}

	static void Bridge(string name, Vector3 position, Vector3 direction)
	{
		GameObject bridge = B.Object(name, null, position);
		Chamber.Element(bridge, TObjectKind.TEnergieTool, false);
		THardLight hardLight = bridge.AddComponent<THardLight>();
		GameObject baseObject = B.Object("Base", bridge.transform, Vector3.zero);
		B.Renderer(baseObject, "bridge-metal", "antigrav-light");
		hardLight.MeshBase = baseObject.transform;
		// HBlock and VBlock are empty children at the bridge's origin.
		hardLight.HBlock = B.Object("HBlock", bridge.transform, Vector3.zero);
		hardLight.VBlock = B.Object("VBlock", bridge.transform, Vector3.zero);
		GameObject ray = Beam("Ray", bridge.transform, direction);
		ray.AddComponent<IndustrialPerFrameRaycast>().Layers = Surfaces;
		ray.AddComponent<THardLightBeam>();
		// The bridge is thin across the beam's local x, which stands vertical here.
		B.Box("Platform", ray.transform, Vector3.zero, new Vector3(0.1f, 1, 2), Chamber.HardLight, false);
		// The visible part is a separate child of the ray, with its own renderer and no collider.
		B.Renderer(B.Object("Visible", ray.transform, Vector3.zero), "hard-light");
	}

	/// <summary>
	/// Every map part is a non-mechanical TPlatform element with its switcher as the only
	/// activation object.
	/// </summary>
	static GameObject MapPart(string name, Vector3 position, GameObject switcher)
	{
		GameObject part = B.Object(name, null, position);
		Chamber.Element(part, TObjectKind.TPlatform, false, switcher);
		return part;
	}

	static Transform Panel(string name, Vector3 position)
	{
		// Panels are unparented portalable walls of 2 by 0.2 by 2, separate from the map part's
		// own object.
		GameObject panel = Chamber.Wall(name, position, new Vector3(2, 0.2f, 2), Portalable);
		return panel.transform;
	}

	static void MapPartAa(GameObject switcher)
	{
		// The turning panel sits at the part's position, and the lowering panel 2 m east and 1 m
		// lower. The switcher's own TObject is handed over as DisableSwitcher.
		aa part = MapPart("Map part aa", new Vector3(24, 4, 8), switcher).AddComponent<aa>();
		part.RotatePart = Panel("Turning panel aa", new Vector3(24, 4, 8));
		part.MovingPart = Panel("Lowering panel aa", new Vector3(26, 3, 8));
		part.DisableSwitcher = switcher.GetComponent<TObject>();
		part.StartRotation = Vector3.zero;
		// The turn runs from no rotation to 90 degrees about x.
		part.EndRotation = new Vector3(90, 0, 0);
		part.NeedFewSteps = true;
	}

	static void MapPartAb(GameObject switcher)
	{
		ab part = MapPart("Map part ab", new Vector3(28, 4, 8), switcher).AddComponent<ab>();
		part.RotatePart = Panel("Turning panel ab", new Vector3(28, 4, 8));
		// Three rotations about z, at 0, 45 and 90 degrees, with PingPong set.
		part.Rotations = new[] { Vector3.zero, new Vector3(0, 0, 45), new Vector3(0, 0, 90) };
		part.PingPong = true;
	}

	static void MapPartRotating(GameObject switcher)
	{
		ab_RotateMapPart part = MapPart("Map part rotating", new Vector3(33, 4, 8), switcher).AddComponent<ab_RotateMapPart>();
		part.RotatePart = Panel("Turning panel rotating", new Vector3(33, 4, 8));
		// Three rotations about y, at 0, 90 and 180 degrees, with PingPong left unset here.
		part.Rotations = new[] { Vector3.zero, new Vector3(0, 90, 0), new Vector3(0, 180, 0) };
	}
}
