/*
 * Lets an enemy split and be shot. Every SplitTimeout real seconds it asks its LevelController for
 * a child further along the spline. When any contact involves an object whose name contains
 * Bullet, it asks the level to remove the enemy and destroys that object.
 */
using System;
using UnityEngine;
using Utils.Splines;

public class EnemyController : MonoBehaviour
{
    private LevelController Level;

    public float SplitTimeout = 5;
    
    public float T;

    private float _creationTime;

    public EnemyController Parent;

    public void Init(float creationTime, float t, LevelController level, EnemyController parent)
    {
        _creationTime = creationTime;
        Parent = parent;
        Level = level;
        T = t;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup > _creationTime + SplitTimeout)
        {
            Level.CreateEnemy(this);
            _creationTime = Time.realtimeSinceStartup;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts) 
        {
            Debug.DrawRay(contact.point, contact.normal, Color.white);

            if (contact.otherCollider.gameObject.name.Contains("Bullet"))
            {
                Level.RemoveEnemy(this);
                Destroy(contact.otherCollider.gameObject);
            }
        }

        
    }
}
