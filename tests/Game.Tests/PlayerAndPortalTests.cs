using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J11-J14 and J25: the player, the portal gun, going through portals and carrying, in the chamber.</summary>
public class PlayerAndPortalTests
{
	static PortalColisionController Pcc { get { return GameObject.FindWithTag("PortalController").GetComponent<PortalColisionController>(); } }

	/// <summary>The chamber opened, the player standing, then walked into the gun pickup.</summary>
	static void OpenWithGun()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(1.2f);
		Play.Hold(KeyCode.W, 1.2f);
		Host.Seconds(1.5f);
	}

	static void Shoot(int button, Vector3 at)
	{
		Play.Face(at);
		Play.Click(button);
		Host.Seconds(0.6f);
	}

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

		Play.Tap(KeyCode.P);
		Assert.Equal(Game.FirstChamber, Application.loadedLevel);
		Assert.NotEqual(player, Play.Player);
		Play.Tap(KeyCode.Escape);
		Assert.Equal(Game.Menu, Application.loadedLevel);
	}

	[Fact]
	public void J11_ZoomWithTheGunAndWalkingIntoACubePushesIt()
	{
		OpenWithGun();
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

		Play.Hold(KeyCode.W, 1.2f);
		Host.Seconds(1.5f);
		Assert.True(Play.Walker.AllowRedPortal && Play.Walker.AllowGreenPortal);
		Assert.False(GameObject.Find("Gun on stand"));

		// On the wide east wall the portal stands where the ray hit, facing the room.
		Shoot(1, new Vector3(10, 1.4f, 1));
		Assert.True(Pcc.portal1isON);
		Near(new Vector3(10, 1.4f, 1), Pcc.portal1.position, 0.05f);
		Near(-Vector3.right, Pcc.portal1.up, 1e-3f);
		Assert.NotNull(GameObject.Find("Portal_Shadow_Main"));
		Assert.Contains(Pcc.IgnoredWalls_P1.Values.Cast<Collider>(), c => c.name == "Wall East");

		// Near the wall's corner it is pushed in, clear of the north wall.
		Shoot(1, new Vector3(10, 1.4f, 9.6f));
		Assert.True(Pcc.portal1.position.z < 9.6f - 0.5f, "pushed in: " + Pcc.portal1.position);
		Assert.Single(Host.All<PortalCare>());

		Shoot(0, new Vector3(0, 1.4f, 10));
		Assert.True(Pcc.portal2isON);
		Near(-Vector3.forward, Pcc.portal2.up, 1e-3f);

		// A plain wall gives sparks and no portal; a panel too small gives the invalid sound.
		Transform before = Pcc.portal1;
		Shoot(1, new Vector3(-10, 1.4f, -2));
		Assert.NotNull(GameObject.Find("Sparks blue(Clone)"));
		Assert.Equal(before, Pcc.portal1);
		Shoot(1, new Vector3(-9.8f, 2.5f, 4));
		Assert.Equal(before, Pcc.portal1);
		Assert.Contains(Host.All<AudioSource>(), a => a.clip && a.clip.name == "portal-invalid-surface");
	}
}
