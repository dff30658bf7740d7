using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>J11-J14 and J25: the player, the portal gun, going through portals and carrying, in the chamber.</summary>
public class PlayerAndPortalTests
{
	static void Near(Vector3 expected, Vector3 actual, float tolerance)
	{
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void J11_PlayerStandsWalksJumpsTurnsLooksAndUsesItsKeys()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(1.2f);
		GameObject player = Play.Player;
		FpsWalker walker = Play.Walker;
		Assert.True(player.GetComponent<CharacterController>().isGrounded);
		Vector3 start = player.transform.position;
		Assert.Equal(0.9f, start.y, 2);

		Play.Hold(KeyCode.D, 0.5f);
		Host.Seconds(0.5f);
		Assert.True(player.transform.position.x - start.x > 0.5f);
		Assert.Equal(start.z, player.transform.position.z, 2);

		Host.Press(KeyCode.Space);
		Host.Seconds(0.2f);
		Host.Release(KeyCode.Space);
		Assert.True(player.transform.position.y > start.y + 0.3f);
		Host.Seconds(1f);
		Assert.Equal(start.y, player.transform.position.y, 2);
		Assert.True(player.GetComponent<CharacterController>().isGrounded);

		Play.Turn(90);
		Assert.Equal(90f, player.transform.eulerAngles.y, 1);
		Play.Pitch(45);
		Host.Seconds(0.5f);
		Assert.Equal(315f, walker.Eyes.transform.localEulerAngles.x, 1);
		Play.Pitch(-90);
		Host.Seconds(0.5f);
		Assert.Equal(45f, walker.Eyes.transform.localEulerAngles.x, 1);

		Play.Tap(KeyCode.Q);
		Assert.Equal(0.1f, Time.timeScale);
		Play.Tap(KeyCode.Q);
		Assert.Equal(1f, Time.timeScale);

		// A wall stops the player.
		Play.Face(new Vector3(-10, 0.9f, player.transform.position.z));
		Play.Hold(KeyCode.W, 4.5f);
		Assert.Equal(-10f + 0.3f, player.transform.position.x, 2);

		Play.Tap(KeyCode.P);
		Assert.Equal(Game.FirstChamber, Application.loadedLevel);
		Assert.NotEqual(player, Play.Player);
		Play.Tap(KeyCode.Escape);
		Assert.Equal(Game.Menu, Application.loadedLevel);
	}

	[Fact]
	public void J11_ZoomWithTheGunAndWalkingIntoACubePushesIt()
	{
		TestScene.ChamberWithGun();
		Camera eyes = Play.Walker.Eyes.camera;
		Assert.Equal(70f, eyes.fieldOfView, 1);
		Play.Tap(KeyCode.R);
		Host.Seconds(0.5f);
		Assert.Equal(15f, eyes.fieldOfView, 1);
		Play.Tap(KeyCode.R);
		Host.Seconds(0.5f);
		Assert.Equal(70f, eyes.fieldOfView, 1);

		GameObject cube = GameObject.Find("Cube");
		Play.Face(cube.transform.position);
		Host.Press(KeyCode.W);
		for (int i = 0; i < 150 && cube.rigidbody.velocity.magnitude == 0; i++) Host.Frame();
		Host.Release(KeyCode.W);
		Assert.True(cube.rigidbody.velocity.y > 0f);
		Assert.True(new Vector2(cube.rigidbody.velocity.x, cube.rigidbody.velocity.z).magnitude > 0.5f);
	}

	[Fact]
	public void J12_GunShootsBothColoursFitsPortalsAndRefusesBadSurfaces()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(1.2f);
		Assert.False(Play.Walker.AllowRedPortal);
		Play.Click(1);
		Host.Seconds(0.5f);
		Assert.False(Pcc.portal1);

		Play.TakeGun();
		Assert.True(Play.Walker.AllowRedPortal && Play.Walker.AllowGreenPortal);
		Assert.False(GameObject.Find("Gun on stand"));

		// On the wide east wall the portal stands where the ray hit, facing the room, raised just enough for
		// its full box (2.925 high) to clear the floor.
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Assert.True(Pcc.portal1isON);
		Near(new Vector3(10, 1.4625f, 1), Pcc.portal1.position, 0.01f);
		Near(-Vector3.right, Pcc.portal1.up, 1e-3f);
		Assert.NotNull(GameObject.Find("Portal_Shadow_Main"));
		Assert.Contains(Pcc.IgnoredWalls_P1.Values.Cast<Collider>(), c => c.name == "Wall East");

		// Near the wall's corner it is pushed in, clear of the north wall.
		Play.Shoot(1, new Vector3(10, 1.4f, 9.6f));
		Assert.True(Pcc.portal1.position.z < 9.6f - 0.5f, "pushed in: " + Pcc.portal1.position);
		Assert.Single(Host.All<PortalCare>());

		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		Assert.True(Pcc.portal2isON);
		Near(-Vector3.forward, Pcc.portal2.up, 1e-3f);

		// A plain wall gives sparks and no portal; a panel too small gives the invalid sound.
		Transform before = Pcc.portal1;
		Play.Shoot(1, new Vector3(-10, 1.4f, -2));
		Assert.NotNull(GameObject.Find("Sparks blue(Clone)"));
		Assert.Equal(before, Pcc.portal1);
		Play.Shoot(1, new Vector3(-9.8f, 2.5f, 4));
		Assert.Equal(before, Pcc.portal1);
		Assert.Contains(Host.All<AudioSource>(), a => a.clip && a.clip.name == "portal-invalid-surface");

		// A cube in front of the portal-able wall makes the shot fail there.
		GameObject cube = GameObject.Find("Cube");
		cube.rigidbody.isKinematic = true;
		cube.transform.position = new Vector3(8, 1.4f, 4);
		Play.Shoot(1, new Vector3(10, 1.4f, 4));
		Assert.Equal(before, Pcc.portal1);

		// A trigger zone on the way (the predefined trigger) lets the shot through to panel A.
		Play.Shoot(1, new Vector3(-9.7f, 1.6f, 0.5f));
		Near(new Vector3(-9.7f, 1.6f, 0.5f), Pcc.portal1.position, 0.1f);
	}

	[Fact]
	public void J13_PlayerWalkingIntoPortal1ComesOutOfPortal2WithItsMotionTurned()
	{
		TestScene.ChamberWithGun();
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		Play.Face(Pcc.portal1.position);
		GameObject player = Play.Player;
		Host.Press(KeyCode.W);
		for (int i = 0; i < 300 && player.transform.position.z < 5; i++) Host.Frame();
		// Out of the north wall's portal, a little in front of it, moving away from it into the room.
		Near(new Vector3(Pcc.portal2.position.x, 0.9f, 9.6f), player.transform.position, 0.6f);
		Assert.True(Play.Walker.Velocity.z < -50f && Mathf.Abs(Play.Walker.Velocity.x) < 10f, "velocity " + Play.Walker.Velocity);
		Near(-Vector3.forward, player.transform.forward, 0.1f);
		Host.Seconds(1f);
		Host.Release(KeyCode.W);
		Assert.True(player.transform.position.z < 8f);
		Assert.Null(player.GetComponent("ModifiedFpsScript"));
		Assert.Equal("Player", player.tag);
	}

	[Fact]
	public void J13_CubeFallingIntoAFloorPortalFliesOutOfTheWallPortal()
	{
		TestScene.ChamberWithGun();
		Play.Shoot(0, new Vector3(4, 0, 5));
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Assert.True(Pcc.portal1isON && Pcc.portal2isON && Pcc.Collision1isON && Pcc.Collision2isON);
		GameObject cube = GameObject.Find("Cube");
		cube.transform.position = Pcc.portal2.position + new Vector3(0, 3, 0);
		float fallSpeed = 0;
		ModifiedObjectScript mos = null;
		for (int i = 0; i < 100 && cube.transform.position.y > -0.2f; i++)
		{
			fallSpeed = -cube.rigidbody.velocity.y;
			Host.Frame();
			mos = mos ?? (ModifiedObjectScript)cube.GetComponent("ModifiedObjectScript");
		}
		Assert.NotNull(mos);
		Host.Frame();
		// The clone took over: the object called "Cube" is now the one at the wall portal.
		GameObject real = GameObject.Find("Cube");
		Assert.False(real.rigidbody.isKinematic);
		Assert.Equal(Movable, real.layer);
		Assert.True(real.transform.position.x > 9f, "at " + real.transform.position);
		Assert.True(real.rigidbody.velocity.x < -0.9f * 0.95f * fallSpeed, "velocity " + real.rigidbody.velocity + " fall " + fallSpeed);
		Host.Seconds(0.5f);
		Assert.True(real.transform.position.x < 8f);
		Assert.Null(GameObject.Find("Cube(Clone)"));
	}

	const int Movable = 11;

	[Fact]
	public void J13_MagnetsSteerFastBodiesTowardAPortalTheyHeadInto()
	{
		TestScene.ChamberWithGun();
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		GameObject cube = GameObject.Find("Cube");
		cube.transform.position = new Vector3(6, 1.4f, 1.5f);
		cube.rigidbody.velocity = new Vector3(10, 0, 1);
		Host.Frames(5);
		// Steering is sideways only, toward the portal: 4 per second squared takes off 0.4 in five frames.
		Assert.Equal(0.6f, cube.rigidbody.velocity.z, 1);
		Assert.Equal(10f, cube.rigidbody.velocity.x, 1);
		Vector3 toPortal;

		FpsWalker walker = Play.Walker;
		Play.Face(Pcc.portal1.position);
		walker.Velocity = Quaternion.AngleAxis(10, Vector3.up) * (Pcc.portal1.position - Play.Player.transform.position).normalized * 400;
		Vector3 start = walker.Velocity;
		toPortal = Pcc.portal1.position - Play.Player.transform.position;
		Host.Frame();
		start.y = walker.Velocity.y = toPortal.y = 0;
		Assert.True(Vector3.Angle(walker.Velocity, toPortal) < Vector3.Angle(start, toPortal));
	}

	[Fact]
	public void J14_CarryingPicksUpHoldsTurnsAndDropsTheCube()
	{
		TestScene.ChamberWithGun();
		GameObject cube = GameObject.Find("Cube");
		Play.PickUp(cube);
		Play.Face(Play.Player.transform.position + Play.Player.transform.forward * 10 + Vector3.up * 0.5f);
		Host.Seconds(0.5f);
		DragObject drag = cube.GetComponent<DragObject>();
		Assert.True(drag.IsHolderAssigned());
		Transform player = Play.Player.transform;
		Vector3 local = player.InverseTransformPoint(cube.transform.position);
		Assert.Equal(1.3f, local.z, 1);
		Quaternion held = cube.transform.rotation;
		Play.Tap(KeyCode.R);
		Host.Seconds(0.5f);
		Assert.Equal(90f, Vector3.Angle(held * Vector3.up, cube.transform.rotation * Vector3.up), 0);
		Play.Tap(KeyCode.E);
		Host.Seconds(1f);
		Assert.False(drag.IsHolderAssigned());
		Assert.InRange(cube.transform.position.y, 0.24f, 0.26f);

		// Held again, then left behind by a sharp turn: it is dropped.
		Play.Face(cube.transform.position);
		Play.Tap(KeyCode.E);
		Host.Seconds(0.3f);
		Assert.True(drag.IsHolderAssigned());
		Play.Turn(150, 1);
		Host.Frames(3);
		Assert.False(drag.IsHolderAssigned());

		// Destroyed while held: the next cube is taken up as the first was.
		Play.PickUp(cube);
		Host.Seconds(0.3f);
		Assert.True(drag.IsHolderAssigned());
		Object.Destroy(cube);
		Host.Frames(2);
		GameObject second = Chamber.CompanionCube("Second cube", player.position + player.forward - Vector3.up * 0.65f);
		Play.PickUp(second);
		Host.Seconds(0.3f);
		Assert.True(second.GetComponent<DragObject>().IsHolderAssigned());
	}

	[Fact]
	public void J14_HeldCubeCarriedThroughAPortalStaysHeld()
	{
		TestScene.ChamberWithGun();
		// The gun is put away while carrying, so the portals are opened first.
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		GameObject cube = GameObject.Find("Cube");
		Play.PickUp(cube);
		Play.Face(Pcc.portal1.position);
		GameObject player = Play.Player;
		Host.Press(KeyCode.W);
		for (int i = 0; i < 400 && player.transform.position.z < 5; i++) Host.Frame();
		Host.Release(KeyCode.W);
		Host.Seconds(0.5f);
		Assert.True(player.transform.position.z > 7f, "player at " + player.transform.position);
		GameObject held = player.GetComponent<FPSDragObject>().HoldObject;
		Assert.NotNull(held);
		Assert.Equal(player, held.GetComponent<DragObject>().Holder);
		Vector3 local = player.transform.InverseTransformPoint(held.transform.position);
		Assert.True(local.z > 0.8f && local.z < 1.6f, "held at " + local);
	}

	[Fact]
	public void J25_PredefinedSurfacesOpenPortalsAtTheirCentre()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(0.5f);
		PortalOnSide side = GameObject.Find("Predefined panel A").GetComponent<PortalOnSide>();
		Near(Vector3.right, side.SideNormal, 1e-4f);
		Near(new Vector3(-9.7f, 1.6f, 0.5f), side.CenterPoint, 1e-3f);

		// Its handle moved and put back while centring is off, then centring on: the centre is found again.
		side.isCentered = false;
		side.Handler.position += Vector3.up;
		Host.Frame();
		side.Handler.position -= Vector3.up;
		Host.Frame();
		side.isCentered = true;
		Host.Frame();
		Near(new Vector3(-9.7f, 1.6f, 0.5f), side.CenterPoint, 1e-3f);

		// Walking into the trigger opens portal 1 there, facing the room.
		Play.WalkTo(new Vector3(-5.5f, 0.9f, 0.5f));
		Assert.True(Pcc.portal1isON);
		Near(side.CenterPoint, Pcc.portal1.position, 1e-3f);
		Near(Vector3.right, Pcc.portal1.up, 1e-3f);

		// The switch, pressed with E, cycles the predefined surfaces: A (where portal 1 stands already), B, then A.
		Play.WalkTo(new Vector3(-3, 0.9f, 7.2f), 0.1f);
		Play.Face(new Vector3(-3, 1.2f, 8));
		Vector3 b = GameObject.Find("Predefined panel B").GetComponent<PortalOnSide>().CenterPoint;
		foreach (Vector3 expected in new[] { side.CenterPoint, b, side.CenterPoint })
		{
			Play.Tap(KeyCode.E);
			Host.Seconds(0.5f);
			Near(expected, Pcc.portal1.position, 1e-3f);
			Host.Seconds(2.5f);
		}
	}
}
