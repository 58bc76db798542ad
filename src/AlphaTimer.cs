/*
 * Fades the alpha of every child renderer's material that has a _Color property, from StartAlpha
 * to EndAlpha, after a delay. Start collects those materials and converts the frame values to
 * seconds at 30 frames per second. Update then waits out the delay, moves alpha at a constant rate
 * each frame and writes one shared color, whose RGB is taken from the first material, to all of
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Effect/AlphaTimer")]
public class AlphaTimer : MonoBehaviour
{
	public float StartAlpha = 1.0f;
	public float EndAlpha = 0;
	public float StartFrame = 0;
	public float LengthFrame = 0;
	public bool DestroyOnEnd = false;
	List<Material> _materials;
	Color _color;
	float _frameCheck;
	bool _started = false;
	float _deltaAlpha;

	// Use this for initialization
	void Start ()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		_materials = new List<Material>();
		for(int i=0; i<renderers.Length; ++i)
		{
			if(renderers[i].material.HasProperty("_Color"))
			{
				_materials.Add(renderers[i].material);
			}
		}

		if(_materials.Count == 0)
		{
			// With no colorable material the component removes itself, so Update never runs.
			Destroy(this);
			return;
		}
		_color = _materials[0].GetColor("_Color");
		_color.a = StartAlpha;
		StartFrame /= 30.0f;
		LengthFrame /= 30.0f;
		// Alpha change per second; LengthFrame acts as the end frame, e.g. 1→0 with StartFrame 15
		// and LengthFrame 45 gives -1 per second from 0.5s to 1.5s.
		_deltaAlpha = (EndAlpha - StartAlpha) / (LengthFrame - StartFrame);
		_frameCheck = 0;
		_started = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_started == false)
		{
			_frameCheck += Time.deltaTime;
			if(_frameCheck >= StartFrame)
			{
				_started = true;
			}
			else
			{
				return;
			}
		}

		_color.a += Time.deltaTime * _deltaAlpha;
		// The fade direction picks which comparison ends it; alpha is then clamped to EndAlpha and
		// the component disabled.
		if(StartAlpha > EndAlpha)
		{
			if(_color.a <= EndAlpha)
			{
				_color.a = EndAlpha;
				enabled = false;
				if(DestroyOnEnd)
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{
			if(_color.a >= EndAlpha)
			{
				_color.a = EndAlpha;
				enabled = false;
				if(DestroyOnEnd)
				{
					Destroy(gameObject);
				}
			}
		}
			
		foreach(Material m in _materials)
		{
			m.SetColor("_Color", _color);
		}
	}
}
