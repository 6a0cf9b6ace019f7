/*
 * Plays a firework show around this object using two coroutines. StartFireworks launches a burst
 * of twenty fireworks, one per frame, plus a loop that waits for the burst to end. The loop then
 * keeps spawning fireworks after random waits taken from intervals. Each firework is a new
 * particle instance at a random offset, tinted from the detected cluster's spot colour. It also
 * gets a light particle where a ray toward the world origin hits a collider. burstActive links the
 * coroutines and silences single-firework sounds during the burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClusterFireworks : MonoBehaviour
{
    public float range;
    public Color gizmoColor;
    public ClusterID clusterID;
    private bool isActive = false;
    public List<float> intervals;
    [Header("Prefabs")]
    public GameObject _fireworkLightPrefab;
    public GameObject _fireworkPrefab;
    private bool burstActive = false;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    internal void StartFireworks()
    {
        StartCoroutine(FireworkBurst());
        StartCoroutine(FireworksLoop());
    }

    private IEnumerator FireworkBurst()
    {
        burstActive = true;
        // The integer overload of Random.Range excludes its upper bound, so this picks
        // FireworkBurst1 or FireworkBurst2.
        SoundManager.Instance.PlaySound("FireworkBurst" + Random.Range(1, 3),0, 0.5f,1f,false);
        for (int i = 0; i < 20; i++)
        {
            StartCoroutine(SpawnFireworkAtRandomPos(null));
            yield return new WaitForEndOfFrame();
        }
        burstActive = false;
    }
    private IEnumerator FireworksLoop()
    {
        isActive = true;
        while(burstActive)
        {
            yield return new  WaitForEndOfFrame();
        }
        // Each pass spawns 18 fireworks, with a random wait before each one, for as long as
        // isActive stays true.
        while (isActive)
        {
            
            for (int i = 0; i < 18; i++)
            {
                yield return new WaitForSeconds(GetRandomWait());
                StartCoroutine(SpawnFireworkAtRandomPos(null));
            }
        }
    }

    private float GetRandomWait()
    {
        // Every entry of intervals is equally likely. An empty list makes the index access throw.
        int rand = Random.Range(0, intervals.Count);
        return intervals[rand];
    }

    private IEnumerator SpawnFireworkAtRandomPos(Color? color)
    {
        GameObject fireworkObj = GetFirework();
        fireworkObj.transform.SetParent(transform, false);
        fireworkObj.transform.localPosition = Vector3.zero;
        Vector3 spawnPosition = Random.insideUnitSphere * range;
        // Keeps fireworks in front of this object: with range 3, a z of -2 becomes 1.25.
        spawnPosition.z = Mathf.Clamp(spawnPosition.z, 1.25f, 5);
        fireworkObj.transform.localPosition += spawnPosition;

        float colorModifier = Random.Range(-.1f, .1f);

        if(color == null)
        {
            // The colour follows the cluster the detector currently sees, not this object's
            // clusterID. r, g and b are all shifted by the same random amount in [-0.1, 0.1].
            gizmoColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            gizmoColor = new Color(gizmoColor.r - colorModifier, gizmoColor.g - colorModifier, gizmoColor.b - colorModifier, gizmoColor.a);
        }
        else
        {
            gizmoColor = color.Value;
        }

        ParticleSystem fireworkParticleSystem = fireworkObj.GetComponent<ParticleSystem>();
        fireworkParticleSystem.startColor = gizmoColor;
        float randomScale = Random.Range(0f, 100f);
        // About 95% of fireworks get scale 0.4 and the rest get 0.7.
        if (randomScale < 95)
            randomScale = .4f;
        else
            randomScale = .7f;

        fireworkParticleSystem.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
        ParticleSystem[] childParticleSystems = fireworkParticleSystem.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem childParticleSystem in childParticleSystems)
        {
            childParticleSystem.startColor = gizmoColor;
        }
        PlayFireworkSound();

        fireworkParticleSystem.Play();

        Debug.DrawRay(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, Color.cyan, 10);
        RaycastHit hit;
        // Casts toward the world origin to find the surface under the firework.
        if (Physics.Raycast(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, out hit))
        {
            Quaternion particleRot = Quaternion.LookRotation(Vector3.zero - fireworkObj.transform.position);
            // Scaling the hit point by 1.01 moves the light slightly outward from the origin, just
            // off the surface it hit.
            spawnPosition = new Vector3(hit.point.x, hit.point.y, hit.point.z) * 1.01f;
            GameObject newFireworkLightObj = Instantiate(_fireworkLightPrefab, spawnPosition, particleRot);

            newFireworkLightObj.transform.SetParent(transform, true);
            newFireworkLightObj.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            ParticleSystem newFireworkLight = newFireworkLightObj.GetComponent<ParticleSystem>();
            // Farther hits give dimmer and smaller lights. At distance 3 the size is unchanged and
            // alpha is divided by 2.75. At distance 6 the size halves.
            newFireworkLight.startColor = new Color(gizmoColor.r, gizmoColor.g, gizmoColor.b, gizmoColor.a / (hit.distance - .25f));
            newFireworkLight.startSize *= 1 / (hit.distance / 3);
            newFireworkLight.Play();
        }
        else
        {
            Debug.LogError("Nothing to collide with, make sure the world has a collider.");
        }
        yield return null;
    }

    private void PlayFireworkSound()
    {
        int rand = Random.Range(1, 5);
        float v = 0;
        // v is 0.8 only for the cluster the detector currently sees and outside the burst.
        // Otherwise it stays 0.
        if(ClusterDetector.Instance.currentCluster == clusterID && !burstActive)
            v = .8f;
        SoundManager.Instance.PlaySoundAtSpot(WorldManager.Instance.GetMainSpotOfCluster(clusterID), "Fireworks" + rand, 0, v, Random.Range(.9f, 1.1f));
    }

    private GameObject GetFirework()
    {
        return Instantiate(_fireworkPrefab, transform.position, this.gameObject.transform.rotation);
    }

    
    private void OnDrawGizmos()
    {
        // gizmoColor also holds the last firework's colour, so the editor sphere shows that
        // colour.
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(transform.position, range);
    }
}
