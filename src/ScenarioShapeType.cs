/// <summary>
/// Seventeen scenario step kinds numbered 0 to 16 in declaration order, from kLoadScene to kHideUI.
/// </summary>
public enum ScenarioShapeType
{
    kLoadScene,
    kMonsterEvent,
    kAutoPlay,
    kTitleTextPlay,
    kSubTitleTextPlay,
    kCameraAnimation,
    kCharacterCreate,
    kDialogue,
    kButton,
    kTouchObject,
    kScenePlay,
    kSceneOff,
    kPlayBGM,
    kShowPlayCharacter,
    kHidePlayCharacter,
    kShowUI,
    kHideUI
}
