/*
 * Builds collision geometry by raycasting a staggered grid of points on four sides of the parent
 * and stitching the hits into triangles. Start allocates four sections of 45 vertices and 204
 * indices and fixes a cut plane, then Init runs ProcessedSection for sections 0 to 3 and
 * ClearTriangles once. The full mesh goes to this object's MeshCollider, and a mesh keeping only
 * samples above the plane goes to the PortalColisionController with a portal number. A vertex left
 * at Vector3.zero marks a missing sample, and faces touching one are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class ScanerScript : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Holds 816 slots, 204 per section, until ClearTriangles replaces it with only the kept faces.
	/// </summary>
	private int[] triangles;
	/// <summary>
	/// Per section: 16 grid cells of four triangles (192 indices) plus four skirt triangles (12).
	/// </summary>
	private int triangleShift = 204;
	/// <summary>
	/// Per section: a 5-point base row, 36 sampled points in eight rows of 4 and 5, and four skirt
	/// corners.
	/// </summary>
	private int virticeShift = 45;
	/// <summary>
	/// Same layout as triangles; kept faces must have every corner nonzero in verticesOut.
	/// </summary>
	private int[] trianglesOut;
	private UnityEngine.Vector3[] vertices;
	/// <summary>
	/// Only sampled points above ScanerPlane are written; base-row and corner slots are never set
	/// and stay zero.
	/// </summary>
	private UnityEngine.Vector3[] verticesOut;
	private PortalColisionController PCScript;
	/// <summary>
	/// Built once in Start from the world pose at that moment.
	/// </summary>
	private UnityEngine.Plane ScanerPlane;
	
	/// <summary>
	/// Fills one section, sct 0 to 3; other values leave origin at zero and index past the arrays.
	/// The scanner is tilted 45 degrees about x with a yaw per section, the grid topology and fixed
	/// vertices are written, and each grid point is set by a raycast along transform.forward.
	/// </summary>
	public virtual void ProcessedSection ( int sct )
	{
		int row;
		int column;
		int columnCount;
		float columnOffset;
		// Row spacing; columnStep spaces points within a row.
		float rowStep = 0.25f;
		float columnStep = 0.75f;
		UnityEngine.Vector3 origin = default(UnityEngine.Vector3);
		if (sct == 0) {
			origin = new UnityEngine.Vector3(-1.5f, 0f, -1.3f);
			this.transform.localEulerAngles = new UnityEngine.Vector3(45f, 180f, 0f);
		}
		if (sct == 1) {
			origin = new UnityEngine.Vector3(-1.5f, 0f, 1.3f);
			this.transform.localEulerAngles = new UnityEngine.Vector3(45f, 0f, 0f);
		}
		if (sct == 2) {
			origin = new UnityEngine.Vector3(0.95f, 0f, 1.5f);
			this.transform.localEulerAngles = new UnityEngine.Vector3(45f, 90f, 0f);
			// Example: 0.25 / 1.5 ≈ 0.167, so row 8 sits at height 8 × 0.167 × 1.1 ≈ 1.47 instead
			// of 2.2.
			rowStep /= 1.5f;
		}
		if (sct == 3) {
			origin = new UnityEngine.Vector3(-0.95f, 0f, 1.5f);
			this.transform.localEulerAngles = new UnityEngine.Vector3(45f, -90f, 0f);
			rowStep /= 1.5f;
		}
		int rowStart = 0;
		int rowEnd = 0;
		// The last four slots of a section are skirt corners, 41 to 44 for section 0.
		int lowerLeft = (sct + 1) * this.virticeShift - 4;
		int lowerRight = (sct + 1) * this.virticeShift - 3;
		int upperLeft = (sct + 1) * this.virticeShift - 2;
		int upperRight = (sct + 1) * this.virticeShift - 1;
		int cell;
		int baseIndex;
		int first = 0;
		int second = 0;
		int third = 0;
		// Each cell takes a vertex b in a 5-wide row, its neighbour b+1, b+5 in the staggered row
		// above, and b+9 and b+10 in the next 5-wide row, and forms four triangles.
		for (cell = 0; cell < 16; cell++) {
			// Example: sct 1, cell 6 gives 45 + 9 + 2 = 56, the third vertex of the section's
			// second 5-wide row.
			baseIndex = sct * this.virticeShift + 9 * (cell / 4) + cell % 4;
			first = 0;
			second = 0;
			third = 0;
			// rowStart and rowEnd become the first and last base-row vertices, used by the skirt.
			if (cell == 0) {
				rowStart = baseIndex;
				rowEnd = baseIndex + 4;
			}
			// All sections emit the same four triangles per cell; sections 1 and 2 use the winding
			// opposite to sections 0 and 3, which flips the side each face points to.
			if (sct == 0) {
				first = baseIndex;
				second = baseIndex + 5;
				third = baseIndex + 9;
			}
			if (sct == 1) {
				first = baseIndex;
				second = baseIndex + 9;
				third = baseIndex + 5;
			}
			if (sct == 2) {
				first = baseIndex;
				second = baseIndex + 5;
				third = baseIndex + 1;
			}
			if (sct == 3) {
				first = baseIndex;
				second = baseIndex + 1;
				third = baseIndex + 5;
			}
			// Each cell owns 12 slots from sct × 204; e.g. sct 2, cell 3 starts at 408 + 36 = 444.
			this.triangles[sct * this.triangleShift + cell * 12 + 0] = first;
			this.triangles[sct * this.triangleShift + cell * 12 + 1] = second;
			this.triangles[sct * this.triangleShift + cell * 12 + 2] = third;
			if (sct == 0) {
				first = baseIndex;
				second = baseIndex + 1;
				third = baseIndex + 5;
			}
			if (sct == 1) {
				first = baseIndex;
				second = baseIndex + 5;
				third = baseIndex + 1;
			}
			if (sct == 2) {
				first = baseIndex;
				second = baseIndex + 9;
				third = baseIndex + 5;
			}
			if (sct == 3) {
				first = baseIndex;
				second = baseIndex + 5;
				third = baseIndex + 9;
			}
			this.triangles[sct * this.triangleShift + cell * 12 + 3] = first;
			this.triangles[sct * this.triangleShift + cell * 12 + 4] = second;
			this.triangles[sct * this.triangleShift + cell * 12 + 5] = third;
			if (sct == 0) {
				first = baseIndex + 1;
				second = baseIndex + 10;
				third = baseIndex + 5;
			}
			if (sct == 1) {
				first = baseIndex + 1;
				second = baseIndex + 5;
				third = baseIndex + 10;
			}
			if (sct == 2) {
				first = baseIndex + 5;
				second = baseIndex + 9;
				third = baseIndex + 10;
			}
			if (sct == 3) {
				first = baseIndex + 5;
				second = baseIndex + 10;
				third = baseIndex + 9;
			}
			this.triangles[sct * this.triangleShift + cell * 12 + 6] = first;
			this.triangles[sct * this.triangleShift + cell * 12 + 7] = second;
			this.triangles[sct * this.triangleShift + cell * 12 + 8] = third;
			if (sct == 0) {
				first = baseIndex + 9;
				second = baseIndex + 5;
				third = baseIndex + 10;
			}
			if (sct == 1) {
				first = baseIndex + 9;
				second = baseIndex + 10;
				third = baseIndex + 5;
			}
			if (sct == 2) {
				first = baseIndex + 5;
				second = baseIndex + 10;
				third = baseIndex + 1;
			}
			if (sct == 3) {
				first = baseIndex + 5;
				second = baseIndex + 1;
				third = baseIndex + 10;
			}
			this.triangles[sct * this.triangleShift + cell * 12 + 9] = first;
			this.triangles[sct * this.triangleShift + cell * 12 + 10] = second;
			this.triangles[sct * this.triangleShift + cell * 12 + 11] = third;
		}
		// Skirt: one triangle pair joins the base row's ends to the upper corners, a second pair
		// joins the upper and lower corners, with the same per-section winding split.
		if (sct == 1) {
			first = rowStart;
			second = rowEnd;
			third = upperLeft;
		}
		if (sct == 0) {
			first = rowStart;
			second = upperLeft;
			third = rowEnd;
		}
		if (sct == 3) {
			first = rowStart;
			second = upperLeft;
			third = rowEnd;
		}
		if (sct == 2) {
			first = rowStart;
			second = rowEnd;
			third = upperLeft;
		}
		// (sct + 1) × 204 − 12 is the first skirt slot, 192 for section 0.
		this.triangles[(sct + 1) * this.triangleShift - 12] = first;
		this.triangles[(sct + 1) * this.triangleShift - 11] = second;
		this.triangles[(sct + 1) * this.triangleShift - 10] = third;
		if (sct == 1) {
			first = upperLeft;
			second = rowEnd;
			third = upperRight;
		}
		if (sct == 0) {
			first = upperLeft;
			second = upperRight;
			third = rowEnd;
		}
		if (sct == 3) {
			first = upperLeft;
			second = upperRight;
			third = rowEnd;
		}
		if (sct == 2) {
			first = upperLeft;
			second = rowEnd;
			third = upperRight;
		}
		this.triangles[(sct + 1) * this.triangleShift - 9] = first;
		this.triangles[(sct + 1) * this.triangleShift - 8] = second;
		this.triangles[(sct + 1) * this.triangleShift - 7] = third;
		if (sct == 1) {
			first = lowerLeft;
			second = upperLeft;
			third = lowerRight;
		}
		if (sct == 0) {
			first = lowerLeft;
			second = lowerRight;
			third = upperLeft;
		}
		if (sct == 3) {
			first = lowerLeft;
			second = lowerRight;
			third = upperLeft;
		}
		if (sct == 2) {
			first = lowerLeft;
			second = upperLeft;
			third = lowerRight;
		}
		this.triangles[(sct + 1) * this.triangleShift - 6] = first;
		this.triangles[(sct + 1) * this.triangleShift - 5] = second;
		this.triangles[(sct + 1) * this.triangleShift - 4] = third;
		if (sct == 1) {
			first = upperRight;
			second = lowerRight;
			third = upperLeft;
		}
		if (sct == 0) {
			first = upperRight;
			second = upperLeft;
			third = lowerRight;
		}
		if (sct == 3) {
			first = upperRight;
			second = upperLeft;
			third = lowerRight;
		}
		if (sct == 2) {
			first = upperRight;
			second = lowerRight;
			third = upperLeft;
		}
		this.triangles[(sct + 1) * this.triangleShift - 3] = first;
		this.triangles[(sct + 1) * this.triangleShift - 2] = second;
		this.triangles[(sct + 1) * this.triangleShift - 1] = third;
		// Base-row points sit at y 0.05 on the section's outer edge (z ±1.7 for sections 0 and 1,
		// x ±1.05 for 2 and 3); corners sit slightly inward at y −0.2 and y 0.
		if (sct == 0) {
			this.vertices[sct * this.virticeShift + 0] = new UnityEngine.Vector3(-1f, 0.05f, -1.7f);
			this.vertices[sct * this.virticeShift + 1] = new UnityEngine.Vector3(-0.5f, 0.05f, -1.7f);
			this.vertices[sct * this.virticeShift + 2] = new UnityEngine.Vector3(0f, 0.05f, -1.7f);
			this.vertices[sct * this.virticeShift + 3] = new UnityEngine.Vector3(0.5f, 0.05f, -1.7f);
			this.vertices[sct * this.virticeShift + 4] = new UnityEngine.Vector3(1f, 0.05f, -1.7f);
			this.vertices[(sct + 1) * this.virticeShift - 4] = new UnityEngine.Vector3(-1f, -0.2f, -1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 3] = new UnityEngine.Vector3(1f, -0.2f, -1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 2] = new UnityEngine.Vector3(-1f, 0f, -1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 1] = new UnityEngine.Vector3(1f, 0f, -1.6f);
		} else if (sct == 1) {
			this.vertices[sct * this.virticeShift + 0] = new UnityEngine.Vector3(-1f, 0.05f, 1.7f);
			this.vertices[sct * this.virticeShift + 1] = new UnityEngine.Vector3(-0.5f, 0.05f, 1.7f);
			this.vertices[sct * this.virticeShift + 2] = new UnityEngine.Vector3(0f, 0.05f, 1.7f);
			this.vertices[sct * this.virticeShift + 3] = new UnityEngine.Vector3(0.5f, 0.05f, 1.7f);
			this.vertices[sct * this.virticeShift + 4] = new UnityEngine.Vector3(1f, 0.05f, 1.7f);
			this.vertices[(sct + 1) * this.virticeShift - 4] = new UnityEngine.Vector3(-1f, -0.2f, 1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 3] = new UnityEngine.Vector3(1f, -0.2f, 1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 2] = new UnityEngine.Vector3(-1f, 0f, 1.6f);
			this.vertices[(sct + 1) * this.virticeShift - 1] = new UnityEngine.Vector3(1f, 0f, 1.6f);
		} else if (sct == 2) {
			this.vertices[sct * this.virticeShift + 0] = new UnityEngine.Vector3(1.05f, 0.05f, 1.8f);
			this.vertices[sct * this.virticeShift + 1] = new UnityEngine.Vector3(1.05f, 0.05f, 0.9f);
			this.vertices[sct * this.virticeShift + 2] = new UnityEngine.Vector3(1.05f, 0.05f, 0f);
			this.vertices[sct * this.virticeShift + 3] = new UnityEngine.Vector3(1.05f, 0.05f, -0.9f);
			this.vertices[sct * this.virticeShift + 4] = new UnityEngine.Vector3(1.05f, 0.05f, -1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 4] = new UnityEngine.Vector3(0.95f, -0.2f, 1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 3] = new UnityEngine.Vector3(0.95f, -0.2f, -1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 2] = new UnityEngine.Vector3(0.95f, 0f, 1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 1] = new UnityEngine.Vector3(0.95f, 0f, -1.8f);
		} else if (sct == 3) {
			this.vertices[sct * this.virticeShift + 0] = new UnityEngine.Vector3(-1.05f, 0.05f, 1.8f);
			this.vertices[sct * this.virticeShift + 1] = new UnityEngine.Vector3(-1.05f, 0.05f, 0.9f);
			this.vertices[sct * this.virticeShift + 2] = new UnityEngine.Vector3(-1.05f, 0.05f, 0f);
			this.vertices[sct * this.virticeShift + 3] = new UnityEngine.Vector3(-1.05f, 0.05f, -0.9f);
			this.vertices[sct * this.virticeShift + 4] = new UnityEngine.Vector3(-1.05f, 0.05f, -1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 4] = new UnityEngine.Vector3(-0.95f, -0.2f, 1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 3] = new UnityEngine.Vector3(-0.95f, -0.2f, -1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 2] = new UnityEngine.Vector3(-0.95f, 0f, 1.8f);
			this.vertices[(sct + 1) * this.virticeShift - 1] = new UnityEngine.Vector3(-0.95f, 0f, -1.8f);
		}
		UnityEngine.Vector3 probe = default(UnityEngine.Vector3);
		// Sampled points follow the five base-row vertices; after row 8 vertexIndex reaches sct ×
		// 45 + 41, just before the corners.
		int vertexIndex = sct * this.virticeShift + 5;
		UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
		row = 1;
		for (; row < 9; row++) {
			// Odd rows hold 4 points shifted by 0.25, even rows 5 unshifted, giving the 36
			// staggered points the cell indices expect.
			if (row % 2 != 0) {
				columnOffset = 0.25f;
				columnCount = 4;
			} else {
				columnOffset = 0f;
				columnCount = 5;
			}
			column = 0;
			for (; column < columnCount; column++) {
				// Example: sct 0, row 1, column 0 gives probe (−1.25, 0.275, −1.325) in the
				// parent's space; sections 2 and 3 step columns along −z and drift along −x
				// instead.
				if (sct < 2) {
					probe.x = origin.x + columnStep * column + columnOffset;
					probe.y = origin.y + rowStep * row * 1.1f;
					probe.z = origin.z - rowStep * row * 0.1f;
				} else {
					probe.y = origin.y + rowStep * row * 1.1f;
					probe.x = origin.x - rowStep * row * 0.1f;
					probe.z = origin.z - columnStep * column - columnOffset;
				}
				int layerMask = 273;
				// Ray length grows with row, 0.5 + 3 × row / 9: about 0.83 at row 1 and 3.17 at
				// row 8.
				if (UnityEngine.Physics.Raycast(this.transform.parent.TransformPoint(probe), this.transform.forward, out hit, 0.5f + 3 * (row / 9f), layerMask)) {
					// A hit on layer 4 is treated as a miss in both vertex arrays.
					if (hit.transform.gameObject.layer != 4) {
						// Stored in the parent's space and raised 0.05 on y.
						this.vertices[vertexIndex] = this.transform.parent.InverseTransformPoint(hit.point) + new UnityEngine.Vector3(0f, 0.05f, 0f);
						// GetSide is true on the side transform.up pointed to in Start.
						if (this.ScanerPlane.GetSide(hit.point)) {
							this.verticesOut[vertexIndex] = this.vertices[vertexIndex];
						} else {
							this.verticesOut[vertexIndex] = UnityEngine.Vector3.zero;
						}
					} else {
						this.vertices[vertexIndex] = UnityEngine.Vector3.zero;
						this.verticesOut[vertexIndex] = UnityEngine.Vector3.zero;
					}
				} else {
					// verticesOut is not written here; it keeps its zero from allocation.
					this.vertices[vertexIndex] = UnityEngine.Vector3.zero;
				}
				vertexIndex++;
			}
		}
		// Undoes the section's tilt before the next section or Init's final reset.
		this.transform.localEulerAngles = UnityEngine.Vector3.zero;
		column = 0;
		// Copies the whole buffer, not only this section, so after section 3 trianglesOut matches
		// triangles.
		for (; column < this.triangles.Length; column++) {
			this.trianglesOut[column] = this.triangles[column];
		}
	}

	/// <summary>
	/// Drops unusable faces and compacts both index buffers. It must run once, after all four
	/// sections, because it shrinks triangles below the 816 slots ProcessedSection writes, and it
	/// reads trianglesOut with triangles' face count.
	/// </summary>
	public virtual void ClearTriangles (  )
	{
		int triangleCount = 0;
		int triangleOutCount = 0;
		float firstEdge = 0f;
		float secondEdge = 0f;
		float thirdEdge = 0f;
		int face;
		// 816 indices give 272 faces; each counter gains three per face and loses three per
		// dropped face.
		for (face = 0; face < (this.triangles.Length / 3); face++) {
			triangleCount += 3;
			triangleOutCount += 3;
			firstEdge = UnityEngine.Vector3.Distance(this.vertices[this.triangles[face * 3]], this.vertices[this.triangles[face * 3 + 1]]);
			secondEdge = UnityEngine.Vector3.Distance(this.vertices[this.triangles[face * 3 + 1]], this.vertices[this.triangles[face * 3 + 2]]);
			thirdEdge = UnityEngine.Vector3.Distance(this.vertices[this.triangles[face * 3 + 2]], this.vertices[this.triangles[face * 3]]);
			// A face leaves triangles if any corner is zero or any edge is longer than 0.9 and
			// shorter than 2; edges of at most 0.9, or at least 2, do not drop it.
			if ((this.vertices[this.triangles[face * 3]] == UnityEngine.Vector3.zero || this.vertices[this.triangles[face * 3 + 1]] == UnityEngine.Vector3.zero || this.vertices[this.triangles[face * 3 + 2]] == UnityEngine.Vector3.zero) || (!(firstEdge <= 0.9f) && firstEdge < 2 || (!(secondEdge <= 0.9f) && secondEdge < 2 || !(thirdEdge <= 0.9f) && !(thirdEdge >= 2)))) {
				this.triangles[face * 3] = -1;
				this.triangles[face * 3 + 1] = -1;
				this.triangles[face * 3 + 2] = -1;
				triangleCount -= 3;
			}
			// Only zero corners matter here; because base-row and corner slots of verticesOut stay
			// zero, every skirt face and every cell touching the base row is dropped.
			if (this.verticesOut[this.trianglesOut[face * 3]] == UnityEngine.Vector3.zero || this.verticesOut[this.trianglesOut[face * 3 + 1]] == UnityEngine.Vector3.zero || this.verticesOut[this.trianglesOut[face * 3 + 2]] == UnityEngine.Vector3.zero) {
				this.trianglesOut[face * 3] = -1;
				this.trianglesOut[face * 3 + 1] = -1;
				this.trianglesOut[face * 3 + 2] = -1;
				triangleOutCount -= 3;
			}
		}
		// The counters equal the number of entries not marked −1.
		int[] keptTriangles = new int[triangleCount];
		int[] keptTrianglesOut = new int[triangleOutCount];
		int index = 0;
		// target starts at −1 and rises before each write, so the first kept index lands at 0.
		int target = -1;
		index = 0;
		for (; index < this.triangles.Length; index++) {
			if (this.triangles[index] != -1) {
				target++;
				keptTriangles[target] = this.triangles[index];
			}
		}
		this.triangles = keptTriangles;
		target = -1;
		index = 0;
		for (; index < this.trianglesOut.Length; index++) {
			if (this.trianglesOut[index] != -1) {
				target++;
				keptTrianglesOut[target] = this.trianglesOut[index];
			}
		}
		this.trianglesOut = keptTrianglesOut;
	}

	public virtual void Start (  )
	{
		// Needs an object tagged PortalController carrying a PortalColisionController; without one
		// the next line throws.
		UnityEngine.GameObject controller = UnityEngine.GameObject.FindWithTag("PortalController");
		this.PCScript = (PortalColisionController) controller.GetComponent("PortalColisionController");
		// 816 indices and 180 vertices for the four sections.
		this.triangles = new int[this.triangleShift * 4];
		this.vertices = new UnityEngine.Vector3[this.virticeShift * 4];
		this.trianglesOut = new int[this.triangleShift * 4];
		this.verticesOut = new UnityEngine.Vector3[this.virticeShift * 4];
		// Normal is transform.up and the plane passes 0.8 below the object, fixed in world space
		// from now on.
		this.ScanerPlane = new UnityEngine.Plane(this.transform.up, this.transform.position - this.transform.up * 0.8f);
		// Meshes exist only once Init's coroutine finishes, not right after Start.
		StartCoroutine(Init());
	}

	/// <summary>
	/// Starts the four sections in order by name, then ClearTriangles, so compaction sees every
	/// section, then builds and hands on both meshes.
	/// </summary>
	public virtual System.Collections.IEnumerator Init ()
	{
		yield return StartCoroutine("ProcessedSection", 0);
		yield return StartCoroutine("ProcessedSection", 1);
		yield return StartCoroutine("ProcessedSection", 2);
		yield return StartCoroutine("ProcessedSection", 3);
		yield return StartCoroutine("ClearTriangles");
		// Keeps all 180 vertices, including zeroed ones, since only the indices were compacted.
		UnityEngine.Mesh mesh = new UnityEngine.Mesh();
		mesh.vertices = this.vertices;
		mesh.triangles = this.triangles;
		// Adds a MeshCollider only when none is present.
		if (!(UnityEngine.MeshCollider) this.transform.GetComponent(typeof(UnityEngine.MeshCollider))) {
			this.transform.gameObject.AddComponent(typeof(UnityEngine.MeshCollider));
		}
		((UnityEngine.MeshCollider) this.transform.GetComponent(typeof(UnityEngine.MeshCollider))).sharedMesh = null;
		((UnityEngine.MeshCollider) this.transform.GetComponent(typeof(UnityEngine.MeshCollider))).sharedMesh = mesh;
		UnityEngine.Mesh meshOut = new UnityEngine.Mesh();
		meshOut.vertices = this.verticesOut;
		meshOut.triangles = this.trianglesOut;
		// The parent's Portal1 tag selects portal 1; any other tag reports portal 2.
		if (this.transform.parent.tag == "Portal1") {
			this.PCScript.AddCollision(this.transform.collider, meshOut, 1);
		} else {
			this.PCScript.AddCollision(this.transform.collider, meshOut, 2);
		}
		// Leaves the scanner at its parent's origin with no local rotation once the meshes are
		// built.
		this.transform.localPosition = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 angles = UnityEngine.Vector3.zero;
		UnityEngine.Quaternion rotation = this.transform.localRotation;
		rotation.eulerAngles = angles;
		this.transform.localRotation = rotation;
	}
}
