/*
 * On Start, stores a ParticleSystem found in the scene into a private nested holder object.
 */
using UnityEngine;

public class ComponentAccessD : MonoBehaviour {

	private Hoge h = new Hoge();

	public class Hoge{
		public ParticleSystem p;
	}

	void Start(){
		h.p = GameObject.FindObjectOfType<ParticleSystem>();
	}
}
