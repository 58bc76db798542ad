/*
 * Drives the display for equipment upgrading and mixing. It places item slots, spawns effect and
 * sound prefabs on them, and plays a combine animation. Only the first instance to wake becomes
 * the static Instance. Show opens the panel on stage 1. GetItemModel loads an item by uid from
 * ItemInven into the base slot, the material slot or one of four mix slots. TurnOnEquipUpEffect
 * destroys the previous effects and creates new children under a slot's _effectPos, keeping them
 * in _effectObjects so that TurnOffEffect can remove them. PlayModelAnimation runs the combine
 * animation as a coroutine and then invokes the caller's callback.
 */
using UnityEngine;
using System.Collections;

public class HeroUIEquipModel : HeroUIEquipBase
{
    [SerializeField]
    public HeroUIEquipSlot _baseSlot;
    public HeroUIEquipSlot _materialSlot;
    public HeroUIEquipSlot[] _mixSlots2;
    public GameObject _mixQuestion;
    [SerializeField]
    public GameObject[] _effectPrefabs;
    public GameObject[] _soundPrefabs;
    public Animation _combineAnimation;

    /// <summary>
    /// Has one entry per mix slot. Upgrade effects use only index 0, while the mix effect fills all
    /// four. TurnOffEffect destroys whatever is stored here.
    /// </summary>
    private GameObject[] _effectObjects = new GameObject[4];

    /// <summary>
    /// Layer number applied by SetChildLayer to the whole hierarchy of each spawned effect.
    /// </summary>
    private const int LayerNGUI = 8;

    public static HeroUIEquipModel Instance;

    /// <summary>
    /// Selects which slot and which prefab indices TurnOnEquipUpEffect uses. Unknown makes that
    /// method do nothing.
    /// </summary>
    public enum EffectStage
    {
        Unknown,
        kEquipUp,
        kEquipUpProcess,
        kEquipUpResult,
        kEquipUpFail,
        kEquipMix,
        kEquipMixProcess,
        kEquipMixResult,
    }


    /// <summary>
    /// A later duplicate destroys its own GameObject and returns before it can replace Instance.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// base.Show hides all stages, so stage 1 ends up as the only visible stage.
    /// </summary>
    public override void Show()
    {
        base.Show();

        SwitchStage(1);
    }

    protected override void Initiate()
    {
        switch (_stageNum)
        {
            case 1:
                break;
            case 2:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Public entry point that forwards to the protected base switch. Show's call resolves to this
    /// method.
    /// </summary>
    public void SwitchStage(int stageNum)
    {
        base.SwitchStage(stageNum);
    }

    /// <summary>
    /// Returns null if position is kUnknown, uid is not positive, ItemInven.Instance is missing,
    /// the lookup fails, or position matches no branch. On success it returns the slot that was
    /// filled.
    /// </summary>
    public HeroUIEquipSlot GetItemModel(HeroUIConst.ModelType position, int uid)
    {
        if (HeroUIConst.ModelType.kUnknown != position && 0 < uid)
        {
            if (null != ItemInven.Instance)
            {
                ItemInfo item = new ItemInfo();
                if (ItemInven.Instance.GetItemInfo(uid, out item))
                {
                    if (HeroUIConst.ModelType.kBase == position)
                    {
                        _baseSlot.Setup(item);
                        // The base slot is enlarged 1.3x and placed at (0, 30).
                        _baseSlot.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                        _baseSlot.gameObject.transform.localPosition = new Vector3(0, 30, 0);
                        _baseSlot.gameObject.SetActive(true);
                        return _baseSlot;
                    }
                    else if (HeroUIConst.ModelType.kMaterial == position)
                    {
                        _materialSlot.Setup(item);
                        _materialSlot._objectPos.transform.localScale = new Vector3(1.0f, 1.0f, 1);
                        // The material slot is placed at (345, 30) but left inactive along with
                        // its _objectPos, so a caller has to activate it to show it.
                        _materialSlot.gameObject.transform.localPosition = new Vector3(345, 30, 0);
                        _materialSlot.gameObject.SetActive(false);
                        _materialSlot._objectPos.SetActive(false);
                        return _materialSlot;
                    }
                    else if (HeroUIConst.ModelType.kEquipStage2Item1 == position)
                    {
                        // Only the first mix item shows the question marker and clears leftover
                        // effects, so a mix setup is expected to start with item 1.
                        _mixQuestion.SetActive(true);
                        TurnOffEffect();

                        // The four mix slots sit at the corners (±369, ±135). Each one is
                        // activated before Setup fills it.
                        _mixSlots2[0]._objectPos.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1);
                        _mixSlots2[0].gameObject.transform.localPosition = new Vector3(-369, 135, 0);
                        _mixSlots2[0].gameObject.SetActive(true);
                        _mixSlots2[0]._objectPos.SetActive(true);

                        _mixSlots2[0].Setup(item);
                        return _mixSlots2[0];
                    }
                    else if (HeroUIConst.ModelType.kEquipStage2Item2 == position)
                    {
                        _mixSlots2[1]._objectPos.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1);
                        _mixSlots2[1].gameObject.transform.localPosition = new Vector3(369, 135, 0);
                        _mixSlots2[1].gameObject.SetActive(true);
                        _mixSlots2[1]._objectPos.SetActive(true);

                        _mixSlots2[1].Setup(item);
                        return _mixSlots2[1];
                    }
                    else if (HeroUIConst.ModelType.kEquipStage2Item3 == position)
                    {
                        _mixSlots2[2]._objectPos.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1);
                        _mixSlots2[2].gameObject.transform.localPosition = new Vector3(-369, -135, 0);
                        _mixSlots2[2].gameObject.SetActive(true);
                        _mixSlots2[2]._objectPos.SetActive(true);

                        _mixSlots2[2].Setup(item);
                        return _mixSlots2[2];
                    }
                    else if (HeroUIConst.ModelType.kEquipStage2Item4 == position)
                    {
                        _mixSlots2[3]._objectPos.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1);
                        _mixSlots2[3].gameObject.transform.localPosition = new Vector3(369, -135, 0);
                        _mixSlots2[3].gameObject.SetActive(true);
                        _mixSlots2[3]._objectPos.SetActive(true);

                        _mixSlots2[3].Setup(item);
                        return _mixSlots2[3];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing unless the base slot, the material slot and _effectPrefabs are all set and
    /// stage is not Unknown. Old effects are destroyed first. Effect prefab indices: 0 for upgrade
    /// start, 1 for mix start, 2 for a result, 3 for a process. Sound prefab indices: 0 for start,
    /// 1 for result, 2 for failure.
    /// </summary>
    public void TurnOnEquipUpEffect(EffectStage stage)
    {
        if (_baseSlot != null && _materialSlot != null)
        {
            if (_effectPrefabs != null)
            {
                if (EffectStage.Unknown != stage)
                {
                    TurnOffEffect();
                    if (EffectStage.kEquipUp == stage)
                    {
                        _effectObjects[0] = NGUITools.AddChild(_baseSlot._effectPos, _effectPrefabs[0]);
                        NGUITools.SetChildLayer(_effectObjects[0].transform, LayerNGUI);
                        if (_soundPrefabs != null && null != _soundPrefabs[0])
                        {
                            // The sound is made a child of the effect, so destroying the effect
                            // also removes the sound.
                            NGUITools.AddChild(_effectObjects[0], _soundPrefabs[0]);
                        }
                    }
                    else if (EffectStage.kEquipUpProcess == stage)
                    {
                        _effectObjects[0] = NGUITools.AddChild(_baseSlot._effectPos, _effectPrefabs[3]);
                    }
                    else if (EffectStage.kEquipUpResult == stage)
                    {
                        _effectObjects[0] = NGUITools.AddChild(_baseSlot._effectPos, _effectPrefabs[2]);
                        NGUITools.SetChildLayer(_effectObjects[0].transform, LayerNGUI);
                        if (_soundPrefabs != null && null != _soundPrefabs[1])
                        {
                            NGUITools.AddChild(_effectObjects[0], _soundPrefabs[1]);
                        }
                    }
                    else if (EffectStage.kEquipUpFail == stage)
                    {
                        if (_soundPrefabs != null && null != _soundPrefabs[2])
                        {
                            // The failure case spawns only the sound prefab. It is tracked at
                            // index 0 so that TurnOffEffect removes it later.
                            _effectObjects[0] = NGUITools.AddChild(_baseSlot._effectPos, _soundPrefabs[2]);
                        }
                    }
                    else if (EffectStage.kEquipMix == stage)
                    {
                        // One copy of prefab 1 goes on each mix slot and is stored at the matching
                        // index. The sound is attached only to the first copy.
                        _effectObjects[0] = NGUITools.AddChild(_mixSlots2[0]._effectPos, _effectPrefabs[1]);
                        NGUITools.SetChildLayer(_effectObjects[0].transform, LayerNGUI);
                        _effectObjects[1] = NGUITools.AddChild(_mixSlots2[1]._effectPos, _effectPrefabs[1]);
                        NGUITools.SetChildLayer(_effectObjects[1].transform, LayerNGUI);
                        _effectObjects[2] = NGUITools.AddChild(_mixSlots2[2]._effectPos, _effectPrefabs[1]);
                        NGUITools.SetChildLayer(_effectObjects[2].transform, LayerNGUI);
                        _effectObjects[3] = NGUITools.AddChild(_mixSlots2[3]._effectPos, _effectPrefabs[1]);
                        NGUITools.SetChildLayer(_effectObjects[3].transform, LayerNGUI);
                        if (_soundPrefabs != null && null != _soundPrefabs[0])
                        {
                            NGUITools.AddChild(_effectObjects[0], _soundPrefabs[0]);
                        }
                    }
                    else if (EffectStage.kEquipMixProcess == stage)
                    {
                        _effectObjects[0] = NGUITools.AddChild(_mixSlots2[0]._effectPos, _effectPrefabs[3]);
                        NGUITools.SetChildLayer(_effectObjects[0].transform, LayerNGUI);
                    }
                    else if (EffectStage.kEquipMixResult == stage)
                    {
                        // The result hides the question marker, which was shown when item 1 was
                        // placed.
                        _mixQuestion.SetActive(false);
                        _effectObjects[0] = NGUITools.AddChild(_mixSlots2[0]._effectPos, _effectPrefabs[2]);
                        NGUITools.SetChildLayer(_effectObjects[0].transform, LayerNGUI);
                        if (_soundPrefabs != null && null != _soundPrefabs[1])
                        {
                            NGUITools.AddChild(_effectObjects[0], _soundPrefabs[1]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys each non-null tracked effect together with its children, including any attached
    /// sound.
    /// </summary>
    public void TurnOffEffect()
    {
        if (_effectObjects != null)
        {
            for (int i = 0; i < _effectObjects.Length; ++i)
            {
                if (_effectObjects[i] != null)
                {
                    GameObject.Destroy(_effectObjects[i]);
                }
            }
        }
    }

    /// <summary>
    /// The callback runs only after the combine animation has finished.
    /// </summary>
    public void PlayModelAnimation(EventDelegate del)
    {
        StartCoroutine(PlayAnimation(del));
    }

    /// <summary>
    /// A null callback exits before anything changes. Otherwise the coroutine hides the question
    /// marker, shows the animation object and polls every 0.1 s until "combine" stops playing, so
    /// the callback can run up to about 0.1 s after the animation ends.
    /// </summary>
    IEnumerator PlayAnimation(EventDelegate del)
    {
        if (del == null)
            yield break;

        string aniName = "combine";

        if (_mixQuestion.activeSelf)
        {
            _mixQuestion.SetActive(false);
        }

        _combineAnimation.gameObject.SetActive(true);
        _combineAnimation.Play(aniName);
        while (_combineAnimation.IsPlaying(aniName))
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The animation object is hidden again before the callback runs, so the callback sees it
        // inactive.
        _combineAnimation.gameObject.SetActive(false);
        del.Execute();
    }
}
