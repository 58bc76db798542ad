/*
 * Keeps one scene-wide manager that loads hero models into UI stage slots, shows and hides those
 * slots, places colored effects under the loaded heroes and plays a staging animation. GetHeros
 * fills the shared _heros array, and TurnOnEffect later reads it to line effects up with each
 * hero, so a model is loaded before its effect is turned on. Effects live in the two-slot _effects
 * array: Left goes with the Hero model and Right with the HeroAddition model. Show and
 * DestroyModel clear that array through DestroyEffect. PlayModelAnimation hands control back to
 * the caller through a delegate once the clip ends.
 */
using UnityEngine;
using System.Collections;

public class HeroUIModelManager : MonoBehaviour {

	/// <summary>
	/// TurnOnEffect adds a position value and a color value to pick one case: kLeft (10) plus kRed
	/// (2) gives 12, a red effect on the left hero.
	/// </summary>
	public enum EffectEnum
	{
		Unknown = 0,
		kLeft = 10,
		kRight = 20,
		kBlue = 1,
		kRed = 2,
		kYellow = 3,
		kFail = 4,
	}

	public const int ANI_ADDITION = 0;
	public const int ANI_COMBINE = 1;
	public const int ANI_IDLE = 2;

	/// <summary>
	/// Indexes into _effects; in TurnOnEffect, Left goes with _heros[0] and Right with _heros[1].
	/// </summary>
	private const int Left = 0;
	private const int Right = 1;

	/// <summary>
	/// Indexes into _effectPrefabs, so that list is ordered blue, red, yellow.
	/// </summary>
	private const int Blue = 0;
	private const int Red = 1;
	private const int Yellow = 2;
	private const int Progress = 0;
	private const int Success = 1;
	private const int Fail = 2;
	
	#region 
	public static HeroUIModelManager Instance;
	#endregion
	
	#region public
	/// <summary>
	/// Created with two slots on the first successful load in GetHeros: slot 0 for ModelType.Hero
	/// and slot 1 for ModelType.HeroAddition.
	/// </summary>
	private GameObject[] _heros = null;		// Character Object																						
	
	public GameObject[] _herosPos = null;	// Character 나올 위치
	public GameObject[] _effectPrefabs = null;	// Character 나올 Effect
	private GameObject[] _effects = new GameObject[2]	;	// Real Character Effect
	public GameObject _leftEffectPos = null;
	public GameObject _rightEffectPos = null;
	public GameObject[] _circleAreas = null;
	public GameObject _backEffect = null;
	public Animation _movingAnimation = null;
	public GameObject GuildBossPosition;
	
	#endregion                                                                           

	#region Unity Messages Methode
	void Awake()
	{
		// A second instance destroys its own GameObject and leaves the first one as Instance.
		if (Instance != null)
		{
			Destroy(gameObject);
			return ;
		}
		
		Instance = this;
	}
	#endregion

	#region Public Methode
	public void Show(HeroUIConst.ModelType type)
	{
		if (_herosPos != null)
		{
			// Effects left from an earlier hero are removed before any slot is enabled.
			DestroyEffect();
			switch(type)
			{
			case HeroUIConst.ModelType.HeroAddition:
			{
				if(!_herosPos[1].activeSelf)
				{
					_herosPos[1].SetActive(true);
				}
			}
			// HeroAddition falls through to the Hero case, so it enables slot 1 and slot 0, while
			// Hero enables slot 0 only.
			goto case HeroUIConst.ModelType.Hero;
			case HeroUIConst.ModelType.Hero:
				if(!_herosPos[0].activeSelf)
				{
					_herosPos[0].SetActive(true);
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Only deactivates the slots and the back effect; loaded models stay as children of the slots,
	/// so a later Show reveals them without another GetHeros call.
	/// </summary>
	public void Hide()
	{
		if (_herosPos != null)
		{
			for (int i = 0; i < _herosPos.Length; i++)
			{
				if (_herosPos[i].activeSelf)
				{
					_herosPos[i].SetActive(false);
				}
			}
			
			SwitchBackEffect(false);
		}
	}
	
	/// <summary>
	/// ModelType values are used minus one as the stage index, so Hero maps to 0 and HeroAddition
	/// to 1. A model with a different name is destroyed before loading; a same-named one is kept
	/// and returned as it is.
	/// </summary>
	public GameObject GetHeros(HeroUIConst.ModelType type, string heroName)
	{
		if (_herosPos != null && type != HeroUIConst.ModelType.None && heroName != null)
		{
			if (_herosPos[(int)type - 1] != null)
			{
				if (_heros != null && _heros[(int)type - 1] != null)
				{
					// A different hero in this slot is destroyed, which also clears both effects,
					// and the new model is loaded below.
					if (_heros[(int)type - 1].name != heroName)
					{
						DestroyModel(_heros[(int)type - 1]);
					}
					else
					{
						return _heros[(int)type - 1];
					}
				}
				
				string path = ResourceManager.CharacterPath() + heroName;
				
				GameObject target = ResourceManager.Instance.RetrieveObject<GameObject>(path);
				if (target != null)
				{
					if (_heros == null)
					{
						_heros = new GameObject[2];
					}
					
					// AddChild instantiates the prefab under the stage slot for this type.
					_heros[(int)type - 1] = NGUITools.AddChild(_herosPos[(int)type - 1], target);
					
					UICharacter itemUIChar = _heros[(int)type - 1].AddComponent<UICharacter>();
					
					// The root and every child are moved to the "NGUI" layer.
					itemUIChar.gameObject.layer = LayerMask.NameToLayer("NGUI");
					
					NGUITools.SetChildLayer(itemUIChar.transform, LayerMask.NameToLayer("NGUI"));
					
					
					// Models whose name contains "H120_" get particle scale 100; all others get
					// 200.
					if(heroName.Contains("H120_"))
					{
						itemUIChar.SetParticleScale(100f);
					}
					else
					{
						itemUIChar.SetParticleScale(200f);
					}
					
					// Only the main Hero model gets the rotation tween; the HeroAddition model
					// stays still.
					if(type == HeroUIConst.ModelType.Hero)
					{
						itemUIChar.StartTweenRotation();
					}
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
			
			return _heros[(int)type - 1];
		}else
		{
			return null;
		}
	}

	public void DestroyModel(GameObject model)
	{
		if(null != model)
		{
			NGUITools.DestroyImmediate(model);

			// Effects are placed by the heroes' positions, so removing any model also removes both
			// effect slots.
			DestroyEffect();
		}
	}

	public void DestroyEffect()
	{
		if(null != _effects)
		{
			for(int i = 0; i < _effects.Length; i++)
			{
				// The slots keep references to destroyed objects, and Unity's overloaded null
				// check reports them as null afterwards, which the null tests in TurnOffEffect and
				// TurnOnEffect rely on.
				Object.DestroyImmediate(_effects[i]);
			}
		}
	}

	public void TurnOnEffect(HeroUIModelManager.EffectEnum positionEnum, HeroUIModelManager.EffectEnum colorEnum)
	{
		if(positionEnum == HeroUIModelManager.EffectEnum.Unknown || colorEnum == HeroUIModelManager.EffectEnum.Unknown)
			return ;

		// Unsupported values are only logged and execution continues; kFail is logged as an
		// unsupported color yet still reaches its case 14 below.
		if(positionEnum != HeroUIModelManager.EffectEnum.kLeft && positionEnum != HeroUIModelManager.EffectEnum.kRight)
		{
			Debug.Log ( string.Format("Not support position : [{0}]", positionEnum.ToString()) );
		}

		if(colorEnum != HeroUIModelManager.EffectEnum.kBlue && colorEnum != HeroUIModelManager.EffectEnum.kRed && colorEnum != HeroUIModelManager.EffectEnum.kYellow)
		{
			Debug.Log ( string.Format("Not support color : [{0}]", colorEnum.ToString()) );
		}

		// Example: kRight (20) plus kYellow (3) gives 23; kRight plus kFail gives 24, which no
		// case handles, so nothing changes.
		int eventValue = (int)positionEnum + (int)colorEnum;
		
		switch(eventValue)
		{
		case 11:
		{
			Vector3 targetPos;
			// The effect is placed at the x of the hero's Bip001 bone, or at the model root's x if
			// the bone is missing, with y and z set to 0.
			if(_heros[0] != null)
			{
				GameObject bipBone = SystemUtil.FindChild(_heros[0].transform, "Bip001");
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[0].transform.position.x, 0, 0);
				}
				
				if(_leftEffectPos != null)
				{
					_effects[Left] = NGUITools.AddChild(_leftEffectPos, _effectPrefabs[Blue]);
					
					// The anchor moves after the effect is attached, so the child effect follows
					// it to the hero's x.
					_leftEffectPos.transform.position = targetPos;
				}
			}
		}
			break;
		case 12:
			if(_heros[0] != null)
			{
				GameObject bipBone = SystemUtil.FindChild(_heros[0].transform, "Bip001");
				Vector3 targetPos;
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[0].transform.position.x, 0, 0);
				}
				if(_leftEffectPos != null)
				{
					_effects[Left] = NGUITools.AddChild(_leftEffectPos, _effectPrefabs[Red]);
					
					_leftEffectPos.transform.position = targetPos;
				}
			}
			break;
		case 13:
			// Yellow first removes the current left effect; Object.Destroy completes at the end of
			// the frame, after the new effect has been created.
			if(_effects[Left] != null)
			{
				Object.Destroy(_effects[Left]);
			}
			
			if(_heros[0] != null)
			{
				Vector3 targetPos;
				GameObject bipBone = SystemUtil.FindChild(_heros[0].transform, "Bip001");
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[0].transform.position.x, 0, 0);
				}
				if(_leftEffectPos != null)
				{
					_effects[Left] = NGUITools.AddChild(_leftEffectPos, _effectPrefabs[Yellow]);
					
					_leftEffectPos.transform.position = targetPos;
				}
			}
			break;
		case 14:
			// kFail on the left only removes the left effect and creates nothing.
			if(_effects[Left] != null)
			{
				Object.Destroy(_effects[Left]);
			}
			break;

		case 21:
			if(_heros[1] != null)
			{
				GameObject bipBone = SystemUtil.FindChild(_heros[1].transform, "Bip001");
				Vector3 targetPos;
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[1].transform.position.x, 0, 0);
				}
				if(null != _rightEffectPos)
				{
					_effects[Right] = NGUITools.AddChild(_rightEffectPos, _effectPrefabs[Blue]);
					
					_rightEffectPos.transform.position = targetPos;
				}
			}
			break;
		case 22:
			if(_heros[1] != null)
			{
				GameObject bipBone = SystemUtil.FindChild(_heros[1].transform, "Bip001");
				Vector3 targetPos;
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[1].transform.position.x, 0, 0);
				}
				if(null != _rightEffectPos)
				{
					_effects[Right] = NGUITools.AddChild(_rightEffectPos, _effectPrefabs[Red]);
					
					_rightEffectPos.transform.position = targetPos;
				}
			}
			break;
		// This right-side yellow case works like case 13, using _heros[1] and _rightEffectPos.
		case 23:
			if(_effects[Right] != null)
			{
				Object.Destroy(_effects[Right]);
			}
			
			if(_heros[1] != null)
			{
				GameObject bipBone = SystemUtil.FindChild(_heros[1].transform, "Bip001");
				Vector3 targetPos;
				if(bipBone != null)
				{
					Vector3 tPos = bipBone.transform.position;
					targetPos = new Vector3(tPos.x, 0, 0);
				}
				else
				{
					targetPos = new Vector3(_heros[1].transform.position.x, 0, 0);
				}
				if(null != _rightEffectPos)
				{
					_effects[Right] = NGUITools.AddChild(_rightEffectPos, _effectPrefabs[Yellow]);
					
					_rightEffectPos.transform.position = targetPos;
				}
			}
			break;
		}
	}

	#region Public
	/// <summary>
	/// Effects are hidden, not destroyed; they stay in _effects until DestroyEffect runs.
	/// </summary>
	public void TurnOffEffect()
	{
		for(int i = 0; i < _effects.Length; i++)
		{
			if(null != _effects[i])
			{
				_effects[i].SetActive(false);
			}
		}
	}

	public void SwitchBackEffect(bool value)
	{
		if(null != _backEffect)
		{
			if(value)
			{
				_backEffect.SetActive(true);
			}
			else
			{
				_backEffect.SetActive(false);
			}
		}
	}
	
	public void SwitchCharAreaEffect(HeroUIConst.ModelType type, bool value)
	{
		// Uses the same ModelType minus one mapping as GetHeros: Hero is area 0 and HeroAddition
		// is area 1.
		int index = (int)type-1;
		if(null != _circleAreas[index])
		{
			if(value)
			{
				_circleAreas[index].SetActive(true);
			}
			else
			{
				_circleAreas[index].SetActive(false);
			}
		}
	}

	public void PlayModelAnimation(int state, EventDelegate del)
	{
		StartCoroutine(PlayAnimation(state, del));	
	}

	IEnumerator PlayAnimation(int state, EventDelegate del)
	{
		// Without a delegate nothing runs at all, not even the animation.
		if(null == del)
			yield break;

		// Playback starts one second after the call.
		yield return new WaitForSeconds(1.0f);
		string aniName = "";
		// Any state other than the three ANI_ constants ends the coroutine without playing a clip
		// or calling the delegate.
		if(state == HeroUIModelManager.ANI_IDLE)
			aniName = "idle";
		else if(state == HeroUIModelManager.ANI_ADDITION)
			aniName = "addition";
		else if(state == HeroUIModelManager.ANI_COMBINE)
			aniName = "combine";
		else
			yield break;

		_movingAnimation.Play(aniName);
		// Polls every 0.1 s, so the delegate runs up to a tenth of a second after the clip
		// finishes.
		while (_movingAnimation.IsPlaying(aniName))
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		del.Execute();
	}

	#endregion
	
	#endregion
}
