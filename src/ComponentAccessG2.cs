/*
 * On Start, subscribes its empty Callback to act on a ComponentAccessG1 found in the scene.
 */
using UnityEngine;

public class ComponentAccessG2 : MonoBehaviour {

	public void
	Start(){
		GameObject.FindObjectOfType<ComponentAccessG1>().act += Callback;
	}

	public void Callback(){}

}
