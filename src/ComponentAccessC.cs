/*
 * Holds a public int and a serializable nested object bundling a ComponentAccessB reference and a
 * GameObject array.
 */
using UnityEngine;
using System;

public class ComponentAccessC : MonoBehaviour {

	public int hoge;
	public ComponentAccessC.SerializedClass serializeClass;

	[System.Serializable]
	public class SerializedClass{
		public ComponentAccessB accessb;
		public GameObject[] objects;
	}
}
