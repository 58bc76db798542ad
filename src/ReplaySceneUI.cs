/*
 * Declares an empty MonoBehaviour, ReplaySceneUi, with no fields or behaviour.
 */
using UnityEngine;

public class ReplaySceneUi : MonoBehaviour {
}
