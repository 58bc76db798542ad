/// <summary>
/// Event an animation clip raises through CharacterAnimationEvent.SetAnimationEvent.
/// </summary>
public enum AnimationEventType
{
	kAttack
}
