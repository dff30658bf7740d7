/*
 * Tests the portal rules: how a body's zone memberships reduce to one zone, how the controller's
 * flags and calls switch portals, scanners and mappings on and off, where the portal view cameras
 * stand, and when a held cube is dropped. Each test builds a fresh scene through TestScene.Open,
 * Game.Open or OpenBoth, then steps frames with Host. Assertions read the shared controller
 * through Pcc. Tests run one at a time because they share one world.
 */
using System;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>The rules the portal jobs rest on: zone patterns, the controller's states, the views, drops.</summary>
public class PortalRulesTests
{
	[Fact]
	public void ZonePatternsDecideWhereABodyIs()
	{
		PortalsStuff stuff = null;
		Collider body = null;
		TestScene.Open(() =>
		{
			Chamber.PortalController();
			GameObject portal = new GameObject("Portal1");
			portal.tag = "Portal1";
			stuff = portal.AddComponent<PortalsStuff>();
			body = Build.Box("Body", null, Vector3.zero, Vector3.one, 0, false).collider;
		});
		Host.Frame();
		// Marks each of the four zones Modified if it is in the given set and Remove if not, then
		// steps a frame so the controller can reduce them. The result is read from
		// portal1_objects, keyed by the game object's instance id, and is "gone" when no entry is
		// left. For example, Outside plus Ignore reduces to Block2.
		Func<Zone[], object> zoneFor = present =>
		{
			foreach (Zone z in new[] { Zone.Inside, Zone.Outside, Zone.Ignore, Zone.Block })
				stuff.AddToZone(body, z, Array.IndexOf(present, z) >= 0 ? Status.Modified : Status.Remove);
			Host.Frame();
			iObject entry = Pcc.portal1_objects[body.gameObject.GetInstanceID()] as iObject;
			return entry == null ? (object)"gone" : entry.zone;
		};
		Assert.Equal(Zone.Outside, zoneFor(new[] { Zone.Outside }));
		Assert.Equal(Zone.Block, zoneFor(new[] { Zone.Outside, Zone.Block }));
		Assert.Equal(Zone.Block2, zoneFor(new[] { Zone.Outside, Zone.Ignore }));
		Assert.Equal(Zone.Inside, zoneFor(new[] { Zone.Inside, Zone.Outside, Zone.Ignore }));
		Assert.Equal(Zone.Ignore, zoneFor(new[] { Zone.Ignore }));
		Assert.Equal("gone", zoneFor(new Zone[0]));

		// A tracked collider destroyed and its object back in the zone with a new one before the cleanup.
		stuff.AddToZone(body, Zone.Inside, Status.Modified);
		GameObject bodyObject = body.gameObject;
		// The entry is keyed by the game object, not the collider, so the replacement BoxCollider
		// on the same object should still find it as Inside.
		UnityEngine.Object.DestroyImmediate(body);
		body = bodyObject.AddComponent<BoxCollider>();
		Assert.Equal(Zone.Inside, zoneFor(new[] { Zone.Inside }));
	}

	[Fact]
	public void ControllerStatesTurnPortalsScannersAndMappingsOnAndOff()
	{
		Game.Open(Game.FirstChamber);
		Host.Frame();
		PortalColisionController pcc = Pcc;
		// p1 faces -x and p2 faces +x, 0.2 apart, so the two portals stand back to back and close.
		Transform p1 = new GameObject("P1").transform, p2 = new GameObject("P2").transform;
		p1.rotation = Quaternion.FromToRotation(Vector3.up, -Vector3.right);
		p2.rotation = Quaternion.FromToRotation(Vector3.up, Vector3.right);
		p2.position = new Vector3(0.2f, 0, 0);
		pcc.AddPortal(p1, 1);
		Assert.True(pcc.portal1isON);
		Collider scanIn = new GameObject("In", typeof(BoxCollider)).collider, scanOut = new GameObject("Out", typeof(BoxCollider)).collider;
		// A scanner with only its inner collider does not count. Collision1isON turns on only
		// after the out collider is added too.
		pcc.AddCollision(scanIn, new Mesh(), 1);
		Assert.False(pcc.Collision1isON);
		pcc.AddOutCollision(scanOut, 1);
		Assert.True(pcc.Collision1isON);

		// Back to back and close, the shields go; both on, the mapping is computed.
		pcc.Shield1 = new GameObject("S1", typeof(BoxCollider)).collider;
		pcc.Shield2 = new GameObject("S2", typeof(BoxCollider)).collider;
		pcc.AddPortal(p2, 2);
		Assert.NotEqual(Matrix4x4.identity, pcc.Reflection1To2);
		Host.Frame();
		Assert.False(pcc.Shield1);
		Assert.False(pcc.Shield2);

		// A delete and an add in one update: the delete clears the add, and the portal ends off.
		pcc.portal1WasDeleted = true;
		pcc.portal1WasAdded = true;
		pcc.portal1 = p1;
		// Applies both pending flags in one pass.
		pcc.PropertiesUpdate();
		Assert.False(pcc.portal1isON);
		pcc.DestroyPortal(2, false);
		Assert.False(pcc.portal2isON);
		// Destroying portal 2 resets the reverse mapping to identity.
		Assert.Equal(Matrix4x4.identity, pcc.Reflection2To1);
		Host.Frame();
		// A destroyed Unity object compares as false, so this checks that the scanner was removed
		// once portal 2 was gone.
		Assert.False(scanIn);
	}

	/// <summary>
	/// The setup runs before the chamber opens, so saved settings are in place when the portals are
	/// made.
	/// </summary>
	static void OpenBoth(Action setup)
	{
		TestScene.ChamberWithGun(setup);
		Play.Shoot(1, new Vector3(10, 1.4f, 1));
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
	}

	[Fact]
	public void PortalViewsStandWhereTheCameraComesOutAtTheSavedQuality()
	{
		OpenBoth(() => PlayerPrefs.SetString("PortalQualitySettings", "Fast"));
		Transform main = Camera.main.transform;
		Camera view1 = Pcc.portal1.Find("Image/Active").GetComponentInChildren<Camera>();
		Camera view2 = Pcc.portal2.Find("Image/Active").GetComponentInChildren<Camera>();
		// Each view camera sits at the main camera's position mapped through that portal's
		// reflection matrix.
		Assert.True((Pcc.Reflection1To2.MultiplyPoint3x4(main.position) - view1.transform.position).magnitude < 1e-4f);
		Assert.True(Pcc.Rotation1To2 * main.rotation == view1.transform.rotation);
		Assert.True((Pcc.Reflection2To1.MultiplyPoint3x4(main.position) - view2.transform.position).magnitude < 1e-4f);
		Assert.Equal(view1.targetTexture, Pcc.portal1.Find("Image/Active").renderer.material.mainTexture);
		// The width is read now because the second OpenBoth rebuilds the scene. "Fast" should give
		// 256 and "High" 1024.
		int fast = view1.targetTexture.width;

		OpenBoth(() => PlayerPrefs.SetString("PortalQualitySettings", "High"));
		Assert.Equal(256, fast);
		Assert.Equal(1024, Pcc.portal1.Find("Image/Active").GetComponentInChildren<Camera>().targetTexture.width);
	}

	[Fact]
	public void HeldCubeJammedIntoACornerIsDropped()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(1f);
		GameObject cube = GameObject.Find("Cube");
		Play.PickUp(cube);
		DragObject drag = cube.GetComponent<DragObject>();
		Assert.True(drag.IsHolderAssigned());
		// Into the corner of the west wall and the partition, down to the floor: three contacts.
		Play.Face(new Vector3(-10, 0, -5.8f));
		Host.Press(KeyCode.W);
		// The loop stops after 400 frames, so a cube that is never dropped fails the next assert
		// instead of hanging the test.
		for (int i = 0; i < 400 && drag.IsHolderAssigned(); i++) Host.Frame();
		Host.Release(KeyCode.W);
		Assert.False(drag.IsHolderAssigned());
		Assert.True(cube.transform.position.x < -9f && cube.transform.position.z < -4.8f, "at " + cube.transform.position);
	}
}
