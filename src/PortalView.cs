using UnityEngine;

/// <summary>
/// The view through a portal. Its camera stands where the main camera would be seen coming out of the
/// other portal and renders into a texture shown on this object's renderer. The texture's size follows
/// the portal quality that GunPortalMouseController read: 256 for Fast, 512 for Normal, 1024 for High.
/// </summary>
[System.Serializable]
public class PortalView : MonoBehaviour
{
	public Transform otherPortal;
	private PortalColisionController PCScript;
	private Camera ViewCamera;
	private RenderTexture ViewTexture;

	/// <summary>
	/// Called by PortalCare once both portals and their scanners are on.
	/// </summary>
	public virtual void InitPortal(Transform portal)
	{
		otherPortal = portal;
		GameObject pct = GameObject.FindWithTag("PortalController");
		PCScript = (PortalColisionController)pct.GetComponent("PortalColisionController");
		GunPortalMouseController Settings = (GunPortalMouseController)pct.GetComponent("GunPortalMouseController");
		int Quality = Settings ? Settings.PortalQualitySettings : 1;
		if (!ViewCamera)
		{
			GameObject cameraObject = new GameObject("PortalViewCamera", typeof(Camera));
			cameraObject.transform.parent = transform;
			ViewCamera = cameraObject.camera;
		}
		ViewTexture = new RenderTexture(256 << Quality, 256 << Quality, 16);
		ViewCamera.targetTexture = ViewTexture;
		renderer.material.mainTexture = ViewTexture;
	}

	public virtual void LateUpdate()
	{
		Camera main = Camera.main;
		if (!otherPortal || !ViewCamera || !main)
			return;
		// Portal 1 looks out of portal 2 through the 1To2 mapping, portal 2 the other way.
		if (otherPortal == PCScript.portal2)
		{
			ViewCamera.transform.position = PCScript.Reflection1To2.MultiplyPoint3x4(main.transform.position);
			ViewCamera.transform.rotation = PCScript.Rotation1To2 * main.transform.rotation;
		}
		else
		{
			ViewCamera.transform.position = PCScript.Reflection2To1.MultiplyPoint3x4(main.transform.position);
			ViewCamera.transform.rotation = PCScript.Rotation2To1 * main.transform.rotation;
		}
		ViewCamera.fieldOfView = main.fieldOfView;
	}
}
