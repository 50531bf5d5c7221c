/*
 * Spawns waves of creeps along the track spline. When more than Timeout real seconds have passed
 * since the last wave, FixedUpdate creates CreepsPerWave copies of one prefab, adds a
 * CreepController to each, and parents them under a shared container object.
 */
using System;
using Unity.Components.Logs;
using UnityEngine;
using Utils;
using Utils.Splines;

public class CreepWavesController : MonoBehaviour
{
    public GameObject[] Creeps;

    public float Timeout = 15;

    public int CreepsPerWave = 10;

    [Range(0, 100)]
    public float Speed = 10;

    [Range(0,100)]
    public float Deviations = 3;

    private Spline _spline;

    private float _lastWaveTime;

    private int _counter;

    private GameObject _base;

    /// <summary>
    /// Finds or creates the __Creeps__ container on first use so all creeps share one parent;
    /// OnDestroy destroys it.
    /// </summary>
    public GameObject Base
    {
        get
        {
            if (_base == null)
            {
                var name = "__Creeps__";
                _base = GameObject.Find(name);

                if (_base == null)
                {
                    _base = new GameObject(name);
                }

            }
            return _base;
        }
    }

    void Start()
    {
        _spline = Accessor.TrackSpline;
        
        if (_spline == null)
        {
            Log.DataAssert("Unable to init creeps without sprite");
            Destroy(this);
        }
    }

    void FixedUpdate()
    {
        // _lastWaveTime starts at 0, so the first wave appears once real time since startup passes
        // Timeout.
        if (Time.realtimeSinceStartup > (_lastWaveTime + Timeout))
        {
            for (int i = 0; i < CreepsPerWave; i++)
            {
                // _counter advances once per wave, so every creep in a wave uses the same prefab
                // and the next wave takes the next prefab, wrapping at the end of the array.
                GameObject go = Instantiate(Creeps[_counter%Creeps.Length]);
                CreepController c = go.AddComponent<CreepController>();

                go.transform.parent = Base.transform;
                c.Init(_spline, Deviations, Speed);
            }

            _counter ++;

            _lastWaveTime = Time.realtimeSinceStartup;
        }
    }

    private void OnDestroy()
    {
        Destroy(_base);
    }
}
