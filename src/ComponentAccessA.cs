/*
 * Exposes one public Transform field, acceess, for the editor or other code to assign.
 */
using UnityEngine;

public class ComponentAccessA : MonoBehaviour {
	public Transform acceess;

}
