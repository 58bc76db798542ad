/*
 * Relays per-clip calls such as attack hits, skill events, effect spawns, sounds and camera
 * animations from a character model to its Character component. Awake picks up a Character on the
 * same GameObject, and SetCharacter can replace it later. Most handlers do nothing when no
 * Character is set. AddEffect is the exception: without a Character it loads, places and scales
 * the effect prefab itself. A small marker list works as a set: AddMarker skips duplicates, and
 * RemoveMarker or ResetMarker clear entries.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Actor/CharacterAnimationEvent")]
public class CharacterAnimationEvent : MonoBehaviour 
{
	/// <summary>
	/// Filled in by Awake from the same GameObject and may be null. It is the null check that
	/// switches most handlers between forwarding and doing nothing.
	/// </summary>
	Character _characterObj = null;
	List<MarkerType> _markers = new List<MarkerType>();
	
	public void SetCharacter(Character chr)
	{
		_characterObj = chr;
	}
	
	void Awake()
	{
		_characterObj = GetComponent<Character>();
	}
	
	public float EffectScale = 1f;

	#region effect

	/// <summary>
	/// Applies a uniform scale from the character's _matchScale only when the effect has an
	/// EffectScaleMatching component. It reads _characterObj without a null check, so a character
	/// must be set first.
	/// </summary>
	void ScaleMatch(GameObject effectObj)
	{
		EffectScaleMatching scaleMatch = effectObj.GetComponent<EffectScaleMatching>();
		if (scaleMatch != null)
		{
			float scale = _characterObj._matchScale;
			effectObj.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	
	public void ResetMarker()
	{
		_markers.Clear();
	}
	
	/// <summary>
	/// The Contains check keeps each marker at most once, so a single RemoveMarker fully clears it.
	/// </summary>
	public void AddMarker(MarkerType marker)
	{
		if (!_markers.Contains(marker))
		{
			_markers.Add(marker);
		}
	}
	
	public void RemoveMarker(MarkerType marker)
	{
		_markers.Remove(marker);		
	}
	
	public bool IsExistMarker(MarkerType marker)
	{
		return _markers.Contains(marker);
	}
	
	/// <summary>
	/// Only kAttack has an effect here; any other event type falls through and is ignored.
	/// </summary>
	public void SetAnimationEvent(AnimationEventType eventType)
	{
		if (_characterObj)
		{
			switch (eventType)
			{
			case AnimationEventType.kAttack:
				_characterObj.Attacked();
				break;
			}
		}
	}

	public void SkillAttacked(int skillNumber)
	{
		if (_characterObj)
		{
			_characterObj.SkillAttackedEvent(skillNumber);
		}
	}
	public void AssureEvent(int skillNumber)
	{
		if (_characterObj)
		{
			_characterObj.SkillAssureEvent(skillNumber);
		}
	}
	/// <summary>
	/// With a character, spawning goes through CharacterAddEffect without attaching. The branch
	/// below handles models with no Character, such as UI previews.
	/// </summary>
	public void AddEffect(EffectID id)
	{				
		if (_characterObj)
		{
			_characterObj.CharacterAddEffect(id, /* attach */ false);
		}
		else
		{
			bool attach = false;

			EffectInfo effectProp = EffectInfoTable.GetPropertyFromEffectID(id);
			if (effectProp != null)
			{
				if (!string.IsNullOrEmpty(effectProp.EffectSound)) 
				{
					SoundManager.Instance.PlaySound(effectProp.EffectSound);
				}

				GameObject effectPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectProp.PrefabPath);
				if (effectPrefab != null)
				{
					GameObject effectObj = null;
					// The bone is looked up by name under this transform. A null result leads to
					// the fallback branch and an error log.
					GameObject attachObj = SystemUtil.FindChild(transform, effectProp.Bone);
					Vector3 pos = new Vector3(0, 0, 0);
					attach = effectProp.attach;
					if (attachObj != null)
					{
						// Attached effects are parented to the bone and keep the prefab's local
						// placement. Detached ones start at the bone's world position.
						if (attach)
						{
							effectObj = NGUITools.AddChild(attachObj, effectPrefab);
						}
						else
						{
							effectObj = Instantiate(effectPrefab) as GameObject;
							pos = attachObj.transform.position;
						}
					}
					else
					{
						effectObj = Instantiate(effectPrefab) as GameObject;
                        if (attach)
                        {
                            effectObj.transform.parent = transform.parent;
							pos = gameObject.transform.localPosition;
                        }
                        else
                        {
							pos = gameObject.transform.position;
                        }
                        NativeDebug.LogError("Add Effect Not Found Attach Bone : " + effectProp.Bone);
					}
					
                    // Only detached effects copy this object's rotation and layer. Attached
                    // effects are left under the parent they were given.
                    if (effectObj != null && attach == false)
					{
						effectObj.transform.position = pos;
						effectObj.transform.eulerAngles = gameObject.transform.eulerAngles;
						int layer = gameObject.layer;
						effectObj.gameObject.layer = layer;
						NGUITools.SetChildLayer(effectObj.transform, layer);
					}

                    UICharacter ui = gameObject.GetComponent<UICharacter>();

                    if (ui != null)
                    {
                        float EffectSclae = ui.EffectSclae;
                        // The UI model's EffectSclae is divided by 252 to get a factor for
                        // particle values. For example, 126 gives 0.5, which halves sizes,
                        // velocities and forces.
                        float Propor = EffectSclae / 252f;
                      
                        // The old-style emitter, animator and renderer components are scaled along
                        // with ParticleSystem start size, so effects built either way match the UI
                        // size.
                        ParticleEmitter[] myEmitters = { };
                        myEmitters = effectObj.GetComponentsInChildren<ParticleEmitter>();

                        foreach (ParticleEmitter emit in myEmitters)
                        {
                            emit.minSize *= Propor;
                            emit.maxSize *= Propor;
                            emit.worldVelocity *= Propor;
                            emit.localVelocity *= Propor;
                            emit.rndVelocity *= Propor;
                            emit.emitterVelocityScale *= Propor;
                        }

                        ParticleAnimator[] myAnimator = { };
                        myAnimator = effectObj.GetComponentsInChildren<ParticleAnimator>();
                        foreach (ParticleAnimator ani in myAnimator)
                        {
                            ani.sizeGrow *= Propor;
                            ani.force *= Propor;
                            ani.rndForce *= Propor;
                        }


                        ParticleRenderer[] myRender = { };
                        myRender = effectObj.GetComponentsInChildren<ParticleRenderer>();
                        foreach (ParticleRenderer R in myRender)
                        {
                            R.lengthScale *= Propor;
                            R.velocityScale *= Propor;
                            R.maxPartileSize *= Propor;
                            R.maxParticleSize *= Propor;
                        }

                        ParticleSystem[] myParticalSystem = { };
                        myParticalSystem = effectObj.GetComponentsInChildren<ParticleSystem>();
                        foreach (ParticleSystem particle in myParticalSystem)
                        {
                            particle.startSize *= Propor;
                        }
                    }

				}
				else
				{
					NativeDebug.LogError("Effect Prefab Not Found Path : " + effectProp.PrefabPath);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Unlike AddEffect, these three variants do nothing when no Character is set.
	/// </summary>
	public void AddAttachEffect(EffectID id)
	{
		if (_characterObj)
		{
			_characterObj.CharacterAddEffect(id, /* attach */ true);
		}
	}
	
	public void AddEffectOnTop(EffectID id)
	{
		if (_characterObj)
		{
			_characterObj.CharacterAddEffectOnTop(id, /* attach */ false);
		}
	}
	
	public void AddAttachEffectOnTop(EffectID id)
	{
		if (_characterObj)
		{
			_characterObj.CharacterAddEffectOnTop(id, true);
		}
	}
	

	
	#endregion

	public void PlaySound(string clipName)
	{
		// With no character the clip always plays. Otherwise only boss or hero characters make
		// sound from animation events.
		if (_characterObj == null || _characterObj._isBoss || _characterObj._isHero) {
			SoundManager.Instance.PlaySound(clipName);
		}
	}

	public void PlayCameraAni(string aniName)
	{
		if (_characterObj)
		{
			// Camera animations play only in adventure quest, PvP arena and town battles, and only
			// for the character the player controls.
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle) {
				if(PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() == _characterObj) {
					Animation cameraAni = UnityEngine.Camera.main.gameObject.GetComponent<Animation>();
					if(cameraAni) {
						// A camera animation that is already running is never interrupted; the new
						// request is dropped.
						if(cameraAni.isPlaying)
							return;
						cameraAni.Play(aniName);
					}
				}
			}
		}
	}
}
