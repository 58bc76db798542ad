/*
 * Character used in the town scene as a wandering hero, guardian or invasion boss. Each setup
 * method records the type and town place index, sets run speed, marks the character as a movable
 * town pet and switches it to the town state, which then wanders it around the spot at that index.
 */
using UnityEngine;
using System;

public class TownCharacter : Character {
    public enum TownCharacterType {
        kHero = 0,
        kGuardian = 1,
        kInvasionBoss = 2,
    };

    /// <summary>
    /// Index into TownPositionInfo.PetPositionObj; the town state wanders around the spot at this
    /// index.
    /// </summary>
    public int _townPlaceIndex;
    public TownCharacterType _townCharacterType;
    public HeroInfo _heroInfo;
    public GuardianInfo _guardianInfo;

    public override void Awake() {
        base.Awake();
    }

    public override void Start() {
        base.Start();
    }

    public void OnMouseDown() {
        Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit _rayHit;
                                
        if( Physics.Raycast( _ray, out _rayHit ) ) {
            int ii = 0;
            ii++;              
        }
    }

    public void SetTownHero(HeroInfo info, int townPlaceIdx) {
        // DataCode takes the text before the first underscore, so a name abc_2 gives abc, and a
        // name with no underscore is used whole.
        string[] tokens = gameObject.name.Split('_');
        if (tokens != null) {
            DataCode = tokens[0];
        } else {
            DataCode = gameObject.name;
        }

        _heroInfo = info;
        _townCharacterType = TownCharacterType.kHero;
        _townPlaceIndex = townPlaceIdx;
        _runSpeed = info.tableData.RunSpeed;
        _moveActive = true;
        _isTownPet = true;
        ChangeState(CharacterStateType.eTown);

        AddAniClip("idle");
        AddAniClip("run");
    }

    public void SetTownGuardian(GuardianInfo info, int townPlaceIdx) {
        _guardianInfo = info;
        _townCharacterType = TownCharacterType.kGuardian;
        _townPlaceIndex = townPlaceIdx;
        _runSpeed = info._tableData.RunSpeed;
        _moveActive = true;
        _isTownPet = true;
        ChangeState(CharacterStateType.eTown);
    }

    public void SetInvasionBoss() {
        // The invasion boss reuses the kHero type, is marked only by _isInvasionBoss and always
        // wanders around ePetCenter.
        _townCharacterType = TownCharacterType.kHero;
        _townPlaceIndex = (int)TownPositionInfo.TownPlaceIndex.ePetCenter;
        _runSpeed = 10;
        _moveActive = true;
        _isTownPet = true;
        _isInvasionBoss = true;

        ChangeState(CharacterStateType.eTown);

        AddAniClip("idle");
        AddAniClip("run");

        CapsuleCollider col = gameObject.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;
        if (col) {
            // As a trigger with radius 1, the collider reports overlaps without physically
            // blocking.
            col.radius = 1.0f;
            col.isTrigger = true;
        }
    }
}
