/*
 * On Start, marks its GameObject to survive scene loads instead of being destroyed.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}
