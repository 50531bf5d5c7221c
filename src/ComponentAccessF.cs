/*
 * On Start, creates a new Hoge holding the main camera's GameObject, replacing any earlier value.
 */
using UnityEngine;

public class ComponentAccessF : MonoBehaviour {
	public Hoge h { get; set; }

	public void 
	Start(){
		h = new Hoge();
		h.oh = Camera.main.gameObject;
	}

	[System.Serializable]
    public class Hoge{
		public GameObject oh;
	}
}
