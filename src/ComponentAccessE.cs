/*
 * On Start, caches Camera.main in a private field through a private wrapper property.
 */
using UnityEngine;

public class ComponentAccessE : MonoBehaviour {

	private Camera c;

	private Camera cam{
		get{ return c; }
		set{ c = value; }
	}
	void Start(){
		cam = Camera.main;
	}
}
