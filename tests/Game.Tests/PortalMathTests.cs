using UnityEngine;
using Xunit;

/// <summary>The portal mapping and placement rotation, computed by the scripts on the stand-in's math.</summary>
public class PortalMathTests
{
	static PortalColisionController Controller()
	{
		GameObject pc = new GameObject("PortalController");
		pc.tag = "PortalController";
		return pc.AddComponent<PortalColisionController>();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void WallToFloorMappingCarriesPointsAndDirectionsThroughThePair()
	{
		PortalColisionController pcc = null;
		Transform wall = null, floor = null;
		TestScene.Open(() =>
		{
			pcc = Controller();
			wall = new GameObject("Wall portal").transform;
			wall.position = new Vector3(4.5f, 1.5f, 0);
			wall.rotation = Quaternion.FromToRotation(Vector3.up, Vector3.right);
			floor = new GameObject("Floor portal").transform;
			floor.position = new Vector3(0, 0, 3);
		});
		pcc.AddPortal(wall, 1);
		pcc.AddPortal(floor, 2);

		Assert.True(pcc.portal1isON && pcc.portal2isON);
		// A point that has gone 0.5 into portal 1 is 0.5 out of portal 2, and one still 0.5 in front of
		// portal 1 is its clone's place, 0.5 behind portal 2.
		Near(floor.position + Vector3.up * 0.5f, pcc.Reflection1To2.MultiplyPoint3x4(wall.position - Vector3.right * 0.5f));
		Near(floor.position - Vector3.up * 0.5f, pcc.Reflection1To2.MultiplyPoint3x4(wall.position + Vector3.right * 0.5f));
		// Moving into portal 1 is moving up out of portal 2, and the way back undoes it.
		Near(Vector3.up, pcc.Rotation1To2 * -Vector3.right);
		Near(wall.position - Vector3.right * 0.5f, pcc.Reflection2To1.MultiplyPoint3x4(floor.position + Vector3.up * 0.5f));
	}

	[Fact]
	public void PortalShotOnWallAndFloorStandsUpAlongTheSurfaceNormal()
	{
		PortalColisionController pcc = null;
		PortalShoot shooter = null;
		TestScene.Open(() =>
		{
			pcc = Controller();
			GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
			wall.layer = 8;
			wall.transform.position = new Vector3(5, 1, 0);
			wall.transform.localScale = new Vector3(1, 10, 10);
			GameObject floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
			floor.layer = 8;
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.transform.localScale = new Vector3(8, 1, 8);
			GameObject player = new GameObject("Shooter", typeof(Camera));
			shooter = player.AddComponent<PortalShoot>();
			shooter.mainCamera = player.camera;
			shooter.layerMask = 1 << 8;
			shooter.layerMaskFail = 1 << 9;
			shooter.Portal1 = new GameObject("Portal1 prefab").transform;
			shooter.PortalCheck = Host.Asset(() => new GameObject("Check")).transform;
		});

		shooter.transform.position = new Vector3(0, 1, 0);
		shooter.transform.rotation = Quaternion.LookRotation(Vector3.right);
		shooter.MakePortal(1);
		Assert.True(pcc.PortalRegister1.Prepared);
		Near(new Vector3(4.5f, 1, 0), pcc.PortalRegister1.Position);
		Near(-Vector3.right, pcc.PortalRegister1.Rotation * Vector3.up);

		shooter.transform.position = new Vector3(0, 2, -1);
		shooter.transform.rotation = Quaternion.LookRotation(new Vector3(0, -2, 1));
		shooter.MakePortal(1);
		Near(new Vector3(0, 0, 0), pcc.PortalRegister1.Position);
		Near(Vector3.up, pcc.PortalRegister1.Rotation * Vector3.up);
	}
}
