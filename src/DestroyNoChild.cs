using UnityEngine;

[AddComponentMenu("Scripts/Effect/DestroyNoChild")]
public class DestroyNoChild : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		//차일드가 없다면 지워준다
		if(transform.childCount == 0)
		{
			// This runs every frame, so an object without children is removed on its first Update.
			Destroy(gameObject);
		}
	}
}
