/*
 * Logs a test message on mouse release; subclasses may override it.
 */
using UnityEngine;

public class EvenMapLand : MonoBehaviour {

	public virtual void OnMouseUp(){
		Debug.Log ("test");
	}
}
