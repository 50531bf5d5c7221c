/*
 * Base MonoBehaviour that stores a model, view, controller and static data handed to it by one of
 * the Init overloads and then calls the OnInit hook; every overload forwards to the four-argument
 * Init with null for the parts it omits.
 */
using UnityEngine;

using App.Views;
using App.Controllers;
using App.Models;
using App.Data;

public class ActiveComponent : MonoBehaviour {

    protected bool _isInited = false;

    protected Model _model;

    protected Controller _controller;

    protected View _view;

    protected StaticData _staticData;

    protected virtual void OnInit() {

    }

    public virtual void Init(Model m, Controller c) {
        Init(m, null, c, null);
    }

    public virtual void Init(Model m, StaticData sd) {
        Init(m, null, null, sd);
    }

    public virtual void Init(Model m, View v, Controller c) {
        Init(m, v, c, null);
    }

    public virtual void Init(Model m, View v, StaticData sd) {
        Init(m, v, null, sd);
    }

    public virtual void Init() {
        Init(null, null, null, null);
    }

    /// <summary>
    /// Only the first call has any effect, and the fields are filled before OnInit runs so an
    /// override can read them.
    /// </summary>
    public virtual void Init(Model m, View v, Controller c, StaticData sd) {
        if (_isInited) {
            return;
        }
        _view = v;
        _model = m;
        _controller = c;
        _staticData = sd; 
        OnInit();
        _isInited = true;
    }
}
