/*
 * On its first Update, checks whether a portal fits on the flat surface 0.8 units below this
 * object and where its center should go. Each probe casts a very short ray against layer 8 and
 * records every wall it touches in the controller's ignore list. If four probes around the spawn
 * point land on the surface, the object turns in 18 steps of 20 degrees. In each direction it
 * takes the nearer of a sweep-test obstacle and the surface edge found by bisection, both in the
 * frame of a helper cube. CalculateNewCenter then pushes a growing box away from those points, and
 * the result goes to CreatePortals before both objects are destroyed.
 */
using System;

using UnityEngine;

[Serializable()]
public class PortalPlacementCheck : MonoBehaviour {
	public GameObject SoundObject;
	private GameObject Base;
	private Vector3 ZeroPoint;
	private bool Cancel;
	private bool Once;
	private float Side = 1.5f;
	private float Grid = 0.05f;
	private int arrayWidth;
	private int arrayHeight;
	private int Width;
	private int Height;
	private int Step = 20;
	/// <summary>
	/// 18 directions, one per 20-degree step of a full turn.
	/// </summary>
	private int StepCount = 360 / 20;
	/// <summary>
	/// Stretch between z and x: AddPoint divides z by it so the search box can be square, and
	/// CalculateNewCenter multiplies it back.
	/// </summary>
	private float Relation = 1.5f;
	private float RayStep = 0.25f;
	private PortalColisionController PCScript;
	private Vector3[] Points;
	private Vector4[] NewPoints;
	private int PointCount;
	private int NewPointCount;
	/// <summary>
	/// Marks a failed result; it is compared by exact equality throughout.
	/// </summary>
	private Vector3 FaultPoint = new Vector3(-100, -100, -100);
	/// <summary>
	/// Point kinds kept in the z of NewPoints: 1 for a point with no consecutive neighbour, 2 for
	/// one that starts a segment with the next point.
	/// </summary>
	private int cUncalcPoint;
	private int cAlonePoint = 1;
	private int cDoublePoint = 2;
	/// <summary>
	/// Segment directions kept in the w of NewPoints.
	/// </summary>
	private int cNoVector;
	private int cCustomVector = 1;
	private int cHorizontalVector = 2;
	private int cVerticalVector = 3;
	public PortalPlacementCheck() {
		arrayWidth = (int)(2 * Side / Grid);
		arrayHeight = (int)(arrayWidth * 1.5f);
		Width = arrayWidth;
		Height = arrayHeight;
	}
	/// <summary>
	/// Bisects between OldPoint, on the surface, and NewPoint, off it, keeping that split at every
	/// step until they are at most 0.05 apart, then returns the on-surface end. From a 1.995 gap it
	/// takes six halvings, since 1.995/64 is about 0.031.
	/// </summary>
	public virtual Vector3 GetNewPoint(Vector3 OldPoint, Vector3 NewPoint) {
		return ((Vector3.Distance(OldPoint, NewPoint) <= 0.05f))? (OldPoint) : (GetStateForPoint((NewPoint - ((NewPoint - OldPoint) / 2)))? (GetNewPoint((NewPoint - ((NewPoint - OldPoint) / 2)), NewPoint)) : (GetNewPoint(OldPoint, (NewPoint - ((NewPoint - OldPoint) / 2)))));
	}
	public virtual bool GetStateForPoint(Vector3 Point) {
		RaycastHit hit;
		hit = default(RaycastHit);
		// If there is a collision
		if (Physics.Raycast((Point + ZeroPoint), -transform.up, out hit, 0.01f, (1 << 8)) && hit.distance < 0.001f) {
			// Keyed by instance ID, so a wall probed many times is stored once.
			if (!PCScript.IgnoredWalls_Tmp.ContainsKey(hit.collider.GetInstanceID()))
				PCScript.IgnoredWalls_Tmp.Add(hit.collider.GetInstanceID(), hit.collider);
			return true;
		}
		return false;
	}
	public virtual Vector3 GetBottomPoint(float maxLength) {
		float stepLength;
		// For maxLength 1.5 the step is 1.995, so the probes sit at about 2.0, 4.0 and 6.0 along
		// forward.
		stepLength = maxLength * 1.33f;
		Vector3 lastPoint;
		lastPoint = transform.position;
		Vector3 nextPoint;
		nextPoint = Vector3.zero;
		for (int i = 1; i <= 3; i++) {
			nextPoint = transform.TransformPoint(new Vector3(0, 0, stepLength * i));
			if (GetStateForPoint(nextPoint)) {
				lastPoint = nextPoint;
				continue;
			}
			// At the first unsupported probe, refine the edge between it and the last supported
			// point and return the edge in Base's local frame.
			return (Base.transform.InverseTransformPoint(GetNewPoint(lastPoint, nextPoint)));
		}
		// Zero means no edge within three steps; callers treat Vector3.zero as no result.
		return (Vector3.zero);
	}
	public virtual Vector3 GetCollisionPoint(float maxLength) {
		RaycastHit hit;
		hit = default(RaycastHit);
		// If we have a collision with the side of any object (ROGUE PART WITH POINTS)
		if (transform.rigidbody.SweepTest(transform.forward, out hit, maxLength)) {
			hit.point = Base.transform.InverseTransformPoint(hit.point);
			Vector3 flatPoint = hit.point;
			flatPoint.y = 0;
			hit.point = flatPoint;
			return hit.point;
		}
		return (Vector3.zero);
	}
	/// <summary>
	/// Labels each gathered point by whether it forms a segment with the next one and by that
	/// segment's direction. It then grows a box around Base's origin in ten steps and returns the
	/// world center 0.8001 along -Base.up, or FaultPoint if any step fails.
	/// </summary>
	public virtual Vector3 CalculateNewCenter() {
		int indexDiff;
		indexDiff = default(int);
		Vector3 current;
		current = default(Vector3);
		Vector3 next;
		next = default(Vector3);
		int index;
		index = default(int);
		float angle;
		angle = default(float);
		int vectorType;
		vectorType = default(int);
		int tolerance = 25;

		// Storing points in temporary array (somewhat clone but re calculated and cleared)
		NewPoints = new Vector4[PointCount];
		// We need to create point cloud
		// So we check for similar points in a row/column
		// and filling vector4 array
		for (index = 0; index < PointCount; index++) {
			current = Points[index];
			// NewPointCount advances once per point, so NewPoints entries line up with Points.
			NewPointCount ++;
			if (PointCount > 1) {
				if (index == (PointCount - 1))
					next = Points[0];
				else
					next = Points[(index + 1)];
				// Points keep their step number in z, so neighbours differ by 1. From step 18 to
				// step 1 the difference is 1 - 18 = -17, which closes the ring.
				indexDiff = (int)(next.z - current.z);
				if (indexDiff == 1 || indexDiff == 1 - StepCount) {
					angle = Vector2.Angle(new Vector2((next.x - current.x), (next.y - current.y)), Vector2.up);
					// Within 25 degrees of the y axis either way a segment is vertical, within 25
					// degrees of perpendicular it is horizontal, and anything between is custom.
					if (angle < tolerance || angle > 180 - tolerance)
						vectorType = cVerticalVector;
					else if (angle > 90 - tolerance && angle < 90 + tolerance)
						vectorType = cHorizontalVector;
					else
						vectorType = cCustomVector;
					NewPoints[(NewPointCount - 1)].z = cDoublePoint;
					NewPoints[(NewPointCount - 1)].w = vectorType;
					NewPoints[(NewPointCount - 1)].x = current.x;
					NewPoints[(NewPointCount - 1)].y = current.y;
				} else {
					NewPoints[(NewPointCount - 1)].z = cAlonePoint;
					NewPoints[(NewPointCount - 1)].w = cNoVector;
					NewPoints[(NewPointCount - 1)].x = current.x;
					NewPoints[(NewPointCount - 1)].y = current.y;
				}
			} else {
				NewPoints[0].z = cAlonePoint;
				NewPoints[0].w = cNoVector;
				NewPoints[0].x = current.x;
				NewPoints[0].y = current.y;
			}
		}

		// Final calculation
		Vector2 Center;
		Center = Vector2.zero;
		float Shift;
		Shift = 19.5f;
		// The box side grows 1.95, 3.9, up to 19.5, each step starting from the center the
		// previous step produced.
		for (int step = 1; step <= 10; step++) {
			Center = GetNewCenterShiftingBoxFromPoints(Center, (Shift * step / 10));
			if (Center == new Vector2(FaultPoint.x, FaultPoint.y))
				return (FaultPoint);
		}

		// Undoes the z shrink applied in AddPoint before mapping back through Base.
		Center.y = Center.y * Relation;
		return (Base.transform.TransformPoint(new Vector3(Center.x, 0, Center.y)) - Base.transform.up * (0.8001f));
	}
	/// <summary>
	/// Moves a square of side Size centered on Center so that each point lying strictly inside ends
	/// on an edge. Points on or ending a horizontal segment move the box only up or down, vertical
	/// ones only sideways, and others toward whichever edge is nearest. r1, r2, r3 and r4 total the
	/// shifts per direction.
	/// </summary>
	public virtual Vector2 GetNewCenterShiftingBoxFromPoints(Vector2 Center, float Size) {
		Vector2 S1 = new Vector2(Center.x - Size / 2, Center.y + Size / 2);    // TopLeft
		Vector2 S2 = new Vector2(Center.x + Size / 2, Center.y - Size / 2);   // BottomRight
		float v1 = 0;
		float v2 = 0;
		float v3 = 0;
		float v4 = 0;
		float r = 0;
		float r1 = 0;
		float r2 = 0;
		float r3 = 0;
		float r4 = 0;
		Vector2 LTr = new Vector2(-Size / 2, Size / 2);
		Vector2 BRr = new Vector2(Size / 2, -Size / 2);
		Vector4 Curr;
		Vector4 Prev;
		bool isFit;

		for (int a = 0; a < NewPointCount; a++) {
			Curr = NewPoints[a];
			if (a == 0)
				Prev = NewPoints[(NewPointCount - 1)];
			else
				Prev = NewPoints[(a - 1)];
			// The corners move during the loop, so later points are tested against the shifted
			// box, and a point lying on an edge is not inside.
			if (S1.x < Curr.x && S2.x > Curr.x && S1.y > Curr.y && S2.y < Curr.y) {
				v1 = S1.y - Curr.y;
				v2 = Curr.y - S2.y;
				v4 = S2.x - Curr.x;
				v3 = Curr.x - S1.x;
				if (Curr.w == cHorizontalVector || (Prev.z >= cDoublePoint && Prev.w == cHorizontalVector)) {
					r = Mathf.Min(v1, v2);
					// When v1 equals v2 this branch wins and the box moves down.
					if (r == v1) {
						S1.y -= r;
						S2.y -= r;
						Center.y -= r;
						r2 += r;
					} else if (r == v2) {
						S1.y += r;
						S2.y += r;
						Center.y += r;
						r1 += r;
					}
				} else if (Curr.w == cVerticalVector || (Prev.z >= cDoublePoint && Prev.w == cVerticalVector)) {
					r = Mathf.Min(v4, v3);
					if (r == v4) {
						S1.x -= r;
						S2.x -= r;
						Center.x -= r;
						r3 += r;
					} else if (r == v3) {
						S1.x += r;
						S2.x += r;
						Center.x += r;
						r4 += r;
					}
				} else {
					r = Mathf.Min(v1, Mathf.Min(v2, Mathf.Min(v4, v3)));
					if (r == v1) {
						S1.y -= r;
						S2.y -= r;
						Center.y -= r;
						r2 += r;
					} else if (r == v2) {
						S1.y += r;
						S2.y += r;
						Center.y += r;
						r1 += r;
					} else if (r == v4) {
						S1.x -= r;
						S2.x -= r;
						Center.x -= r;
						r3 += r;
					} else if (r == v3) {
						S1.x += r;
						S2.x += r;
						Center.x += r;
						r4 += r;
					}
				}
			}
		} // End For

		// LTr and BRr bound a box of the same size around the origin, so the center may drift at
		// most Size/2 on each axis; for Size 1.95 that is 0.975.
		isFit = BRr.x > Center.x && BRr.y < Center.y && LTr.x < Center.x && LTr.y > Center.y;
		// Being pushed both left and right, or both up and down, counts as failure, as does
		// leaving the origin box.
		return r4 > 0 && r3 > 0 || r1 > 0 && r2 > 0 || !isFit? (new Vector2(FaultPoint.x, FaultPoint.y)) : (Center);
	}
	public virtual void AddPoint(Vector3 pnt, int num) {
		// Stores the step number in the third slot; the caller adds at most one point per step,
		// within the StepCount size of Points.
		pnt.z = pnt.z * (1 / Relation);
		Points[PointCount].Set(pnt.x, pnt.z, num);
		PointCount ++;
	}
	public virtual void CheckAround() {
		int angle = 0;
		float length = 0;
		Vector3 center = FaultPoint;
		// A small cube without a collider copies this object's pose and parent and gives a fixed
		// frame while this object rotates during the scan.
		Base = GameObject.CreatePrimitive(PrimitiveType.Cube);
		UnityEngine.Object.Destroy((UnityEngine.Collider)Base.GetComponent(typeof(UnityEngine.Collider)));
		Base.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Base.transform.position = transform.position;
		Base.transform.rotation = transform.rotation;
		Base.transform.parent = transform.parent;
		// All four probes 0.15 from the center must land on the surface, or the scan is skipped
		// and center stays FaultPoint.
		bool topLeft = GetStateForPoint(transform.TransformPoint(new Vector3(-0.15f, 0, 0.15f)));
		bool bottomRight = GetStateForPoint(transform.TransformPoint(new Vector3(0.15f, 0, -0.15f)));
		bool bottomLeft = GetStateForPoint(transform.TransformPoint(new Vector3(-0.15f, 0, -0.15f)));
		bool topRight = GetStateForPoint(transform.TransformPoint(new Vector3(0.15f, 0, 0.15f)));
		if ((topLeft && (bottomRight && (bottomLeft && topRight)))) {
			for (int p = 1; p <= StepCount; p++) {
				transform.Rotate((Vector3.up * Step));
				angle = angle + Step;
				// Length ranges from 1.5 to 2.25: near 90 degrees cos is about 0, giving 1.5, and
				// at 180 degrees 0.75 is clamped to Relation - 1 = 0.5, giving 2.25.
				length = Side * (1 + Mathf.Clamp(0.75f * Mathf.Abs(Mathf.Cos((angle * 0.017453292f))), 0, Relation - 1));
				Vector3 Ray;
				Ray = GetCollisionPoint(length);
				// We only need up direction because its plain
				Vector3 Bottom;
				Bottom = GetBottomPoint(length);
				// Filter current lists
				Vector3 Point;
				Point = Vector3.zero;
				// Both results are in Base's frame, so their distance from zero is their distance
				// from the start, and the nearer one bounds the portal in this direction.
				if (Ray != Vector3.zero && Bottom != Vector3.zero) {
					if (Vector3.Distance(Vector3.zero, Ray) < Vector3.Distance(Vector3.zero, Bottom))
						Point = Ray;
					else
						Point = Bottom;
				} else if (Ray != Vector3.zero)
					Point = Ray;
				else if (Bottom != Vector3.zero)
					Point = Bottom;
				else
					Point = FaultPoint;
				if (Point != FaultPoint)
					AddPoint(Point, p);
			}
			center = CalculateNewCenter();
		}
		if (center == FaultPoint)
			FailSound();
		// The position passed is the probe origin, 0.8 units below the object.
		PCScript.CreatePortals((center != FaultPoint), center, (transform.position + ZeroPoint));
		DestroyChecker();
	}
	public virtual void OnTriggerEnter(Collider other) {
		Cancel = true;
	}
	public virtual void Start() {
		GameObject go;
		go = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)go.GetComponent("PortalColisionController");
		ZeroPoint = -transform.up * 0.8f;
		Points = new Vector3[StepCount];
	}
	public virtual void Update() {
		// Doing this only for one time
		if (!Once) {
			// A trigger contact before the first Update aborts the check and reports failure to
			// the controller.
			if (Cancel) {
				FailSound();
				PCScript.CreatePortals(false, Vector3.zero, (transform.position + ZeroPoint));
				DestroyChecker();
				return;
			}
			collider.isTrigger = false;
			// Once keeps the check from running again in later frames.
			Once = true;
			CheckAround();
		}
	}
	public virtual void DestroyChecker() {
		// Base is parented beside this object, not under it, so it must be destroyed separately.
		UnityEngine.Object.DestroyImmediate(Base);
		UnityEngine.Object.DestroyImmediate(gameObject);
	}
	public virtual void FailSound() {
		GameObject sound;
		// The sound is placed at the probe origin and started with its Portal_InvalidSurface
		// value.
		sound = (GameObject)Instantiate(SoundObject, (transform.position + ZeroPoint), Quaternion.identity);
		((PortalShootSound)sound.GetComponent(typeof(PortalShootSound))).Init(((PortalShootSound)sound.GetComponent(typeof(PortalShootSound))).Portal_InvalidSurface);
	}
	public virtual void Main() {
	}
}
