/*
 * Draws an outline around one globally selected object as an image effect on the attached camera.
 * Each frame, a hidden helper camera copies the main camera and the selected object's hierarchy is
 * moved onto a dedicated layer. That layer alone is then rendered into a temporary mask, and a
 * shader blits the source using the mask, width and colour. Afterwards the original layers are put
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutlineEffect : MonoBehaviour
{
	private const int LAYER = 9;

	public int OutlineWidth = 2;

	public Color OutlineColor = Color.white;

	private static GameObject _outlinedObject;

	private GameObject _effectObject;

	private Camera _effectCamera;

	private Material _applyMat;

	/// <summary>
	/// Holds the original layer of each object moved onto LAYER, keyed by object, and is read back
	/// by RestoreLayerRecursively.
	/// </summary>
	private static Dictionary<GameObject, int> _layerMap = new Dictionary<GameObject, int>();

	public static GameObject OutlinedObject
	{
		get
		{
			return OutlineEffect._outlinedObject;
		}
		set
		{
			if (OutlineEffect._outlinedObject != value)
			{
				OutlineEffect._outlinedObject = value;
			}
		}
	}

	private static void SetLayerRecursively(Transform transform, int layer)
	{
		// An existing entry is overwritten with the current layer rather than added, since Add
		// would throw on a duplicate key.
		if (OutlineEffect._layerMap.ContainsKey(transform.gameObject))
		{
			OutlineEffect._layerMap[transform.gameObject] = transform.gameObject.layer;
		}
		else
		{
			OutlineEffect._layerMap.Add(transform.gameObject, transform.gameObject.layer);
		}
		transform.gameObject.layer = layer;
		foreach (Transform child in transform)
		{
			OutlineEffect.SetLayerRecursively(child, layer);
		}
	}

	private static void RestoreLayerRecursively(Transform transform)
	{
		if (OutlineEffect._layerMap.ContainsKey(transform.gameObject))
		{
			transform.gameObject.layer = OutlineEffect._layerMap[transform.gameObject];
		}
		foreach (Transform child in transform)
		{
			OutlineEffect.RestoreLayerRecursively(child);
		}
	}

	private void Start()
	{
		this._applyMat = new Material(Shader.Find("Outline/Apply"));
		this._effectObject = new GameObject("__OUTLINE_EFFECT__");
		this._effectCamera = this._effectObject.AddComponent<Camera>();
		// Disabled so the camera draws only when Render is called explicitly.
		this._effectCamera.enabled = false;
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this._effectObject);
		UnityEngine.Object.Destroy(this._applyMat);
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		this._effectObject.transform.position = base.transform.position;
		this._effectObject.transform.rotation = base.transform.rotation;
		this._effectCamera.CopyFrom(base.GetComponent<Camera>());
		this._effectCamera.backgroundColor = Color.clear;
		// Only layer 9 is drawn.
		this._effectCamera.cullingMask = 1 << LAYER;
		// Screen-sized with a 16-bit depth buffer; it is released after the layers are restored.
		RenderTexture mask = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
		if (OutlineEffect._outlinedObject != null)
		{
			OutlineEffect.SetLayerRecursively(OutlineEffect._outlinedObject.transform, LAYER);
		}
		try
		{
			this._effectCamera.targetTexture = mask;
			this._effectCamera.Render();
			this._applyMat.SetTexture("_AlphaTex", mask);
			this._applyMat.SetFloat("_OutlineWidth", this.OutlineWidth);
			this._applyMat.color = this.OutlineColor;
			Graphics.Blit(source, destination, this._applyMat);
		}
		finally
		{
			// Runs even if rendering throws, so the object's hierarchy does not stay on the
			// outline layer.
			if (OutlineEffect._outlinedObject != null)
			{
				OutlineEffect.RestoreLayerRecursively(OutlineEffect._outlinedObject.transform);
			}
		}
		RenderTexture.ReleaseTemporary(mask);
	}
}
