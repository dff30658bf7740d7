/*
 * Creates GameObjects with a fixed local transform and attaches box colliders, renderers with
 * named materials, audio clips and animation clips. The chamber, hall and front-end builders place
 * their objects through these helpers.
 */
using System;
using UnityEngine;

/// <summary>Small helpers for building scenes in code, as the editor would lay them out.</summary>
public static class Build
{
	public static GameObject Object(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.parent = parent;
		// The parent is set first, so this position is local to it. With no parent, local and
		// world coordinates are the same.
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>A box of that size, solid or a trigger, on a layer.</summary>
	public static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size, int layer, bool trigger)
	{
		GameObject go = Object(name, parent, localPosition);
		go.layer = layer;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	public static Material Material(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	public static Renderer Renderer(GameObject go, params string[] materials)
	{
		Renderer r = go.AddComponent<Renderer>();
		// Each name goes through Material(name), which makes a new Material on every call, so two
		// renderers naming the same material get separate instances.
		r.sharedMaterials = Array.ConvertAll(materials, Material);
		return r;
	}

	public static AudioSource Audio(GameObject go, string clip, float length)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(clip, length);
		return a;
	}

	public static Animation Animation(GameObject go, params object[] namesAndLengths)
	{
		Animation a = go.AddComponent<Animation>();
		// Arguments come in name, length pairs: ("jump", 0.4f) adds one clip. A trailing name with
		// no length is skipped, and a name that is not a string throws InvalidCastException.
		for (int i = 0; i + 1 < namesAndLengths.Length; i += 2)
			a.AddClip(new AnimationClip(Convert.ToSingle(namesAndLengths[i + 1])), (string)namesAndLengths[i]);
		return a;
	}
}
