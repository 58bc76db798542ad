using UnityEngine;

/// <summary>
/// Added to a character model that a screen shows (hero info, picture book, results, town
/// buildings). It plays the model's clips by their short name, sizes effects to the model's
/// displayed size and can hide the model's ground shadow.
/// </summary>
public class UICharacter : MonoBehaviour
{
	/// <summary>
	/// The size the model is shown at; effects on it are scaled by EffectSclae / 252
	/// (see GameUtil.SetUICharacterParticleScale and CharacterAnimationEvent).
	/// </summary>
	public float EffectSclae = 252f;

	/// <summary>
	/// False hides the model's child named "shadow" when the model starts.
	/// </summary>
	public bool _showShadow = true;

	void Start()
	{
		if (!_showShadow)
		{
			Transform shadow = transform.FindChild("shadow");
			if (shadow != null)
			{
				shadow.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Records the display size and scales the particles already under the model to it.
	/// </summary>
	public void SetParticleScale(float scale)
	{
		EffectSclae = scale;
		GameUtil.SetUICharacterParticleScale(gameObject, scale);
	}

	/// <summary>
	/// Plays the clip called name, or the unit clip "&lt;DataCode&gt;_name"; false when the model
	/// has neither.
	/// </summary>
	public bool PlayAnimation(string name)
	{
		Animation anim = GetComponent<Animation>();
		if (anim == null)
		{
			return false;
		}
		string clipName = null;
		foreach (AnimationState state in anim)
		{
			if (state.name == name || state.name.EndsWith("_" + name))
			{
				clipName = state.name;
				break;
			}
		}
		if (clipName == null)
		{
			return false;
		}
		anim.Play(clipName);
		return true;
	}

	/// <summary>
	/// Turns the model half a turn round and lets it swing back to face the viewer.
	/// </summary>
	public void StartTweenRotation()
	{
		Quaternion front = transform.localRotation;
		Vector3 angles = transform.localEulerAngles;
		transform.localRotation = Quaternion.Euler(angles.x, angles.y + 180f, angles.z);
		TweenRotation.Begin(gameObject, 0.5f, front);
	}

	/// <summary>
	/// Spawns an effect from the effect table on its bone of the model, on the model's layer and
	/// at the model's effect size. With attach it becomes a child of the bone. Null when the entry
	/// or its prefab is missing.
	/// </summary>
	public GameObject CharacterAddEffect(EffectID effectID, bool attach)
	{
		EffectInfo info = EffectInfoTable.GetPropertyFromEffectID(effectID);
		if (info == null)
		{
			return null;
		}
		GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(info.PrefabPath);
		if (prefab == null)
		{
			return null;
		}
		GameObject bone = SystemUtil.FindChild(transform, info.Bone);
		if (bone == null)
		{
			bone = gameObject;
		}
		GameObject effect;
		if (attach)
		{
			effect = NGUITools.AddChild(bone, prefab);
		}
		else
		{
			effect = Instantiate(prefab) as GameObject;
			effect.transform.position = bone.transform.position;
			effect.transform.eulerAngles = transform.eulerAngles;
		}
		effect.layer = gameObject.layer;
		NGUITools.SetChildLayer(effect.transform, gameObject.layer);
		GameUtil.SetUICharacterParticleScale(effect, EffectSclae);
		return effect;
	}
}
