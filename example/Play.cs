using UnityEngine;

/// <summary>A player's input, as the host feeds it: keys, mouse buttons and mouse movement.</summary>
public static class Play
{
	public static GameObject Player { get { return GameObject.Find("Player"); } }
	public static FpsWalker Walker { get { return Player.GetComponent<FpsWalker>(); } }
	public static PortalColisionController Portals { get { return GameObject.FindWithTag("PortalController").GetComponent<PortalColisionController>(); } }

	public static void Tap(KeyCode key)
	{
		Host.Press(key);
		Host.Frame();
		Host.Release(key);
		Host.Frame();
	}

	public static void Hold(KeyCode key, float seconds)
	{
		Host.Press(key);
		Host.Seconds(seconds);
		Host.Release(key);
	}

	public static void Click(int button)
	{
		Host.PressMouse(button);
		Host.Frame();
		Host.ReleaseMouse(button);
		Host.Frame();
	}

	/// <summary>Moves the mouse sideways over some physics steps (ten unless said), turning by that many degrees.</summary>
	public static void Turn(float degrees, int steps = 10) { Mouse("Mouse X", degrees / steps / Factor(Walker.horizontalSpeed), steps); }

	/// <summary>Moves the mouse up (positive) or down over ten physics steps.</summary>
	public static void Pitch(float degrees) { Mouse("Mouse Y", degrees / 10f / Factor(Walker.verticalSpeed), 10); }

	/// <summary>Turns to face a point on the level, then lets the eyes settle.</summary>
	public static void Face(Vector3 point)
	{
		Vector3 flat = point - Player.transform.position;
		flat.y = 0;
		Vector3 forward = Player.transform.forward;
		float angle = Vector3.Angle(forward, flat);
		if (Vector3.Cross(forward, flat).y < 0) angle = -angle;
		Turn(angle);
		Host.Seconds(0.6f);
		Transform eyes = Walker.Eyes.transform;
		Vector3 toPoint = point - eyes.position;
		float down = Mathf.Rad2Deg * (float)System.Math.Atan2(-toPoint.y, new Vector2(toPoint.x, toPoint.z).magnitude);
		float current = eyes.localEulerAngles.x > 180 ? eyes.localEulerAngles.x - 360 : eyes.localEulerAngles.x;
		if (Mathf.Abs(down - current) > 0.01f) Pitch(current - down);
	}

	/// <summary>Turns to a point and walks until it is within reach (flat distance).</summary>
	public static void WalkTo(Vector3 point, float within = 0.2f)
	{
		Face(point);
		Host.Press(KeyCode.W);
		for (int i = 0; i < 400; i++)
		{
			Vector3 d = point - Player.transform.position;
			d.y = 0;
			if (d.magnitude < within) break;
			Host.Frame();
		}
		Host.Release(KeyCode.W);
		Host.Seconds(0.5f);
	}

	/// <summary>Walks into the gun pickup and waits for the gun to open.</summary>
	public static void TakeGun()
	{
		WalkTo(GameObject.Find("Gun pickup").transform.position);
		Host.Seconds(1.5f);
	}

	/// <summary>Aims at a point and fires: the right button for portal 1, the left for portal 2.</summary>
	public static void Shoot(int button, Vector3 point)
	{
		Face(point);
		Click(button);
		Host.Seconds(0.6f);
	}

	/// <summary>Walks up to an object, looks at it and takes it with E.</summary>
	public static void PickUp(GameObject thing)
	{
		WalkTo(thing.transform.position, 1.4f);
		Face(thing.transform.position);
		Tap(KeyCode.E);
	}

	static float Factor(float speed)
	{
		FpsWalker w = Walker;
		return w.MouseSensitivity * 2 * speed * 0.5f;
	}

	static void Mouse(string axis, float perStep, int steps)
	{
		Host.SetAxis(axis, perStep);
		for (int i = 0; i < steps; i++) Host.Frame();
		Host.SetAxis(axis, 0);
	}
}
