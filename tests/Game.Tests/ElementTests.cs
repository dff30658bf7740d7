using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J15-J24, J26, J27: the test elements, in the chamber and its element hall.</summary>
public class ElementTests
{
	static readonly Color Green = new Color(0f, 0.85f, 0f), Gray = new Color(0.15f, 0.15f, 0.15f);

	static PortalColisionController Pcc { get { return GameObject.FindWithTag("PortalController").GetComponent<PortalColisionController>(); } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static TObject Element(string name) { return Find(name).GetComponent<TObject>(); }

	static Material Light(string element, string child, string material)
	{
		return Find(element + "/" + child).renderer.materials.First(m => m.name == material + " (Instance)");
	}

	static void Open()
	{
		Game.Open(Game.FirstChamber);
		Host.Seconds(0.5f);
	}

	/// <summary>Puts the player down somewhere, as the level's start would, and lets it land.</summary>
	static void Place(Vector3 position)
	{
		Play.Player.transform.position = position;
		Host.Seconds(0.3f);
	}

	static void WalkTo(Vector3 point)
	{
		Play.Face(point);
		Host.Press(KeyCode.W);
		for (int i = 0; i < 300; i++)
		{
			Vector3 d = point - Play.Player.transform.position;
			d.y = 0;
			if (d.magnitude < 0.2f) break;
			Host.Frame();
		}
		Host.Release(KeyCode.W);
		Host.Seconds(0.5f);
	}

	static GameObject NewTObject(string name, bool mechanical, params GameObject[] activation)
	{
		GameObject go = new GameObject(name);
		TObject t = go.AddComponent<TObject>();
		t.UseMechanicActivation = mechanical;
		t.ActivationObjects = activation;
		return go;
	}

	static void Mechanics(GameObject source, bool on)
	{
		TObject t = source.GetComponent<TObject>();
		t.MechanicsIsActive = on;
		t.StateUpdate();
	}

	[Fact]
	public void J15_ElementsFollowTheirActivationEnablingAndDeactivationArrays()
	{
		GameObject a = null, b = null, both = null, once = null, enabled = null, stopped = null, toggle = null;
		TestScene.Open(() =>
		{
			a = NewTObject("A", true);
			b = NewTObject("B", true);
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
		});
		Host.Frame();
		Mechanics(a, true);
		Assert.False(both.GetComponent<TObject>().Active);
		Assert.True(once.GetComponent<TObject>().Active);
		Assert.False(enabled.GetComponent<TObject>().Enable);
		Assert.False(enabled.GetComponent<TObject>().Active);
		Mechanics(b, true);
		Assert.True(both.GetComponent<TObject>().Active);
		Assert.True(enabled.GetComponent<TObject>().Active);
		Assert.False(stopped.GetComponent<TObject>().Active);
		Mechanics(a, false);
		Assert.False(both.GetComponent<TObject>().Active);
		Assert.True(once.GetComponent<TObject>().Active);
		Mechanics(b, false);
		Assert.False(enabled.GetComponent<TObject>().Enable);

		// A switcher flips on every update made while its mechanics are on.
		Mechanics(toggle, true);
		Assert.True(toggle.GetComponent<TObject>().Active);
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
		WalkTo(Find("Floor button").transform.position);
		Assert.True(button.Active);
		Assert.Equal(-0.05f, Find("Floor button/Cap").transform.localPosition.z, 2);
		Assert.Equal(Green, light.color);
		Assert.True(Element("Door").Active);
		Host.Seconds(1f);
		Assert.Equal(1f, left.localPosition.y, 2);
		Assert.Equal(-1f, right.localPosition.y, 2);
		Renderer header = button.VisibleActivationPath[1].renderer;
		Assert.Equal(Green, button.VisibleActivationPath[0].renderer.material.color);
		Assert.Equal("Signs/portal-path-ok", header.material.mainTexture.name);

		WalkTo(new Vector3(-2, 0.9f, -3));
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
		GameObject cube = Find("Cube"), second = Chamber.CompanionCube("Second cube", pad + new Vector3(0.3f, 1, 0));
		cube.transform.position = pad + new Vector3(-0.3f, 1, 0);
		Host.Seconds(1f);
		Assert.True(button.Active);
		second.transform.position = new Vector3(-8, 0.25f, -4);
		Host.Seconds(0.5f);
		Assert.True(button.Active);
		cube.transform.position = new Vector3(-8, 0.25f, -2);
		Host.Seconds(0.5f);
		Assert.False(button.Active);

		// A cube taken away with no exit counted (as a fizzled one) releases the button after half a second.
		cube.transform.position = pad + new Vector3(0, 1, 0);
		Host.Seconds(1f);
		Assert.True(button.Active);
		cube.tag = "Deleted";
		Object.Destroy(cube);
		Host.Seconds(0.3f);
		Assert.True(button.Active);
		Host.Seconds(0.4f);
		Assert.False(button.Active);
	}

	[Fact]
	public void J17_MechanicalDoorOpensWhileThePlayerStandsInItsZones()
	{
		Open();
		Place(new Vector3(28, 0.9f, 3));
		Transform left = Find("Mechanical door/Left leaf").transform;
		Host.Seconds(1f);
		Assert.Equal(0f, left.localPosition.y, 2);
		WalkTo(new Vector3(28, 0.9f, 0.5f));
		Assert.True(Element("Mechanical door").Active);
		Host.Seconds(1f);
		Assert.Equal(1f, left.localPosition.y, 2);
		WalkTo(new Vector3(28, 0.9f, 4));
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
		Host.Seconds(1.8f);
		Assert.True(switcher.Active);
		Host.Seconds(0.3f);
		Assert.False(switcher.Active);
		Assert.True(animation.IsPlaying("Switch_Disabeling"));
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
		Place(new Vector3(25, 0.9f, -4));
		WalkTo(new Vector3(25, 0.9f, -2));
		Assert.True(Play.Walker.Velocity.y < 0f);
		Assert.Equal(0.9f, Play.Player.transform.position.y, 1);

		Play.Face(new Vector3(25, 0.9f, -6));
		Host.Press(KeyCode.W);
		for (int i = 0; i < 200 && Play.Walker.Velocity.y <= 100; i++) Host.Frame();
		Host.Release(KeyCode.W);
		// velocity = lerp(right, up, 0.5) * 600, less one step of gravity and friction
		Assert.InRange(Play.Walker.Velocity.x, 200f, 300f);
		Assert.InRange(Play.Walker.Velocity.y, 250f, 300f);
		Host.Seconds(0.3f);
		Assert.True(Play.Player.transform.position.y > 2f);

		GameObject cube = Find("Cube");
		cube.transform.position = new Vector3(25, 1.5f, -6);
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
		cube.transform.position = platform.position - new Vector3(0, 0.3f, 0);
		Host.Frames(2);
		Vector3 stoppedAt = platform.position;
		Host.Seconds(0.5f);
		Assert.Equal(stoppedAt, platform.position);
		cube.transform.position = new Vector3(26, 0.25f, -9);
		Host.Seconds(0.5f);
		Assert.NotEqual(stoppedAt, platform.position);

		// The lift carries the player up to its active point while its button is down, and back.
		Place(new Vector3(33, 0.9f + 0.2f, -3));
		Assert.Equal(Find("Lift").transform, Play.Player.transform.parent);
		Transform lift = Find("Lift").transform;
		cube.transform.position = Find("Lift button").transform.position + Vector3.up;
		Host.Seconds(2.5f);
		Assert.Equal(2f, lift.position.y, 2);
		Assert.True(Play.Player.transform.position.y > 2.5f);
		WalkTo(new Vector3(35.5f, 0.9f, -3));
		Assert.Null(Play.Player.transform.parent);
		cube.transform.position = new Vector3(26, 0.25f, -9);
		Host.Seconds(2.5f);
		Assert.Equal(0.1f, lift.position.y, 2);
	}
}
