using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stops its particles after a delay, then returns itself to the pool.
/// </summary>
public class SelfDestroyCoroutine : MonoBehaviour {

    public float destroyTimer = 1f;
	
	void Start () 
    {
	}

    void OnEnable()
    {
        // Emission stops at destroyTimer and recycling happens at twice that (1 s, then 2 s by
        // default), so live particles can fade out. A pooled effect spawned again emits again.
        foreach (ParticleSystem p in transform.GetComponentsInChildren<ParticleSystem>())
        {
            p.enableEmission = true;
        }
        StartCoroutine(StopEmissionCoroutine(destroyTimer));
        StartCoroutine(DestroyCoroutine(destroyTimer * 2));
    }

    IEnumerator StopEmissionCoroutine(float timer)
    {
        yield return new WaitForSeconds(timer);
        foreach (ParticleSystem p in transform.GetComponentsInChildren<ParticleSystem>())
        {
            p.enableEmission = false;
        }
    }

    IEnumerator DestroyCoroutine(float timer)
    {
        yield return new WaitForSeconds(timer);
        this.gameObject.Recycle();
    }

}
