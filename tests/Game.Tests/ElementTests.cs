/*
 * Checks the test elements in the first chamber and its hall: buttons, doors, switchers, jump
 * pads, platforms, dispensers, fizzlers, lasers, funnels, bridges, map parts and the exit. Small
 * static helpers open the scene, place the player, build bare TObject elements and drive their
 * mechanics, so each test reads as a sequence of moves followed by assertions on the elements'
 * Active flags, transforms, colours and beam types. Timing comes from Host.Seconds and
 * Host.Frames, and several assertions are placed on either side of an element's delay to bracket
 * it. The laser, funnel and bridge tests also shoot portals to check that the beam continues out
 * of the other portal.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>J15-J24, J26, J27: the test elements, in the chamber and its element hall.</summary>
public class ElementTests
{
	/// <summary>
	/// Green is the colour the tests expect for an active light or path, compared against the
	/// elements' material colours.
	/// </summary>
	static readonly Color Green = new Color(0f, 0.85f, 0f), Gray = new Color(0.15f, 0.15f, 0.15f);

	/// <summary>
	/// Reads the TObject that carries an element's Active and Enable state.
	/// </summary>
	static TObject Element(string name) { return Find(name).GetComponent<TObject>(); }

	static Material Light(string element, string child, string material)
	{
		// Instanced materials read from renderer.materials carry Unity's " (Instance)" suffix, so
		// the search appends it to the material's name.
		return Find(element + "/" + child).renderer.materials.First(m => m.name == material + " (Instance)");
	}

	static void Open()
	{
		Game.Open(Game.FirstChamber);
		// Half a second settles the scene before a test begins.
		Host.Seconds(0.5f);
	}

	/// <summary>Puts the player down somewhere, as the level's start would, and lets it land.</summary>
	static void Place(Vector3 position)
	{
		Play.Player.transform.position = position;
		// 0.3 s lets the player land before the next step.
		Host.Seconds(0.3f);
	}

	static GameObject NewTObject(string name, bool mechanical, params GameObject[] activation)
	{
		GameObject go = new GameObject(name);
		TObject t = go.AddComponent<TObject>();
		t.UseMechanicActivation = mechanical;
		// ActivationObjects lists the sources this element follows; an empty array means it
		// follows none.
		t.ActivationObjects = activation;
		return go;
	}

	static void Mechanics(GameObject source, bool on)
	{
		TObject t = source.GetComponent<TObject>();
		// Sets the flag and calls StateUpdate at once, so the results are visible without running
		// a frame.
		t.MechanicsIsActive = on;
		t.StateUpdate();
	}

	[Fact]
	public void J15_ElementsFollowTheirActivationEnablingAndDeactivationArrays()
	{
		GameObject a = null, b = null, both = null, once = null, enabled = null, stopped = null, toggle = null, enabledOnce = null;
		TestScene.Open(() =>
		{
			a = NewTObject("A", true);
			b = NewTObject("B", true);
			// Both needs A and B; Once latches after A; Enabled by B follows A only while B
			// enables it; Stopped by B starts active and is deactivated by B; Enabled once by B
			// starts disabled.
			both = NewTObject("Both", false, a, b);
			once = NewTObject("Once", false, a);
			once.GetComponent<TObject>().ActiveOnce = true;
			enabled = NewTObject("Enabled by B", false, a);
			enabled.GetComponent<TObject>().EnabelingObjects = new[] { b };
			enabled.GetComponent<TObject>().EnableOnce = false;
			stopped = NewTObject("Stopped by B", false);
			stopped.GetComponent<TObject>().Active = true;
			stopped.GetComponent<TObject>().DeactivationObjects = new[] { b };
			toggle = NewTObject("Toggle", true);
			toggle.GetComponent<TObject>().ActiveSwitcher = true;
			enabledOnce = NewTObject("Enabled once by B", false);
			enabledOnce.GetComponent<TObject>().EnabelingObjects = new[] { b };
			enabledOnce.GetComponent<TObject>().Enable = false;
		});
		// One frame lets the new elements start before the flags are driven.
		Host.Frame();
		Mechanics(a, true);
		// With A on and B off: Both stays off, Once latches on, and Enabled by B is neither
		// enabled nor active.
		Assert.False(both.GetComponent<TObject>().Active);
		Assert.True(once.GetComponent<TObject>().Active);
		Assert.False(enabled.GetComponent<TObject>().Enable);
		Assert.False(enabled.GetComponent<TObject>().Active);
		Mechanics(b, true);
		Assert.True(both.GetComponent<TObject>().Active);
		Assert.True(enabled.GetComponent<TObject>().Active);
		Assert.False(stopped.GetComponent<TObject>().Active);
		// A off drops Both, but Once stays active.
		Mechanics(a, false);
		Assert.False(both.GetComponent<TObject>().Active);
		Assert.True(once.GetComponent<TObject>().Active);
		Mechanics(b, false);
		// With EnableOnce false, Enabled by B loses its Enable when B turns off, while Enabled
		// once by B keeps it.
		Assert.False(enabled.GetComponent<TObject>().Enable);
		Assert.True(enabledOnce.GetComponent<TObject>().Enable);

		// A switcher flips on every update made while its mechanics are on.
		Mechanics(toggle, true);
		Assert.True(toggle.GetComponent<TObject>().Active);
		// A second StateUpdate with the mechanics still on flips the switcher back off.
		toggle.GetComponent<TObject>().StateUpdate();
		Assert.False(toggle.GetComponent<TObject>().Active);
	}

	[Fact]
	public void J16_J17_ButtonPressedByThePlayerOpensTheDoorAndColoursItsPath()
	{
		Open();
		TObject button = Element("Floor button");
		Material light = Light("Floor button", "Base", "button-light");
		Assert.Equal(Color.red, light.color);
		Transform left = Find("Door/Left leaf").transform, right = Find("Door/Right leaf").transform;
		Assert.Equal(0f, left.localPosition.y, 2);
		Play.WalkTo(Find("Floor button").transform.position);
		Assert.True(button.Active);
		// The pressed cap sits at -0.05 in z; released it returns to 0.03.
		Assert.Equal(-0.05f, Find("Floor button/Cap").transform.localPosition.z, 2);
		Assert.Equal(Green, light.color);
		Assert.True(Element("Door").Active);
		Host.Seconds(1f);
		Assert.Equal(1f, left.localPosition.y, 2);
		Assert.Equal(-1f, right.localPosition.y, 2);
		// Entry 1 of the activation path is the sign whose texture switches between ok and no;
		// entry 0 is coloured green.
		Renderer header = button.VisibleActivationPath[1].renderer;
		Assert.Equal(Green, button.VisibleActivationPath[0].renderer.material.color);
		Assert.Equal("Signs/portal-path-ok", header.material.mainTexture.name);

		Play.WalkTo(new Vector3(-2, 0.9f, -3));
		Assert.False(button.Active);
		Assert.Equal(Color.red, header.material.color);
		Assert.Equal("Signs/portal-path-no", header.material.mainTexture.name);
		Host.Seconds(1f);
		Assert.Equal(0f, left.localPosition.y, 2);
		Assert.Equal(0.03f, Find("Floor button/Cap").transform.localPosition.z, 2);
	}

	[Fact]
	public void J16_CubesKeepTheButtonDownUntilTheLastLeavesOrGoesWithoutAWord()
	{
		Open();
		TObject button = Element("Floor button");
		Vector3 pad = Find("Floor button").transform.position;
		// A second cube is made beside the first so that both rest on the pad.
		GameObject cube = Find("Cube"), second = Chamber.CompanionCube("Second cube", pad + new Vector3(0.3f, 1, 0));
		cube.transform.position = pad + new Vector3(-0.3f, 1, 0);
		Host.Seconds(1f);
		Assert.True(button.Active);
		// Moving one cube away keeps the button down while the other remains.
		second.transform.position = new Vector3(-8, 0.25f, -4);
		Host.Seconds(0.5f);
		Assert.True(button.Active);
		// Only when the last cube leaves does the button go up.
		cube.transform.position = new Vector3(-8, 0.25f, -2);
		Host.Seconds(0.5f);
		Assert.False(button.Active);

		// A cube taken away with no exit counted (as a fizzled one) releases the button after half a second.
		cube.transform.position = pad + new Vector3(0, 1, 0);
		Host.Seconds(1f);
		Assert.True(button.Active);
		cube.tag = "Deleted";
		Object.Destroy(cube);
		// Still down at 0.3 s and up by 0.7 s, which brackets the half-second release.
		Host.Seconds(0.3f);
		Assert.True(button.Active);
		Host.Seconds(0.4f);
		Assert.False(button.Active);
	}

	[Fact]
	public void J17_MechanicalDoorOpensWhileThePlayerStandsInItsZones()
	{
		Open();
		// Placed outside the door's zones, the door stays shut for a second.
		Place(new Vector3(28, 0.9f, 3));
		Transform left = Find("Mechanical door/Left leaf").transform;
		Host.Seconds(1f);
		Assert.Equal(0f, left.localPosition.y, 2);
		// Standing in a zone activates the door, and its leaf reaches 1 within a second.
		Play.WalkTo(new Vector3(28, 0.9f, 0.5f));
		Assert.True(Element("Mechanical door").Active);
		Host.Seconds(1f);
		Assert.Equal(1f, left.localPosition.y, 2);
		Play.WalkTo(new Vector3(28, 0.9f, 4));
		Host.Seconds(1f);
		Assert.False(Element("Mechanical door").Active);
		Assert.Equal(0f, left.localPosition.y, 2);
	}

	[Fact]
	public void J18_SwitcherPressedWithEStaysOnForItsTimeAndIgnoresPressesWhileClosing()
	{
		Open();
		Place(new Vector3(-3, 0.9f, 6.9f));
		Play.Face(new Vector3(-3, 1.2f, 8));
		TObject switcher = Element("Switcher");
		Animation animation = Find("Switcher").animation;
		Play.Tap(KeyCode.E);
		Assert.True(switcher.Active);
		Assert.True(animation.IsPlaying("Switch_Enabeling"));
		// On at 1.8 s and off by 2.1 s, which brackets the switcher's on-time.
		Host.Seconds(1.8f);
		Assert.True(switcher.Active);
		Host.Seconds(0.3f);
		Assert.False(switcher.Active);
		Assert.True(animation.IsPlaying("Switch_Disabeling"));
		// A press while the closing animation runs is ignored; 0.6 s later a press works again.
		Play.Tap(KeyCode.E);
		Assert.False(switcher.Active);
		Host.Seconds(0.6f);
		Play.Tap(KeyCode.E);
		Assert.True(switcher.Active);
	}

	[Fact]
	public void J19_ActiveJumpPadLaunchesThePlayerAndPushesCubesAnInactiveOneDoesNothing()
	{
		Open();
		// Walking over this pad while it is inactive leaves the player falling and at ground
		// height, with no launch.
		Place(new Vector3(25, 0.9f, -4));
		Play.WalkTo(new Vector3(25, 0.9f, -2));
		Assert.True(Play.Walker.Velocity.y < 0f);
		Assert.Equal(0.9f, Play.Player.transform.position.y, 1);

		Play.Face(new Vector3(25, 0.9f, -6));
		Host.Press(KeyCode.W);
		// Walks onto the active pad until upward speed passes 100, with a 200-frame limit.
		for (int i = 0; i < 200 && Play.Walker.Velocity.y <= 100; i++) Host.Frame();
		Host.Release(KeyCode.W);
		// velocity = lerp(right, up, 0.5) * 600, less one step of gravity and friction
		Assert.InRange(Play.Walker.Velocity.x, 200f, 300f);
		Assert.InRange(Play.Walker.Velocity.y, 250f, 300f);
		Host.Seconds(0.3f);
		Assert.True(Play.Player.transform.position.y > 2f);

		GameObject cube = Find("Cube");
		cube.transform.position = new Vector3(25, 1.5f, -6);
		// Waits up to 50 frames for the first push in x.
		for (int i = 0; i < 50 && cube.rigidbody.velocity.x == 0; i++) Host.Frame();
		// lerp(right, up, 0.5) * 400 as a force over one 0.02 s step
		Assert.Equal(4f, cube.rigidbody.velocity.x, 1);
	}

	[Fact]
	public void J20_PlatformsPingPongStopAndCarryAndTheLiftGoesToItsButtonsPoint()
	{
		Open();
		Transform platform = Find("Platform").transform;
		Vector3 a = Find("Platform A").transform.position, b = Find("Platform B").transform.position;
		// It starts at B and takes |A-B| / speed = 2.9 s to reach A.
		Host.Seconds(1.45f - 0.5f);
		Assert.True((platform.position - (a + b) * 0.5f).magnitude < 0.1f, "at " + platform.position);
		Host.Seconds(1.45f);
		Assert.True((platform.position - a).magnitude < 0.1f, "at " + platform.position);

		// Something under it stops it.
		GameObject cube = Find("Cube");
		Host.Seconds(0.5f);
		// The cube is put 0.3 below the platform; after two frames its position must stay fixed
		// for half a second.
		cube.transform.position = platform.position - new Vector3(0, 0.3f, 0);
		Host.Frames(2);
		Vector3 stoppedAt = platform.position;
		Host.Seconds(0.5f);
		Assert.Equal(stoppedAt, platform.position);
		// Clearing the space below lets the platform move again.
		cube.transform.position = new Vector3(26, 0.25f, -9);
		Host.Seconds(0.5f);
		Assert.NotEqual(stoppedAt, platform.position);

		// The lift carries the player up to its active point while its button is down, and back.
		Place(new Vector3(33, 0.9f + 0.2f, -3));
		// Standing on the lift makes it the player's parent.
		Assert.Equal(Find("Lift").transform, Play.Player.transform.parent);
		Transform lift = Find("Lift").transform;
		// The cube on the lift button holds it down, sending the lift to its active point at y 2.
		cube.transform.position = Find("Lift button").transform.position + Vector3.up;
		Host.Seconds(2.5f);
		Assert.Equal(2f, lift.position.y, 2);
		Assert.True(Play.Player.transform.position.y > 2.5f);
		Play.WalkTo(new Vector3(35.5f, 0.9f, -3));
		// Walking off clears the parent again.
		Assert.Null(Play.Player.transform.parent);
		cube.transform.position = new Vector3(26, 0.25f, -9);
		Host.Seconds(2.5f);
		// With the button released the lift returns to 0.1.
		Assert.Equal(0.1f, lift.position.y, 2);
	}

	static GameObject[] Generated(string dispenserName)
	{
		Vector3 at = Find(dispenserName).transform.position;
		// Dispensed cubes are taken as DestroyObject holders within 1 unit of the dispenser in x
		// and z; height is ignored, so cubes still dropping count.
		return Host.All<DestroyObject>().Select(d => d.gameObject).Where(g => Mathf.Abs(g.transform.position.x - at.x) < 1 && Mathf.Abs(g.transform.position.z - at.z) < 1).ToArray();
	}

	[Fact]
	public void J21_DispenserMakesQueuesAndReplacesCubesAndFizzlersDissolveThemAndClearPortals()
	{
		Open();
		// Exactly one cube exists at first, named after the prefab's clone with a suffix.
		GameObject first = Generated("Dispenser").Single();
		Assert.StartsWith("Companion cube(Clone)_", first.name);
		Host.Seconds(0.6f);
		Assert.True(Find("Dispenser").animation.IsPlaying("opening"));
		// Switched while still busy with the first: the request waits, then the old cube is tagged away.
		Find("Dispenser switch").SendMessage("Press");
		Host.Frame();
		Assert.Single(Generated("Dispenser"));
		Host.Seconds(1.5f);
		Assert.Equal("Deleted", first.tag);
		GameObject second = Generated("Dispenser").Single(g => g != first);
		Host.Seconds(0.5f);
		// The tagged old cube shrinks below half scale and is destroyed by 1.1 s after the new one
		// appears.
		Assert.True(first.transform.localScale.x < 0.5f);
		Host.Seconds(0.6f);
		Assert.False(first);

		// A fizzled cube of dispenser B dissolves and B makes a new one.
		GameObject fromB = Generated("Dispenser B").Single();
		// Touching the fizzler tags the cube Deleted within 0.2 s; it is gone 1.2 s later and B
		// has a new one 2.6 s after that.
		fromB.transform.position = Find("Fizzler").transform.position;
		Host.Seconds(0.2f);
		Assert.Equal("Deleted", fromB.tag);
		Host.Seconds(1.2f);
		Assert.False(fromB);
		Host.Seconds(2.6f);
		Assert.Single(Generated("Dispenser B"));

		// The player walking through clears both portals; the deadly one reloads the level.
		Place(new Vector3(-5.5f, 0.9f, 0.5f));
		Assert.True(Pcc.portal1isON);
		Place(new Vector3(38, 0.9f, -4));
		Play.WalkTo(new Vector3(41, 0.9f, -4));
		Assert.False(Pcc.portal1isON);
		GameObject player = Play.Player;
		// This spot reloads the level, so the Player object found afterwards is a different one.
		Place(new Vector3(40.5f, 0.9f, 8));
		Host.Frames(2);
		Assert.NotEqual(player, Play.Player);
	}

	static void LaserCubeAt(Vector3 position, Vector3 sendTo)
	{
		GameObject cube = Find("Laser cube");
		// Kinematic so physics keeps the cube where it is set.
		cube.rigidbody.isKinematic = true;
		cube.transform.position = position;
		// Turns the cube's up onto sendTo, the direction in which it sends the beam.
		cube.transform.rotation = Quaternion.FromToRotation(Vector3.up, sendTo);
	}

	[Fact]
	public void J22_LaserLightsItsAcceptorAndALaserCubeSendsTheBeamOn()
	{
		Open();
		LineRenderer line = Find("Laser/LaserBeam").GetComponent<LineRenderer>();
		// From x 22.5 to the acceptor's face at 41.2, drawn 0.1 further.
		Assert.Equal(18.8f, Host.LinePosition(line, 1).y, 2);
		TObject acceptor = Element("Laser acceptor");
		TLaserBeam beam = Find("Laser/LaserBeam").GetComponent<TLaserBeam>();
		Assert.True(acceptor.Active);
		// EndType 2 while the acceptor is lit; after the cube takes the beam it is 1, and into a
		// portal it is 0.
		Assert.Equal(2, beam.EndType);
		Assert.Equal(Green, Light("Laser acceptor", "Lamp", "Lightening-Material").color);

		// Switched off, the beam draws nothing and its pointer and sparks go out; switched on, they come back.
		TObject laser = Element("Laser");
		GameObject pointer = Find("Laser/LaserBeam/Pointer"), sparks = Find("Laser/LaserBeam/Sparks");
		Assert.True(pointer.renderer.enabled && sparks.particleEmitter.emit);
		laser.Active = false;
		laser.StateUpdate();
		Host.Frame();
		// Switched off, the end point of the line collapses to 0 in y.
		Assert.Equal(0f, Host.LinePosition(line, 1).y);
		Assert.False(pointer.renderer.enabled || sparks.particleEmitter.emit);
		laser.Active = true;
		laser.StateUpdate();
		Host.Frame();
		Assert.True(pointer.renderer.enabled && sparks.particleEmitter.emit);

		Place(new Vector3(30, 0.9f, 2));
		// With the player standing in the beam at x 30, the line ends before 8 and the acceptor
		// goes off.
		Assert.True(Host.LinePosition(line, 1).y < 8f);
		Assert.False(acceptor.Active);

		// The player takes the laser cube with E, turns to the north acceptor (the held cube's up follows),
		// backs into the beam with it and drops it there.
		GameObject cube = Find("Laser cube");
		Play.PickUp(cube);
		Assert.True(cube.GetComponent<DragObject>().IsHolderAssigned());
		Play.Face(Find("Laser acceptor north").transform.position);
		Host.Press(KeyCode.S);
		// Backs up until the held cube crosses z 2.5 into the beam, with a 200-frame limit.
		for (int i = 0; i < 200 && cube.transform.position.z > 2.5f; i++) Host.Frame();
		Host.Release(KeyCode.S);
		Host.Seconds(0.5f);
		// A second E drops the cube, so it has no holder afterwards.
		Play.Tap(KeyCode.E);
		Host.Seconds(1f);
		Assert.False(cube.GetComponent<DragObject>().IsHolderAssigned());
		Assert.Equal(1, beam.EndType);
		Assert.True(Element("Laser acceptor north").Active);
		Assert.False(acceptor.Active);
		// The copy sent on goes along the cube's up, keeps the public references, mapped onto its own parts,
		// and starts as reflected.
		TLaserBeam sent = cube.GetComponentInChildren<TLaserBeam>();
		Assert.True(Vector3.Angle(cube.transform.up, sent.transform.up) < 1f);
		Assert.Equal(1, sent.StartType);
		Assert.Equal(sent.transform, sent.pointer.transform.parent);
		Assert.Equal(sent.gameObject, beam.Child);

		// Locked and unlocked again at 0.03 s a frame, its flares and light fade in all the way.
		Host.FrameTime = 0.03f;
		cube.SendMessage("LockLaserCube");
		Host.Seconds(0.3f);
		cube.SendMessage("UnlockLaserCube");
		Host.Seconds(0.3f);
		TLaserCube lit = cube.GetComponent<TLaserCube>();
		// After 0.3 s unlocked, the light has reached its full 2 and the flare's first point has
		// reached 0.4.
		Assert.Equal(2f, lit.InnerLight.light.intensity, 3);
		Assert.Equal(0.4f, Host.LinePosition(lit.Flares[0].GetComponent<LineRenderer>(), 0).x, 3);
	}

	/// <summary>The player with the gun, standing in the hall.</summary>
	static void GunInHall(Vector3 position)
	{
		TestScene.ChamberWithGun();
		// Portal 0 is shot at a point in the chamber before the player is placed in the hall, so
		// both portals can be on after ShootPortal1.
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		Place(position);
	}

	static void ShootPortal1(Vector3 at)
	{
		Play.Shoot(1, at);
		Host.Seconds(0.2f);
		// Fails early unless both portals and both of their colliders are on.
		Assert.True(Pcc.portal1isON && Pcc.portal2isON && Pcc.Collision1isON && Pcc.Collision2isON);
	}

	[Fact]
	public void J22_LaserBeamIntoAPortalComesOutOfTheOther()
	{
		GunInHall(new Vector3(34, 0.9f, -2));
		// The cube takes the beam on its side and sends it up into a portal on the ceiling.
		ShootPortal1(new Vector3(30, 8, 2));
		// Aims the cube's up from its own position at the ceiling portal.
		LaserCubeAt(new Vector3(30, 0.3f, 2), Pcc.portal1.position - new Vector3(30, 0.3f, 2));
		Host.Seconds(0.5f);
		Assert.Equal(0, Find("Laser cube").GetComponentInChildren<TLaserBeam>().EndType);
		// Exactly one beam starts out of a portal, StartType 0; it must lie within 1 of portal 2
		// and draw a line longer than 1.
		TLaserBeam through = Host.All<TLaserBeam>().Single(b => b.StartType == 0);
		Assert.True((through.transform.position - Pcc.portal2.position).magnitude < 1f);
		Assert.True(Host.LinePosition(through.GetComponent<LineRenderer>(), 1).y > 1f);
	}

	[Fact]
	public void J23_FunnelsSizeTheirTubeFloatThePlayerAndACubeAndFlipWithTheirInverter()
	{
		Open();
		// From the floor to the ceiling 8 above.
		Assert.Equal(4f, Find("Funnel/Ray/Tube").transform.localScale.y, 2);
		Assert.Equal(4f, Find("Funnel/Ray/Zone").transform.localPosition.y, 1);
		Assert.Equal(4f, Find("Funnel B/Ray/PartOriginal/Tube").transform.localScale.y, 2);

		Place(new Vector3(34, 0.9f, 4));
		Play.WalkTo(new Vector3(36, 0.9f, 4));
		Host.Seconds(1f);
		// After a second the player floats above 1.5 and keeps rising for the next half second.
		float y = Play.Player.transform.position.y;
		Assert.True(y > 1.5f, "at " + Play.Player.transform.position);
		Host.Seconds(0.5f);
		Assert.True(Play.Player.transform.position.y > y);
		// Holding S for 1.5 s moves the player out of the funnel, back to ground height.
		Play.Hold(KeyCode.S, 1.5f);
		Host.Seconds(1.5f);
		Assert.Equal(0.9f, Play.Player.transform.position.y, 1);

		GameObject cube = Find("Cube");
		cube.transform.position = new Vector3(36, 0.5f, 4);
		Host.Seconds(1f);
		// A cube set in the funnel rises above 1 within a second and is still moving up.
		Assert.True(cube.rigidbody.velocity.y > 0.5f && cube.transform.position.y > 1f);

		Assert.False(Find("Funnel B").GetComponent<TAntiGravity>().Invert);
		// The funnel switch flips Funnel B's Invert on the next frame.
		Find("Funnel switch").SendMessage("Press");
		Host.Frame();
		Assert.True(Find("Funnel B").GetComponent<TAntiGravity>().Invert);
	}

	[Fact]
	public void J23_FunnelIntoAPortalContinuesOutOfTheOther()
	{
		GunInHall(new Vector3(36, 0.9f, 1));
		ShootPortal1(new Vector3(36, 8, 4));
		Host.Seconds(0.5f);
		// The single funnel beam starting out of a portal sits at portal 2, with a tube longer
		// than 1.
		TAntiGravityBeam through = Host.All<TAntiGravityBeam>().Single(b => b.StartType == 0);
		Assert.True((through.transform.position - Pcc.portal2.position).magnitude < 1f);
		Assert.True(through.transform.Find("Tube").localScale.y > 1f);
	}

	[Fact]
	public void J24_BridgeStretchesToTheFirstWallAndOnThroughAPortal()
	{
		GunInHall(new Vector3(36, 0.9f, 6));
		Transform platform = Find("Bridge/Ray/Platform").transform;
		// From x 22.5 to the east wall at 42.
		Assert.Equal(19.51f, platform.localScale.y, 2);
		Assert.Equal(9.75f, platform.localPosition.y, 2);
		ShootPortal1(new Vector3(42, 3, 6));
		Host.Seconds(0.5f);
		// The one bridge beam starting out of a portal sits at portal 2 and has a platform longer
		// than 1.
		THardLightBeam through = Host.All<THardLightBeam>().Single(b => b.StartType == 0);
		Assert.True((through.transform.position - Pcc.portal2.position).magnitude < 1f);
		Assert.True(through.transform.Find("Platform").localScale.y > 1f);
	}

	[Fact]
	public void J26_MapPartsTurnAndLowerOnTheirSwitchesAndClearThePortals()
	{
		Open();
		Place(new Vector3(-5.5f, 0.9f, 0.5f));
		// Portal 1 is on before the switch is pressed, so the check below shows the press clears
		// it.
		Assert.True(Pcc.portal1isON);
		Find("Switcher aa").SendMessage("Press");
		Host.Seconds(0.1f);
		// The press clears the portals within 0.1 s.
		Assert.False(Pcc.portal1isON);
		Host.Seconds(2f);
		// The panel turns 90 about x within two seconds; a second press lowers the other panel to
		// y 0.
		Assert.Equal(90f, Find("Turning panel aa").transform.eulerAngles.x, 1);
		Host.Seconds(0.6f);
		Find("Switcher aa").SendMessage("Press");
		Host.Seconds(2.1f);
		Assert.Equal(0f, Find("Lowering panel aa").transform.position.y, 2);

		Find("Switcher ab").SendMessage("Press");
		Host.Seconds(2.1f);
		// One press turns panel ab to its first entry, 45 about z.
		Assert.Equal(45f, Find("Turning panel ab").transform.eulerAngles.z, 1);
		// Without ping-pong it goes on to its last entry, then starts over.
		Find("Map part ab").GetComponent<ab>().PingPong = false;
		foreach (float z in new[] { 90f, 0f })
		{
			Host.Seconds(0.7f);
			Find("Switcher ab").SendMessage("Press");
			Host.Seconds(2.1f);
			// Compares directions rather than euler angles, so equal rotations written as
			// different angles still pass.
			Assert.True(Vector3.Angle(Quaternion.Euler(0, 0, z) * Vector3.right, Find("Turning panel ab").transform.right) < 0.1f, "at " + z);
		}

		Transform turning = Find("Turning panel rotating").transform;
		Find("Switcher rotate").SendMessage("Press");
		Host.Seconds(0.5f);
		Quaternion during = turning.rotation;
		Host.Seconds(0.5f);
		// Still turning between 0.5 s and 1 s after the press.
		Assert.NotEqual(during, turning.rotation);
		// Held, it turns smoothly: halfway to its next entry after a second.
		Assert.InRange(turning.eulerAngles.y, 43f, 47f);
		Host.Seconds(1.5f);
		Quaternion after = turning.rotation;
		Host.Seconds(0.5f);
		// The turn is over by 2.5 s after the press.
		Assert.Equal(after, turning.rotation);
		// Held five seconds, it goes on through its last entry.
		Find("Switcher rotate").GetComponent<TSwitcher>().WaitTime = 5;
		Find("Switcher rotate").SendMessage("Press");
		// Records the smallest angle between the panel's forward and -z over 250 frames, so the
		// test passes if the panel passes that heading at any frame.
		float nearest = 180;
		for (int i = 0; i < 250; i++)
		{
			Host.Frame();
			nearest = Mathf.Min(nearest, Vector3.Angle(-Vector3.forward, turning.forward));
		}
		Assert.True(nearest < 1f, "nearest " + nearest);
	}

	[Fact]
	public void J27_ExitFadesInSavesTheLevelAndLoadsTheNextOnce()
	{
		Game.Open(Game.FirstChamber);
		FadeInOut fade = Find("Player/PlayerEyes").GetComponent<FadeInOut>();
		Host.Seconds(0.5f);
		// The fade-in is under way at 0.5 s, and the level is saved as 1 by then.
		Assert.True(fade.Alpha < 1f);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
		Host.Seconds(0.5f);
		Assert.Equal(0f, fade.Alpha);

		// The player walks in, steps back out and in again before the next level loads: one level change.
		Place(new Vector3(0, 0.9f, -7));
		Play.Face(new Vector3(0, 0.9f, -8.5f));
		Host.Press(KeyCode.W);
		// Walks into the exit until the fade starts, with a 100-frame limit.
		for (int i = 0; i < 100 && fade.Alpha == 0f; i++) Host.Frame();
		Host.Release(KeyCode.W);
		Assert.True(fade.Alpha > 0f);
		Play.Hold(KeyCode.S, 0.3f);
		Play.Hold(KeyCode.W, 0.3f);
		// Stepping out and in again does not change the level before the fade ends.
		Assert.Equal(Game.FirstChamber, Application.loadedLevel);
		Host.Seconds(0.6f);
		Assert.Equal(1, PlayerPrefs.GetInt("Level2_Opened"));
		// The next scene is loaded and marked opened.
		Assert.Equal(Game.FirstChamber + 1, Application.loadedLevel);
		GameObject next = Play.Player;
		Host.Seconds(2f);
		Assert.Equal(Game.FirstChamber + 1, Application.loadedLevel);
		// Two more seconds keep the same level and the same player, so no second load happened.
		Assert.Equal(next, Play.Player);
	}
}
