// Stand-in for the NGUI UI toolkit: helpers (NGUITools, NGUIMath, RealTime) and the DownloadTexture component
// that keeps a downloaded texture and its material for the object that shows it.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, at the parent's origin, unrotated, unscaled, on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state)
			go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			t.GetChild(i).gameObject.SetActive(state);
	}

	/// <summary>Puts the object and everything under it on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	/// <summary>Puts everything under the transform on the layer.</summary>
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	/// <summary>The first camera that draws the layer, or null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
		{
			if (cam.enabled && (cam.cullingMask & mask) != 0)
				return cam;
		}
		return null;
	}

	public static void Destroy(Object obj)
	{
		if (obj != null)
			Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null)
			Object.DestroyImmediate(obj);
	}
}

public static class NGUIMath
{
	/// <summary>The bounds of the widgets under trans (itself included), in trans's own space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	/// <summary>The bounds of the widgets under content (itself included), in relativeTo's space.</summary>
	internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
				continue;
			Rect r = w.localRect;
			Vector3[] corners = { new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMax, r.yMax, 0f),
				new Vector3(r.xMin, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				min = any ? Vector3.Min(min, p) : p;
				max = any ? Vector3.Max(max, p) : p;
				any = true;
			}
		}
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}

public static class RealTime
{
	/// <summary>The frame's time, unaffected by Time.timeScale.</summary>
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/// <summary>Keeps the texture downloaded for its object and the material that shows it; both go with the object.</summary>
public class DownloadTexture : MonoBehaviour
{
	public string url;
	public UITexture UITexture;
	public Material mMat;
	public Texture2D mTex;

	void OnDestroy()
	{
		if (mMat != null)
			Destroy(mMat);
		if (mTex != null)
			Destroy(mTex);
	}
}
