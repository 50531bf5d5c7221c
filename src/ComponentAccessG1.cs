/*
 * Declares a public parameterless event, act, that other components can subscribe to.
 */
using UnityEngine;

public class ComponentAccessG1 : MonoBehaviour {
	public delegate void Test();
	public event Test act;
}
