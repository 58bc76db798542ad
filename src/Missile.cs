/*
 * Moves a skill projectile and applies its damage. Fire must run first, because it loads the skill
 * data, the target and the starting heading that Update reads. Each frame Update branches on the
 * missile type. Guidance and arrow missiles home on the target's "Hit" child and damage it once
 * they come within radius. Direction and multi-shot missiles fly straight and damage each opposing
 * character in skill range once, until TargetNo hits land or MissileDistance is used up. Arrows
 * can stick in a target, and the DestroyWait coroutine removes them later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Missile : MonoBehaviour
{
    private MissileTypeEnum _missileType;
    private float _destroyDistance;
    private GameObject _targetHitBone;
    private Character _target;
    public float _speedPerSecond = 6.0f;
    public float _radius;
    private int _damage;
    private int _targetCount;
    Character _attacker;
    private SkillTableData _skillInfo;
    public EffectID _damagedEffect;
    public bool _damageEffectAttach;
    public List<Character> _damagedCharacterList;

    private const int kMaxDamageMissile = 3;
    private bool _isDestroyWait;
    // Use this for initialization
    void Start()
    {

    }

    public void Fire(Character attacker, Character target, SkillTableData skillInfo)
    {
        _skillInfo = skillInfo;
        // Homing types hit at skill range plus 0.2, so a Range of 1.0 triggers a hit at 1.2 units
        // from the hit bone.
        _radius = skillInfo.Range + 0.2f;
        if (attacker)
        {
            _attacker = attacker;
        }
        else
        {
            _attacker = null;
        }
        _targetCount = 0;
        _missileType = _skillInfo.MissileType;
        _destroyDistance = _skillInfo.MissileDistance;
        _target = target;
        // The "Hit" child is the aim point. If it is absent, the error is logged and the target's
        // root object is used instead.
        _targetHitBone = SystemUtil.FindChild(_target.transform, "Hit");
        
        if (_targetHitBone == null)
        {
            NativeDebug.LogError("Not Found Hit Bone ObjectName :" + _target.gameObject.name);
            _targetHitBone = _target.gameObject;
        }
        if (_attacker != null && _missileType == MissileTypeEnum.kMultiShot)
        {
            // The look point is the attacker's position at the missile's own height, so the turn
            // is horizontal only. The 180-degree rotate then makes forward point from the attacker
            // through the missile, spreading a multi-shot outward.
            Vector3 attackerPos = new Vector3(_attacker.transform.position.x, gameObject.transform.position.y, _attacker.transform.position.z);
            transform.LookAt(attackerPos);
            transform.Rotate(new Vector3(0,180.0f,0));
        }
        else if (_attacker != null)
        {
            // Other types take the attacker's facing. With no attacker, the spawn rotation is
            // kept.
            transform.forward = _attacker.transform.forward;
        }
        // The speed is in units per second and is scaled by Time.deltaTime in Update.
        _speedPerSecond = skillInfo.MissileSpeed;
    }

    IEnumerator DestroyWait(float sec)
    {
        // The timeout uses unscaled real time, while each poll waits 0.2 seconds of scaled game
        // time.
        float deadStartTime = Time.realtimeSinceStartup;

        while (true)
        {
            if ( Time.realtimeSinceStartup - deadStartTime > sec)
            {
                break;
            }
            if (_target == null)
            {
                break;
            }
            if (_target.gameObject.activeSelf == false)
            {
                break;
            }
            yield return new WaitForSeconds(0.2f);
        }
        // The loop ends on timeout, or when the target becomes null or inactive. The missile is
        // then unregistered from the target before it is destroyed.
        _target.RemoveDamageMissile(this);
        Destroy(gameObject);
        yield return true;
    }

    // Update is called once per frame
    void Update()
    {
        // A dead or missing target destroys the missile at once, including arrows stuck in it.
        if (_target == null || (_target != null && _target.IsDead))
        {
            Destroy(gameObject);
            return;
        }
        if (_skillInfo != null)
        {
            if (_missileType == MissileTypeEnum.kGuidance || _missileType == MissileTypeEnum.kArrow)
            {
                // _isDestroyWait keeps a stuck arrow, which still sits within radius, from
                // damaging the target again every frame.
                if (_target && _isDestroyWait == false)
                {
                    if (Vector3.Distance(gameObject.transform.position, _targetHitBone.transform.position) <= _radius)
                    {
                        _target.Damage(_attacker, _damage, _skillInfo);
                        _target.CharacterAddEffect(_damagedEffect, _damageEffectAttach);
                        if (_missileType == MissileTypeEnum.kArrow)
                        {
                            // A target can hold at most 3 stuck arrows. Any further arrow simply
                            // vanishes after dealing its damage.
                            if (_target.GetDamageMissileCount() < kMaxDamageMissile)
                            {
                                GameObject fxExplode = SystemUtil.FindChild(gameObject.transform, "fx");
                                if (fxExplode != null)
                                {
                                    fxExplode.SetActive(false);
                                }
                                _isDestroyWait = true;
                                // Parenting to the hit bone with a zero local position makes the
                                // arrow follow the target's animation.
                                transform.parent = _targetHitBone.transform;
                                transform.localPosition = new Vector3(0, 0, 0);
                                _target.AddDamageMissile(this);
                                if (_target.IsDead)
                                {
                                    Destroy(gameObject);
                                }
                                else
                                {
                                    // Coroutines cannot start on an inactive object, so the timed
                                    // removal only begins while the missile is active in the
                                    // hierarchy.
                                    if (gameObject.activeInHierarchy)
                                    {
                                        StartCoroutine("DestroyWait", 2.0f);
                                    }
                                }                               
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                        }                     
                    }
                    else
                    {
                        // The direction is recomputed every frame, so the missile tracks a moving
                        // target. At speed 6 and a 0.02 s frame, it advances 0.12 units.
                        Vector3 targetDir = _targetHitBone.transform.position - transform.position;
                        transform.LookAt(_targetHitBone.transform.position);
                        transform.position += (Vector3.Normalize(targetDir) * (Time.deltaTime * _speedPerSecond));
                    }
                }
            }
            else if (_missileType == MissileTypeEnum.kDirection || _missileType == MissileTypeEnum.kMultiShot)
            {
                float moveDistance = Time.deltaTime * _speedPerSecond;
                transform.position += transform.forward * moveDistance;
                // _destroyDistance is the remaining travel budget and is reduced by each frame's
                // step.
                _destroyDistance -= moveDistance;
                List<Character> characters = CharacterManager.Instance.GetCharacters();
                // The scan stops early once the missile has hit TargetNo characters.
                for (int i = 0; i < characters.Count && _targetCount < _skillInfo.TargetNo; i++)
                {
                    if (characters[i] == null)
                        continue;
                    if (characters[i].IsActive() == false)
                        continue;
                    // Portals, dead characters and characters on the attacker's side are skipped.
                    // With no attacker, the side check is not applied.
                    if (characters[i]._isPortal || characters[i].IsDead || (_attacker != null && characters[i]._isEnemy == _attacker._isEnemy))
                    {
                        continue;
                    }                    
                    // The list lookup compares references, so each character is damaged at most
                    // once per missile. Distance is measured to the character's root against
                    // Range, not to a hit bone.
                    if (_damagedCharacterList.Find(rhs => rhs == characters[i]) == null && Vector3.Distance(gameObject.transform.position, characters[i].transform.position) < _skillInfo.Range)
                    {
                        _damagedCharacterList.Add(characters[i]);
                        characters[i].CharacterAddEffect(_damagedEffect, _damageEffectAttach);
                        characters[i].Damage(_attacker, _damage, _skillInfo);
                        _targetCount++;
                    }                    
                }
                // For example, MissileDistance 10 at speed 5 destroys the missile after about two
                // seconds if the TargetNo quota is not reached first.
                if (_targetCount >= _skillInfo.TargetNo || _destroyDistance <= 0)
                {
                    Destroy(gameObject);
                }               
            }
        }
    }
}
