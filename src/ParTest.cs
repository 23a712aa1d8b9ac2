/*
 * On a particle collision, collects the collision events into a reused list and turns collisions
 * off, turning them back on half a second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParTest : MonoBehaviour
{
    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;


    // Use this for initialization
    void Start()
    {
        part = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        part.GetCollisionEvents(other, collisionEvents);

        // The module struct writes through to the particle system, so setting enabled needs no
        // reassignment.
        ParticleSystem.CollisionModule sm = part.collision;
        sm.enabled = false;
        Invoke("OnParticleCollisionExit", 0.5f);
        
    }

    void OnParticleCollisionExit()
    {
        ParticleSystem.CollisionModule sm = part.collision;
        sm.enabled = true;
    }
}
