/*
 * Fills fields marked with BindAttribute with scene objects looked up by path. The first segment
 * of a path names a top-level object found with GameObject.Find, and the remaining segments are
 * resolved as a child path under it; the component of the field's type is then taken from the
 * result. BindObjects walks the non-public instance fields of an object, assigns each resolved
 * value, can add a missing component, and returns the objects it bound. The Transform overload
 * instead resolves every path below a given parent.
 */
using System;
using Unity.Components.Logs;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class BindContainer
{
	const char PATH_SEPARATOR = '/';

	public BindContainer ()
	{
		BindObjects(this);
	}

	protected static T GetObject <T> (string path) where T : Component
	{
		if (String.IsNullOrEmpty(path))
			return null;

		// For "StartMenuUI/PlayButtonFolder", GameObject.Find looks up "StartMenuUI" and
		// "PlayButtonFolder" is searched for beneath it.
		var f = path.Split(PATH_SEPARATOR);
		var p = GameObject.Find(f[0]);

		if (p != null) {
			if (f.Length > 1) {
				return GetChild<T>(p.transform, string.Join(PATH_SEPARATOR.ToString(), f, 1, f.Length - 1));
			} else {
				return p.GetComponent<T>();
			}
		} else {
			return null;
		}
	}

	protected static T GetChild <T> (Transform parent, string path) where T : Component
	{
		if (parent == null)
			return null;

		var result = parent.FindChild(path);

		if (result != null) {
			return result.GetComponent<T>();
		} else {
			return null;
		}
	}

	protected static UnityEngine.Object GetObject (string path, Type type)
	{
		if (String.IsNullOrEmpty(path))
			return null;

		var f = path.Split(PATH_SEPARATOR);
		var p = GameObject.Find(f[0]);

		if (p != null) {
			if (f.Length > 1) {
				return GetChild(p.transform, string.Join(PATH_SEPARATOR.ToString(), f, 1, f.Length - 1), type);
			} else {
				return p.GetComponent(type);
			}
		} else {
			return null;
		}
	}

	protected static UnityEngine.Object GetChild (Transform parent, string path, Type type)
	{
		if (parent == null)
			return null;

		var result = parent.FindChild(path);

		if (result != null) {
			return result.GetComponent(type);
		} else {
			return null;
		}
	}

	public static BindAttribute[] GetAttributes (FieldInfo info)
	{
		return info.GetCustomAttributes(typeof(BindAttribute), true) as BindAttribute[];
	}

	public static List<UnityEngine.Object> BindObjects (object o)
	{
		if (o == null)
			return null;

		var type = o.GetType();
		var objects = new List<UnityEngine.Object>();

		// Only non-public instance fields are scanned, so public or static fields carrying the
		// attribute are ignored.
		foreach (var field in type.GetFields(BindingFlags.NonPublic | 
		                                     BindingFlags.Instance)) {
			foreach (var bind in GetAttributes(field)) {
				var obj = GetObject(bind.Path, field.FieldType);

				// CreateIfNotExist only adds the component when the path itself resolves; if
				// nothing exists at the path, nothing is created and the bind fails below.
				if (obj == null && bind.CreateIfNotExist) {
					var p = GetObject<Transform>(bind.Path);
					if (p != null) {
						obj = p.gameObject.AddComponent(field.FieldType);

						Log.Debug("'{0}' at '{1}' not found, creating new", field.FieldType.Name, bind.Path);
					}
				}
				
				// The field is assigned even when nothing was found, so a failed bind overwrites
				// any earlier value with null.
				field.SetValue(o, obj);
				
				// Reading the field back decides success and fills the returned list; a failure
				// only logs a warning.
				var uo = field.GetValue(o) as UnityEngine.Object;
				
				if ( uo != null ) {
					objects.Add(uo);
					Log.Debug("bind for '{0}' applied, value='{1}'", bind.Path, field.GetValue(o));
				} else {
					Log.Warning("unable to bind '{0}', not found", bind.Path);
				}
			}
		}

		return objects;
	}

	protected static void BindObjects (Transform parent, object o)
	{
		if (o == null)
			return;

		var type = o.GetType();

		foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance)) {
			foreach (var bind in GetAttributes(field)) {
				// Here paths are relative to parent, with no Find on the first segment; no
				// component is created and no list is returned.
				field.SetValue(o, GetChild(parent, bind.Path, field.FieldType));
                Log.Debug("bind for '{0}' applied, value='{1}'", bind.Path, field.GetValue(o));
			}
		}
	}
}
