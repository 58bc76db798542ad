/****************
* 튜토리얼용 몬스터 스크립트
* 특정 몬스터에게 붙으며, HP 값을 감지해 튜토리얼을 시작한다.
***********************/
using UnityEngine;

public class TutorialMonsterEvent : MonoBehaviour {

    // Editor 로 확인가능
    public int _scenarioTutorialID = 0; // 시작할 튜토리얼 시나리오 ID
    public int _hpRate = 0;             // 시작할 몬스터의 현재 HP 퍼센트

    private Character _owner;           // 붙어 있는 오브젝트의 캐릭터 컴포넌트
    private bool _isActiveEvent = false;



    void Start () {

        _owner = gameObject.GetComponent<Character>();
    }

    void LateUpdate ()
    {
        if( _isActiveEvent == false )
        {
            if( _owner != null )
            {
                // With _hpRate 30 and a 1000 max HP monster, the tutorial starts once HP drops to
                // 300 or less. A zero _maxHp gives a NaN or infinite ratio.
                if( ( ( float ) _owner._hp / ( float ) _owner._maxHp ) * 100.0f <= _hpRate )
                {
                    // The flag keeps the tutorial to one start, even though HP stays under the
                    // threshold on later frames.
                    _isActiveEvent = true;
                    ScenarioTutorialManager.Instance.Play(_scenarioTutorialID);
                }
            }
        }
    }
}
