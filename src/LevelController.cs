/*
 * Keeps a capped list of enemies around the track spline. When the list is empty and SpawnTimeout
 * real seconds have passed since the last spawn, Update places a root enemy at a random point
 * within SpawnRange. Each enemy then calls CreateEnemy on its own timer to add a child further
 * along, and calls RemoveEnemy when hit. Every new enemy sits on a circle of ActiveZoneRadius
 * around the spline, faces outward, and is parented under one container object.
 */
using System;
using System.Collections.Generic;
using Unity.Components.Logs;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.Splines;

public class LevelController : MonoBehaviour
{
    public Vector2[] KeyPoints;

    public GameObject[] Enemies;

    public Text TimerLabel;

    public int KeyPointsCount = 20;
    public float ActiveZoneRadius = 8;
    public float SpawnTimeout = 15;

    [Range(0,1)]
    public float SplitDistance = 0.1f;

    public Vector2 SpawnRange = new Vector2(0.25f, 0.5f);

    public int EnemiesLimit= 20;
    
    private Spline _spline;

    /// <summary>
    /// Tracks only enemies made by SpawnEnemy; its count enforces EnemiesLimit and gates the timed
    /// spawn in Update.
    /// </summary>
    private List<EnemyController> _enemies = new List<EnemyController>();

    private float _lastSpawnTime;

    private int _counter;

    private GameObject _base;

    public GameObject Base
    {
        get
        {
            if (_base == null)
            {
                var name = "__Enemies__";
                _base = GameObject.Find(name);

                if (_base == null)
                {
                    _base = new GameObject(name);
                }

            }
            return _base;
        }
    }

    /// <summary>
    /// Fetches the track spline on first use and caches it.
    /// </summary>
    public Spline Spline
    {
        get
        {
            if(_spline == null)
            {
                _spline = Accessor.TrackSpline;
            }

            return _spline;
        }
    }

    

    void Update()
    {

        if (_enemies.Count == 0 && Time.realtimeSinceStartup > (_lastSpawnTime + SpawnTimeout))
        {
            SpawnEnemy(null);
            _lastSpawnTime = Time.realtimeSinceStartup;
        }

        #region Timer

        if (TimerLabel != null)
        {
            var time = Time.realtimeSinceStartup;

            // Shows minutes, seconds and hundredths: at 75.25 seconds the label reads 01:15:25.
            TimerLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.FloorToInt(time / 60), Mathf.FloorToInt(time % 60), (int)((time - (int)time) * 100));
        }

        #endregion
    }


    private EnemyController SpawnEnemy(EnemyController parent)
    {
        // At the limit no enemy is made and null is returned; Update and the split timer in
        // EnemyController ignore the result.
        if (_enemies.Count >= EnemiesLimit)
        {
            return null;
        }
        
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        float t = 0;

        // corners zone
        if (parent == null)
        {
            // A root enemy gets a random t between the two SpawnRange values in either order; with
            // the defaults it falls between 0.25 and 0.5.
            t = Mathf.Min(SpawnRange.x, SpawnRange.y) + UnityEngine.Random.value * Mathf.Abs(SpawnRange.x - SpawnRange.y);
        }
        else
        {
            // A child sits SplitDistance further along than its parent: a parent at 0.3 with the
            // default 0.1 gives 0.4.
            t = parent.T + SplitDistance;
        }

        Vector3 distancePoint = Spline.GetPositionAt(t);
        Vector3 normal = Spline.GetNormalAt(t, Vector3.up).normalized;

        Quaternion q = Quaternion.AngleAxis(360 * UnityEngine.Random.value, Spline.GetTangentAt(t).normalized);
        // Turning the normal by a random angle about the tangent puts the enemy at a random point
        // on a circle of ActiveZoneRadius around the spline point.
        position = distancePoint + ActiveZoneRadius*(q * normal);

        // Faces along the radius, away from the spline point.
        rotation = Quaternion.LookRotation(position - distancePoint);

        // Each spawn takes the next prefab in turn.
        GameObject go = Instantiate(Enemies[_counter%Enemies.Length], position, rotation) as GameObject;
        _counter++;

        go.transform.parent = Base.transform;

        // A prefab without an EnemyController gets one added, so Init and the split timer still
        // work.
        var c = go.GetComponent<EnemyController>();

        if (c == null)
        {
            Log.Debug("Unable to get EnemyController from '{0}', creating blank.", go.name);
            c = go.AddComponent<EnemyController>();
        }

        c.Init(Time.realtimeSinceStartup, t, this, parent);

        _enemies.Add(c);
        return c;
    }

    public EnemyController CreateEnemy(EnemyController parent)
    {
        return SpawnEnemy(parent);
    }

    /// <summary>
    /// Removing from the list frees room under EnemiesLimit and, once the list is empty, allows the
    /// timed spawn again.
    /// </summary>
    public void RemoveEnemy(EnemyController sender)
    {
        _enemies.Remove(sender);
        Destroy(sender.gameObject);
    }

    private void OnDestroy()
    {
        Destroy(_base);
    }
}
