/*
 * Holds a public array of ComponentAccessC references, assignable in the editor.
 */
using UnityEngine;

public class ComponentAccessB : MonoBehaviour {
	public ComponentAccessC[] accesses;
}
