/*
 * Static lookup point for scene objects and shared services. Several properties cache their result
 * in a private field and search again only when the cache compares equal to null, which in Unity
 * also covers destroyed objects; others search on every access. FindOrCreate adds a missing
 * component to the object tagged "System", so creation depends on that object existing. Model,
 * Config, HTTPLoader and StaticData are plain fields with no lookup.
 */
using UnityEngine;
using App.Views;
using App.Models;
using App.Controllers;
using App.Data;
using HTTP;
using App.Controllers.Dialogs;
using Utils.Splines;

namespace Utils {
    public static class Accessor {
        private static DialogsManager _dialogs;
        private static GameObject _system;
        private static HeadGesturesDetector _detector;
        private static Controller _controller;
        private static View _view;
        private static CameraController _cameraController;

        public static Model Model;

        public static Config Config;
        public static HTTPLoader HTTPLoader;
        public static StaticData StaticData; 

        /// <summary>
        /// Returns null when no active object carries the tag or when that object lacks the
        /// component.
        /// </summary>
        public static T GetComponentByTag<T>(string tag) where T: MonoBehaviour {
            GameObject obj = GameObject.FindGameObjectWithTag(tag);
            if (obj != null) {
                return obj.GetComponent<T>();
            } 
            return null;
        }

        public static T GetComponentByName<T>(string name) where T: MonoBehaviour {
            GameObject obj = GameObject.Find(name);
            if (obj != null) {
                return obj.GetComponent<T>();
            } 
            return null;
        }

        public static GameObject FindByName(string name) {
            return GameObject.Find(name);
        }

        public static GameObject Helmet {
            get {
                return FindByName("Helmet");
            }
        }
        
        /// <summary>
        /// Unity's bool conversion treats a missing or destroyed widget as false, giving null.
        /// </summary>
        public static Spline TrackSpline {
            get {
                SplineWidget widget = GetComponentByTag<SplineWidget>("TrackSpline");
                if (widget) {
                    return widget.Spline;
                }
                return null;
            }
        }

        public static DialogsManager Dialogs {
            get {
                if (_dialogs == null) {
                    _dialogs = FindOrCreate<DialogsManager>();
                }
                return _dialogs;
            }
        }

        /// <summary>
        /// Finds a loaded active object of the type and never creates one.
        /// </summary>
        public static T Get<T>() where T : Component {
            return GameObject.FindObjectOfType<T>();
        }

        public static T FindOrCreate<T>() where T : Component {
            return FindOrCreate<T>(SystemGObject);
        }

        /// <summary>
        /// Searches the whole scene first, so the base object gets a new component only if none
        /// exists anywhere; with both missing the result is null.
        /// </summary>
        public static T FindOrCreate<T>(GameObject baseObject) where T : Component {
            T found = GameObject.FindObjectOfType<T>();
            if (found == null && baseObject != null) {
                found = baseObject.AddComponent<T>();
            }
            return found;
        }

        /// <summary>
        /// Unlike FindOrCreate, this looks only on the given object, so a component of the same
        /// type on another object does not count; a null base gives null.
        /// </summary>
        public static T GetOrCreate<T>(GameObject baseObject) where T : Component {
            T found = baseObject != null ? baseObject.GetComponent<T>() : null;
            if (found == null && baseObject != null) {
                found = baseObject.AddComponent<T>();
            }
            return found;
        }

        /// <summary>
        /// The tag search repeats on each access until a System-tagged object exists.
        /// </summary>
        public static GameObject SystemGObject {
            get {
                if (_system == null) {
                    _system = GameObject.FindGameObjectWithTag("System");
                }
                return _system;
            }
        }

        public static HeadGesturesDetector GestureDetector {
            get {
                if (_detector == null) {
                    _detector = FindOrCreate<HeadGesturesDetector>();
                }
                return _detector;
            }
        }

        public static Controller Controller {
            get {
                if (_controller == null) {
                    _controller = FindOrCreate<Controller>();
                }
                return _controller;
            }
        }

        public static View View {
            get {
                if (_view == null) {
                    _view = FindOrCreate<View>();
                }
                return _view;
            }
        }

        /// <summary>
        /// Not cached: each access searches the scene again and may add a StartMenuView to the
        /// System object.
        /// </summary>
        public static StartMenuView StartMenuView {
            get {
                return  FindOrCreate<StartMenuView>();
            }
        }
        
        public static CameraController CameraController {
            get {
                if (_cameraController == null) {
                    _cameraController = FindOrCreate<CameraController>();
                }
                return _cameraController;
            }
        }

        /// <summary>
        /// Neither watcher is cached or created; both return null when absent.
        /// </summary>
        public static CameraRectWatcher CameraRectWatcher {
            get {
                return GameObject.FindObjectOfType<CameraRectWatcher>();
            }
        }

        public static AimWatcher AimWatcher {
            get {
                return GameObject.FindObjectOfType<AimWatcher>();
            }
        }
    }
}
