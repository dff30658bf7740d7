/*
 * Checks the scenes' visual effects and editor icons. Each test opens a scene through Game.Open or
 * a TestScene helper, advances frames with Host, then reads back material properties, transforms,
 * lights, render textures, GUI draws and gizmos. Expected values are mostly recomputed from
 * Time.time, from measured distances or from the 0.02 s step that several assertions multiply by.
 * Floats are compared to a few decimal places, and Rect values by their text form.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>J28 effects and J29 editor icons, where the example's scenes use them.</summary>
public class EffectTests
{
	[Fact]
	public void J28_TileAndScrollEffectsFollowTime()
	{
		// A fresh scene, so the texture offsets below start from the scene's own time.
		Game.Open(Game.FirstChamber);
		Material field = Find("Fizzler/Field").renderer.material;
		Material tube = Find("Funnel/Ray/Tube").renderer.material;
		Material pointer = Find("Laser/LaserBeam/Pointer").renderer.material;
		Transform spinning = Find("Gun on stand").transform;
		// Keeps each new pointer offset only when it differs from the last one kept, so a tile
		// held over several frames is recorded once and the list shows the order of tiles.
		List<float> bounce = new List<float>();
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			float x = pointer.GetTextureOffset("_MainTex").x;
			if (bounce.Count == 0 || bounce[bounce.Count - 1] != x) bounce.Add(x);
		}
		// The field shows a 4-tile strip at ten tiles a second; for example, Time.time 1.35 gives
		// (int)13.5 = 13, and 13 % 4 = 1, so an offset of 0.25.
		int frame = (int)(Time.time * 10) % 4;
		Assert.Equal(frame * 0.25f, field.GetTextureOffset("_MainTex").x, 4);
		// A scale of 0.25 in x shows one quarter of the texture, one tile of the four.
		Assert.Equal(new Vector2(0.25f, 1), field.GetTextureScale("_MainTex"));
		// Both tube textures scroll one unit per second, so their x offset equals the scene time.
		Assert.Equal(Time.time, tube.GetTextureOffset("_NoiseTex").x, 4);
		Assert.Equal(Time.time, tube.GetTextureOffset("_MainTex").x, 4);
		// Forward then back over the four tiles.
		Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f, 0.5f, 0.25f, 0f }, bounce.Take(7));
		// 250 degrees a second about z.
		Assert.Equal((250f * 0.02f * 60) % 360f, spinning.localEulerAngles.z, 1);
	}

	[Fact]
	public void J28_PortalOpeningEffectsGrowAndClipMatricesFollowThePortals()
	{
		// Portal 1 is shot at a wall point and given three frames, so its opening is caught while
		// still growing.
		TestScene.ChamberWithGun();
		Play.Face(new Vector3(10, 1.4f, 1));
		Play.Click(1);
		Host.Frames(3);
		Transform surface = Find("Portal1(Clone)/Surface").transform;
		GameObject wave = Find("Hit wave in(Clone)");
		// 0.21 is the surface's final x scale, so anything below it means the grow is still
		// running.
		Assert.True(surface.localScale.x < 0.21f);
		float bump = wave.renderer.material.GetFloat("_BumpAmt");
		// Mid-animation, the wave's distortion lies strictly between its ends; the range leaves
		// out the end values.
		Assert.InRange(bump, 1f, 127f);
		// After 0.4 s the opening has finished: the surface holds its full scale, the PortalAppear
		// component has removed itself and the wave object has been destroyed.
		Host.Seconds(0.4f);
		Assert.Equal(new Vector3(0.21f, 1, 0.35f), surface.localScale);
		Assert.Null(surface.GetComponent("PortalAppear"));
		Assert.Equal(new Vector3(515.3145f, 30.73787f, 298.2676f), Find("Portal1(Clone)/Frame").transform.localScale);
		Assert.False(wave);
		// The clip matrix published as a shader global must match the portal image renderer's
		// current world-to-local matrix.
		Assert.Equal(Find("Portal1(Clone)/Image").renderer.worldToLocalMatrix, (Matrix4x4)Host.ShaderGlobal("_ClipTextureMatrix_Portal_1"));

		// Up close the portal turns see-through with the camera's distance to it.
		Play.Shoot(0, new Vector3(0, 1.4f, 10));
		Play.Face(Pcc.portal1.position);
		Material image = Find("Portal1(Clone)/Image").renderer.material;
		Host.Press(KeyCode.W);
		Plane plane = new Plane(Pcc.portal1.up, Pcc.portal1.position);
		// Walks toward the portal until the camera is within 0.28 of its plane, giving up after
		// 300 frames so the test cannot hang.
		for (int i = 0; i < 300 && plane.GetDistanceToPoint(Camera.main.transform.position) > 0.28f; i++) Host.Frame();
		Host.Release(KeyCode.W);
		Host.Frame();
		float d = Mathf.Abs(plane.GetDistanceToPoint(Camera.main.transform.position));
		// Transparency ramps linearly between 0.15 and 0.3 of distance; for example, d = 0.25
		// gives 1 - 0.05 / 0.15 ≈ 0.667.
		float expected = d <= 0.15f ? 0 : d >= 0.3f ? 1 : 1 - (0.3f - d) / 0.15f;
		Assert.Equal(expected, image.GetFloat("_TransValue"), 3);
		// Shows the walk really got within the 0.3 band, so the ramp was exercised and not the
		// fully opaque case.
		Assert.True(expected < 1f);
	}

	[Fact]
	public void J28_LightsDimByDistanceAndTime()
	{
		Game.Open(Game.FirstChamber);
		Host.Frame();
		// The laser's flare: full within 6, none past 15, in between linear.
		Play.Player.transform.position = new Vector3(22.5f + 10, 0.9f, 2 - 4);
		Host.Seconds(0.2f);
		float distance = Vector3.Distance(Find("Laser/LensFlare").transform.position, Camera.main.transform.position);
		// Brightness runs from 1 at distance 6 down to 0 at 15, so it is (15 - d) / 9; for
		// example, d = 10 gives 5 / 9 ≈ 0.556.
		Assert.Equal((15 - distance) / 9, Find("Laser/LensFlare").GetComponent<LensFlare>().brightness, 3);

		// A plain wall's sparks fade: the light in a second, the flare over ten.
		Play.Player.transform.position = new Vector3(0, 0.9f, 1.6f);
		Host.Frames(2);
		// Registers portal 1 by hand and creates it on a plain wall, so the sparks come from that
		// wall hit.
		Pcc.PortalRegister1.PortalPrefab = Play.Player.GetComponent<PortalShoot>().Portal1;
		Pcc.PortalRegister1.Prepared = true;
		Pcc.CreatePortals(false, Vector3.zero, new Vector3(-10, 1.4f, 0));
		GameObject sparks = Find("Sparks blue(Clone)");
		Host.Frames(25);
		// Twenty-five frames of 0.02 s are 0.5 s: half of the light's one-second fade and one
		// twentieth of the flare's ten.
		Assert.Equal(0.5f, sparks.light.intensity, 2);
		Assert.Equal(1f - 0.05f, sparks.GetComponent<LensFlare>().brightness, 2);

		// A fizzled cube's light goes out between one and one and a half seconds.
		Host.Seconds(2.5f);
		// Tagging the dispensed cube Deleted is what makes it fizzle and spawn the fizzle light.
		GameObject cube = Host.All<DestroyObject>().First().gameObject;
		cube.tag = "Deleted";
		Host.Frames(2);
		Light light = Find("Fizzle light(Clone)").light;
		// 1.25 s sits midway between one and one and a half seconds, so the light is expected at
		// half.
		Host.Seconds(1.25f);
		Assert.Equal(0.5f, light.intensity, 1);
	}

	[Fact]
	public void J28_CubemapsRenderAtTheQualitysSize()
	{
		Game.Open(Game.FirstChamber);
		Host.Frames(2);
		// The gun's and the stand's reflections are render textures held in the _Cube slot of
		// their shared materials.
		RenderTexture gun = (RenderTexture)Play.Walker.GunModel.renderer.sharedMaterial.GetTexture("_Cube");
		RenderTexture stand = (RenderTexture)Find("Gun on stand").renderer.sharedMaterial.GetTexture("_Cube");
		Assert.Equal(64, gun.width);
		Assert.Equal(63, Host.RenderedFaces(gun));
		Assert.Equal(128, stand.width);
		// Raising the quality level makes new, larger cubemaps: 256 for the gun and 512 for the
		// stand.
		QualitySettings.SetQualityLevel(5, true);
		Host.Frame();
		Assert.Equal(256, ((RenderTexture)Play.Walker.GunModel.renderer.sharedMaterial.GetTexture("_Cube")).width);
		Assert.Equal(512, ((RenderTexture)Find("Gun on stand").renderer.sharedMaterial.GetTexture("_Cube")).width);
		// The old 64-pixel texture has been destroyed, which Unity's object bool reports as false.
		Assert.False(gun);
	}

	[Fact]
	public void J28_MinimapDrawsItsCameraAndTheSpawnerThrowsAShortLivedSphere()
	{
		Game.Open(Game.FirstChamber);
		Host.Frame();
		Camera minimapCamera = Find("Minimap").camera;
		Assert.Equal(1f, minimapCamera.aspect);
		// Exactly one GUI draw uses the minimap camera's target texture; Single fails if there are
		// none or several.
		GuiDraw drawn = Host.GuiDrawn.Single(d => d.texture == minimapCamera.targetTexture);
		Assert.Equal(new Rect(0, 0, 256, 256).ToString(), drawn.rect.ToString());
		Assert.Equal(256, minimapCamera.targetTexture.width);
		Assert.Equal(16, minimapCamera.targetTexture.depth);

		Game.Open(Game.Finish);
		Host.Frame();
		Host.MoveMouse(new Vector3(400, 300, 0));
		Host.PressMouse(0);
		Host.Frame();
		// The ray is the main camera's ray through the clicked pixel, recomputed to locate the
		// spawned sphere.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(400, 300, 0));
		GameObject sphere = Find("Sphere");
		// The sphere appears 4 units along the ray and is not rendered on its first frame.
		Assert.Equal(ray.origin + ray.direction * 4, sphere.transform.position);
		Assert.False(sphere.renderer.enabled);
		Host.Frame();
		// The launch is 2000 as a force over one 0.02 s step, so 40 along the ray, checked to the
		// nearest whole unit.
		Assert.Equal(2000f * 0.02f, Vector3.Dot(sphere.rigidbody.velocity, ray.direction), 0);
		Host.Seconds(0.5f);
		// The sphere is destroyed within half a second.
		Assert.False(sphere);
	}

	[Fact]
	public void J28_BodiesAreShakenCappedAndKeptUp()
	{
		Game.Open(Game.FirstChamber);
		// The dispenser shakes its new cube out after a second.
		GameObject cube = null;
		// Polls up to 80 frames until a dispensed cube exists and moves upward at 0.1 or more;
		// FirstOrDefault leaves cube null until one does.
		for (int i = 0; i < 80 && (cube == null || cube.rigidbody.velocity.y < 0.1f); i++)
		{
			Host.Frame();
			cube = Host.All<DestroyObject>().Select(d => d.gameObject).FirstOrDefault();
		}
		Assert.Equal(0.2f, cube.rigidbody.velocity.y, 3);

		GameObject thrown = Find("Cube");
		thrown.transform.position = new Vector3(0, 3, -3);
		thrown.rigidbody.velocity = new Vector3(0, 0, 40);
		Host.Frame();
		// A thrown speed of 40 is capped to a magnitude of 25 after one frame.
		Assert.Equal(25f, thrown.rigidbody.velocity.magnitude, 2);

		// Touching the funnel's zone while it is on layer 22, the cube's keeper lifts it 0.01.
		Game.Open(Game.FirstChamber);
		GameObject kept = Find("Cube");
		// Kinematic, so gravity cannot move the cube and any change in height comes from the
		// keeper alone.
		kept.rigidbody.isKinematic = true;
		kept.transform.position = new Vector3(39, 2, 4);
		Host.Frames(2);
		// Placed at y 2, the cube is 2.01 after two frames, the keeper's lift of 0.01.
		Assert.Equal(2.01f, kept.transform.position.y, 4);
	}

	[Fact]
	public void J29_EditorIconsAreDrawnWhereTheirObjectsAre()
	{
		Game.Open(Game.FirstChamber);
		IList<KeyValuePair<Vector3, string>> icons = Host.DrawGizmos();
		// An icon counts as drawn when one gizmo has that texture name and lies within 1e-4 of the
		// expected point.
		System.Func<string, Vector3, bool> drawn = (name, at) => icons.Any(i => i.Value == name && (i.Key - at).magnitude < 1e-4f);
		// The player's icon sits 0.2 above its position; the other icons sit exactly at their
		// objects.
		Assert.True(drawn("PlayerIcon.tif", Play.Player.transform.position + new Vector3(0, 0.2f, 0)));
		Assert.True(drawn("CubeIcon.tif", Find("Cube").transform.position));
		Assert.True(drawn("FloorButtonIcon.tif", Find("Floor button").transform.position));
		Assert.True(drawn("Handler.tif", Find("Predefined panel A").GetComponent<PortalOnSide>().Handler.position));
		Assert.True(drawn("LaserIcon.tif", Find("Laser").transform.position));
		Assert.True(drawn("LaserAcceptorIcon.tif", Find("Laser acceptor").transform.position));
		Assert.True(drawn("LaserCubeIcon.tif", Find("Laser cube").transform.position));
		Assert.True(drawn("SwitcherIcon.tif", Find("Switcher").transform.position));
		Assert.True(drawn("platformIcon.tif", Find("Platform A").transform.position));
	}
}
