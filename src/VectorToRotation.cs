/*
 * Holds a ViewVector, forward by default, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Scripts/Effect/VectorToRotation")]
public class VectorToRotation : MonoBehaviour {
  public Vector3 ViewVector = Vector3.forward;
}
