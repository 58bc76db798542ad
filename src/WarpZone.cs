/*
 * A portal character that, on a throttled timer, checks whether the player is within _warpRange
 * and asks the manager for the current battle type to advance to the next position. In an active
 * transcript boss battle it waits until the previous manager has stopped updating and then passes
 * _monsterTableID. Otherwise a non-start zone acts once every monster of the current step is dead.
 * In trial battles it also records the old and new room IDs and shows or hides the warp zone list.
 * Start registers the zone with CharacterManager.
 */
using UnityEngine;

public class WarpZone : Character {
    // 一定間隔の更新
    const float _updateTime = 0.2f;

    // ゾーンの距離
    public float _warpRange = 0;
    // ターゲットのモンスターテーブルID
    public int _monsterTableID = 0;
    // 開始WarpZone判定
    public bool _startWarp = false;
    // 内部更新時間
    float _updateTimer = 0.0f;

    // 試練の間ID
    public int TrialRoomId = 0;
    public int TrialBelongRoomId = 0;

    void Start()
    {
        // 表示
        ShowObj();

        // 敵
        _isEnemy = !_startWarp;
        _isPortal = true;

        // CharacterManager
        if( CharacterManager.Instance != null )
        {
            CharacterManager.Instance.AddCharacter( this );
        }
        _updateTimer = 0.0f;
    }

    void LateUpdate()
    {
        _updateTimer += Time.deltaTime;
        // For example, with 0.1 s frames the timer reaches about 0.2 on the second frame, which is
        // not above _updateTime, so the check runs on the third frame. The reset to zero discards
        // any leftover time.
        if( _updateTimer <= _updateTime )
        {
            return;
        }

        _updateTimer = 0.0f;


        if( IsTranscriptBossMode == true )
        {
            if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss &&
                TranscriptBossInfo.Instance.IsStartBattle == true )
            {
                // 前の状態のマネージャーがまだ残ってる場合。
                if( TranscriptBossBattleManager.Instance.IsUpdate == true )
                {
                    return;
                }

                Character player = PlayerManager.Instance.GetPlayCharacter();
                if( player != null )
                {
                    // The comparison includes equality, so a player exactly _warpRange away counts
                    // as in range.
                    if( Vector3.Distance( this.gameObject.transform.position, player.transform.position ) <= _warpRange )
                    {
                        TranscriptBossBattleManager.Instance.NextPosition( _monsterTableID );
                    }
                }
                // This return skips the step-clear logic while a transcript boss battle is
                // running. If the mode is set but that battle has not started, execution falls
                // through to the checks below.
                return;
            }
        }


        // 開始じゃないかつ、ステップクリア判定
        if( _startWarp == false &&
            CharacterManager.Instance.AllDeadCurrentStepMonster() == true )
        {
            Character player = PlayerManager.Instance.GetPlayCharacter();

            if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest )
            {
                // 追加先クエストチェック
                if( player &&
                    QuestManager.Instance &&
                    Vector3.Distance( this.gameObject.transform.position, player.transform.position ) <= _warpRange )
                {
                    QuestManager.Instance.NextPosition();
                }
            }
            else if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge )
            {
                // 挑戦クエストチェック
                if( player &&
                    ChallengeBattleManager.Instance &&
                    Vector3.Distance( this.gameObject.transform.position, player.transform.position ) <= _warpRange )
                {
                    ChallengeBattleManager.Instance.NextPosition();
                }
            }
            else if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial )
            {
                // 試練クエスト
                if( player &&
                    TrialBattleManager.Instance )
                {
                    // ワープゾーン射程範囲内
                    if( Vector3.Distance( this.gameObject.transform.position, player.transform.position ) <= _warpRange )
                    {
                        // ワープゾーンリストを非表示にする
                        TrialBattleManager.Instance.ShowWarpZoneList( false );

                        // 以前の所属先IDを記憶
                        MagicTrialManager.Instance.LastTrialRoomId = MagicTrialManager.Instance.CurrentRoomId;

                        // 現在の所属先IDを更新
                        MagicTrialManager.Instance.CurrentRoomId = TrialRoomId;

                        // 次のポジションへ
                        TrialBattleManager.Instance.NextPosition();
                    }
                    else
                    {
                        // ワープゾーンリストを表示する
                        TrialBattleManager.Instance.ShowWarpZoneList( true );
                    }
                }
            }
        }
        else
        {
            // 開始判定がない状態で、ゾーンマップにない物。
            if( _startWarp == false && _isPortalSpecific == true )
            {
                // This path is reached only while the step is not yet cleared. It lets a non-start
                // zone marked _isPortalSpecific advance an adventure quest without waiting for the
                // monsters to die.
                Character player = PlayerManager.Instance.GetPlayCharacter();

                if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest )
                {
                    // 追加先クエストチェック
                    if( player &&
                        QuestManager.Instance &&
                        Vector3.Distance( this.gameObject.transform.position, player.transform.position ) <= _warpRange )
                    {
                        QuestManager.Instance.NextPosition();
                    }
                }
            }
        }

        return;
    }
}
