using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a podium trophy on a map spot, optionally animated with sounds and pooled fireworks that
/// keep firing until the trophy is clicked.
/// </summary>
public class TrophyAnimation : MonoBehaviour
{
    [Header("Firework Settings")]
    [SerializeField] GameObject _fireworkPrefab;
    [SerializeField] GameObject _fireworkLightPrefab;
    //this way we can expand this to any amount of points that we need to spawn at
    [Header("The values to randomize the firework spawn with (Min, Max)")]
    [SerializeField] Vector2 _fireworkXpos;
    [SerializeField] Vector2 _fireworkYpos;
    [SerializeField] Vector2 _fireworkZpos;
    [Header("The random delay between the initial firework shots")]
    [SerializeField] float _fireworkMinDelay;
    [SerializeField] float _fireworkMaxDelay;
    [Header("The random delay between the idle firework shots")]
    [SerializeField] float _fireworkMinIdleDelay;
    [SerializeField] float _fireworkMaxIdleDelay;


    /// <summary>
    /// Chosen by SetTrophy from the finished position; stays at its previous value for positions
    /// other than 1 to 3.
    /// </summary>
    internal Animator trophy; // the basic trophy object
    public Animator goldTrophy; // the gold trophy
    public Animator silverTrophy; // the silver trophy
    public Animator bronzeTrophy; // the bronze trophy
    public Animator vegasSpot; // the world championship spot
    public ParticleSystem sparkles; // the sparkles that are enabled while animating
    public ParticleSystem backLight; // the back light that lights behind the trophy
    public Transform lookAt; // the transform the trophy should look at at the end of the animation
    /// <summary>
    /// Overwritten by every spawned firework, so after a spawn it holds the colour that firework
    /// used rather than the caller's choice.
    /// </summary>
    public Color? fireworkColor = null;

    private Coroutine _fireworkSequence;
    private List<GameObject> _fireworkParticles = new List<GameObject>();
    private List<GameObject> _fireworkLightParticles = new List<GameObject>();



    private ClusterID _cluster; // the cluster id the trophy will have

    private string trophySoundName; // cached name for the trophy sound (differs per trophy)

    private Spot spot;


    #region Monobehaviours

    private void Awake()
    {
        // A click on any trophy reaches every instance; StopFireworkSequence filters by spot so
        // only the matching trophy reacts.
        MapEvents.OnClickedTrophy += StopFireworkSequence;

        // Two fireworks and two lights are pooled up front; GetFirework grows the pools when all
        // are busy.
        PreloadParticles(2);
    }

    private void OnDestroy()
    {
        MapEvents.OnClickedTrophy -= StopFireworkSequence;
    }

    #endregion



    #region Set Trophy

    /// <summary>
    /// Hides all three trophies so only the chosen one is shown afterwards; goldTrophy is assumed
    /// assigned while silver and bronze may be absent.
    /// </summary>
    private void SetTrophy(int finishedPosition)
    {
        switch (finishedPosition)
        {
            case 1:
                trophy = goldTrophy;
                trophySoundName = "TrophyGold";
                break;
            case 2:
                trophy = silverTrophy;
                trophySoundName = "TrophySilver";
                break;
            case 3:
                trophy = bronzeTrophy;
                trophySoundName = "TrophyBronze";
                break;
        }

        goldTrophy.gameObject.SetActive(false);

        if (silverTrophy != null)
        {
            silverTrophy.gameObject.SetActive(false);
        }

        if (bronzeTrophy != null)
        {
            bronzeTrophy.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Show Methods

    // Show a static trophy without animation on the given spot with the given id
    public void ShowStaticTrophy(Spot spot, int finishedPosition)
    {
        this.spot = spot;

        SetTrophy(finishedPosition);

        trophy.gameObject.SetActive(true);
        trophy.SetBool("StaticTrophy", true);

        if (sparkles != null)
        {
            sparkles.gameObject.SetActive(false);
        }

        if (backLight != null)
        {
            backLight.gameObject.SetActive(false);
        }

        // Also stops any running animation or firework coroutines, so a static trophy never keeps
        // firing.
        StopAllCoroutines();
    }

    // Show an animating trophy on the given spot with the given id (and play gold, silver or bronze animation)
    public void ShowAnimatingTrophy(Spot spot, int finishedPosition)
    {
        this.spot = spot;
        ClusterID cluster = spot.clusterId;

        SetTrophy(finishedPosition);

        SoundManager.Instance.PlayMusic(trophySoundName);

        // The world championship spot skips the size-based fall sounds and uses its own animation.
        if (spot.spotId != "LASVEGAS")
        {
            switch (spot.size)
            {
                case SpotSize.Small:
                    SoundManager.Instance.PlaySound("TrophyFall", 1f, 0.6f, 2);
                    break;
                case SpotSize.Medium:
                    SoundManager.Instance.PlaySound("TrophyStart", 1.5f, -1, 1);
                    SoundManager.Instance.PlaySound("TrophyFall", 2, 0.6f, 1.7f);
                    break;
                case SpotSize.Large:
                    SoundManager.Instance.PlaySound("TrophyStart", 1.5f, -1, 1);
                    SoundManager.Instance.PlaySound("TrophyFall", 2, 0.6f, 1.4f);
                    break;
            }
        }

        // Kept hidden until the coroutine activates it after the map lines fade out.
        trophy.gameObject.SetActive(false);

        sparkles.gameObject.SetActive(false);
        backLight.gameObject.SetActive(false);

        _cluster = cluster;

        if (this.spot.spotId != "LASVEGAS")
        {
            // The coroutine handle is not kept, so only the firework sequence can be stopped
            // individually.
            StartCoroutine(Animate());
        }
        else
        {
            StartCoroutine(AnimateVegas());
        }
    }

    #endregion

    #region Animation

    /*
     * Perform the default trophy animation
     */
    private IEnumerator Animate()
    {
        LineManager.Instance.FadeAllLines(0, 0);

        yield return new WaitForSeconds(0.6f);
        
        trophy.gameObject.SetActive(true);
        trophy.SetBool("StartTrophyAnim", true);

        yield return new WaitForSeconds(0.2f);

        backLight.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        sparkles.gameObject.SetActive(true);

        // With loopAfterBurst true this runs until stopped by a click, StopAllCoroutines or
        // disabling the object.
        _fireworkSequence = StartCoroutine(FireworkSequence(6, ClusterManager.Instance.GetSpotColorOfClusterId(spot.clusterId), true));
    }

    /*
     * Perform the default vegas animation
     */
    private IEnumerator AnimateVegas()
    {
        LineManager.Instance.FadeAllLines(0, 0);

        yield return new WaitForSeconds(0.6f);

        trophy.gameObject.SetActive(true);
        trophy.SetBool("StartTrophyAnim", true);

        // Unlike Animate, the back light comes on together with the trophy instead of 0.2 seconds
        // later.
        backLight.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        sparkles.gameObject.SetActive(true);

        _fireworkSequence = StartCoroutine(FireworkSequence(6, ClusterManager.Instance.GetSpotColorOfClusterId(spot.clusterId), true));
    }

    public void ShowFireWorks(Spot spot, ClusterID cluster, int amount, Color? color, bool loop, float overrideBurstDelayMin = 0f, float overrideBurstDelayMax = 0f, float overrideIdleDelayMin = 0f, float overrideIdleDelayMax = 0f)
    {
        this.spot = spot;
        fireworkColor = color;

        _cluster = cluster;

        // StartCoroutine needs an active object, so on an inactive one only the fields are
        // updated.
        if (gameObject.activeInHierarchy)
        {
            _fireworkSequence = StartCoroutine(FireworkSequence(amount, color, loop, overrideBurstDelayMin, overrideBurstDelayMax, overrideIdleDelayMin, overrideIdleDelayMax));
        }
    }

    /// <summary>
    /// Fires initialBurstAmount fireworks, then one per idle delay. A delay override pair of (0, 0)
    /// means use the serialized min and max instead.
    /// </summary>
    private IEnumerator FireworkSequence(int initialBurstAmount, Color? color, bool loopAfterBurst, float overrideBurstDelayMin = 0f, float overrideBurstDelayMax = 0f, float overrideIdleDelayMin = 0f, float overrideIdleDelayMax = 0f)
    {
        yield return new WaitForSeconds(0.6f);

        for (int i = 0; i < initialBurstAmount; i++)
        {
            StartCoroutine(SpawnFireworkAtRandomPos(color));

            if (overrideBurstDelayMin == 0 && overrideBurstDelayMax == 0)
                yield return new WaitForSeconds(UnityEngine.Random.Range(_fireworkMinDelay, _fireworkMaxDelay));
            else
                yield return new WaitForSeconds(UnityEngine.Random.Range(overrideBurstDelayMin, overrideBurstDelayMax));
        }

        while (loopAfterBurst)
        {
            if (overrideIdleDelayMin == 0 && overrideIdleDelayMax == 0)
                yield return new WaitForSeconds(UnityEngine.Random.Range(_fireworkMinIdleDelay, _fireworkMaxIdleDelay));
            else
                yield return new WaitForSeconds(UnityEngine.Random.Range(overrideIdleDelayMin, overrideIdleDelayMax));

            StartCoroutine(SpawnFireworkAtRandomPos(color));

            // Yields an extra frame so the loop never spins within one frame even with zero
            // delays.
            yield return null;
        }

        yield return null;
    }

    private IEnumerator SpawnFireworkAtRandomPos(Color? color)
    {
        // The pool deactivates this object after 2.5 seconds, so the effect must finish within
        // that time.
        var fireworkObj = GetFirework(FireworkType.Firework, 2.5f);

        fireworkObj.transform.SetParent(transform, false);
        // Reset before offsetting, because pooled objects keep their last position.
        fireworkObj.transform.localPosition = Vector3.zero;

        //generate random firework positions from the given min max values
        float xPos = UnityEngine.Random.Range(_fireworkXpos.x, _fireworkXpos.y);
        float yPos = UnityEngine.Random.Range(_fireworkYpos.x, _fireworkYpos.y);
        float zPos = UnityEngine.Random.Range(_fireworkZpos.x, _fireworkZpos.y);

        //create a Vector3 to work with
        Vector3 spawnPosition = new Vector3(xPos, yPos, zPos);

        //modify the fireworks position with that random value
        fireworkObj.transform.localPosition += spawnPosition;

        float colorModifier = UnityEngine.Random.Range(-0.1f, 0.1f);

        if (!color.HasValue)
        {
            //If we don't have a default color provided get the color of the current cluster
            fireworkColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            // Shifting all channels by up to 0.1 varies brightness between fireworks; an explicit
            // colour gets no variation.
            fireworkColor = new Color(fireworkColor.Value.r - colorModifier, fireworkColor.Value.g - colorModifier, fireworkColor.Value.b - colorModifier, fireworkColor.Value.a);
        }
        else //if not use that instead
        {
            fireworkColor = color.Value;
        }

        //...and then getting a reference to the particle system
        var fireworkParticleSystem = fireworkObj.GetComponent<ParticleSystem>();

        //Change the color of the firework
        var main = fireworkParticleSystem.main;
        main.startColor = fireworkColor.Value;

        // About 95 percent of fireworks use scale 0.4 and the rest 0.7.
        float randomScale = UnityEngine.Random.Range(0f, 100f);

        if (randomScale < 95f)
        {
            randomScale = 0.4f;
        }
        else
        {
            randomScale = 0.7f;
        }

        fireworkParticleSystem.transform.localScale = new Vector3(randomScale, randomScale, randomScale);

        var childSystems = fireworkParticleSystem.GetComponentsInChildren<ParticleSystem>();

        //Set the color on all particle systems within in the firework particle
        foreach (var system in childSystems)
        {
            var tmpMain = system.main;
            tmpMain.startColor = fireworkColor.Value;
        }

        PlayFireworkSound();
        fireworkParticleSystem.Play();

        Debug.DrawRay(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, Color.cyan, 10f);

        //raycast to the center of the globe (0) from the firework burst point to get the world hit coordinates
        if (Physics.Raycast(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, out RaycastHit hit))
        {
            //used hit point direction to get all the relevant values
            Quaternion hitRotationDirection = Quaternion.LookRotation(Vector3.zero - fireworkObj.transform.position);
            // Scaling by 1.01 lifts the light slightly off the surface along the origin direction.
            spawnPosition = new Vector3(hit.point.x, hit.point.y, hit.point.z) * 1.01f;

            //...then again used the pool to get a particle and set it's position to that hit point & rotation, parent it
            var tempLight = GetFirework(FireworkType.Light, 2.5f);
            tempLight.transform.position = spawnPosition;
            tempLight.transform.rotation = hitRotationDirection;
            tempLight.transform.SetParent(transform, true);
            tempLight.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            var systemToPlay = tempLight.GetComponent<ParticleSystem>();

            //set it's fade-out color to the fireworks main color, fade it out by assuming how far it is away
            systemToPlay.startColor = new Color(fireworkColor.Value.r, fireworkColor.Value.g, fireworkColor.Value.b, fireworkColor.Value.a / (hit.distance - 0.25f));
            //then scaling the particle back as well in the same way
            systemToPlay.startSize = _fireworkLightPrefab.GetComponent<ParticleSystem>().startSize * (1f / (hit.distance / 3f));

            systemToPlay.Play();
        }
        else
        {
            Debug.LogError("Nothing to collide with, make sure the world has a collider.");
        }

        yield return null;
    }


    private void PlayFireworkSound()
    {
        // Random.Range with ints excludes the maximum, so this picks Fireworks1 to Fireworks4.
        int random = UnityEngine.Random.Range(1, 5);
        SoundManager.Instance.PlaySound("Fireworks" + random, 0, -1, UnityEngine.Random.Range(0.9f, 1.1f));
    }

    //method to preload a amount of particles for when the effect spawns use existings ones instead
    //instead of newly spawning ones
    private void PreloadParticles(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            _fireworkParticles.Add(Instantiate(_fireworkPrefab, transform, false));
            _fireworkLightParticles.Add(Instantiate(_fireworkLightPrefab, transform, false));
            // Indexing by i assumes the lists are empty when this runs, which holds only because
            // Awake calls it first.
            _fireworkParticles[i].SetActive(false);
            _fireworkLightParticles[i].SetActive(false);
        }
    }

    private GameObject CreateNewFirework(FireworkType type, float timeToDisable)
    {
        GameObject newObject = null;
        switch (type)
        {
            case FireworkType.Firework:
                newObject = Instantiate(_fireworkPrefab, transform, false);
                _fireworkParticles.Add(newObject);
                break;
            case FireworkType.Light:
                newObject = Instantiate(_fireworkLightPrefab, transform, false);
                _fireworkLightParticles.Add(newObject);
                break;
            default:
                return null;
        }
        newObject.SetActive(true);
        // New objects are returned active to the caller and despawned after the delay.
        StartCoroutine(ObjectDespawnWithDelay(newObject, timeToDisable));

        return newObject;
    }

    private GameObject GetFirework(FireworkType type, float timeToDisable)
    {
        switch (type)
        {
            case FireworkType.Firework:
                for (var i = 0; i < _fireworkParticles.Count; i++)
                {
                    // An active object counts as in use; the despawn coroutine frees it by
                    // deactivating it.
                    if (_fireworkParticles[i].activeSelf == false)
                    {
                        StartCoroutine(ObjectDespawnWithDelay(_fireworkParticles[i], timeToDisable));
                        _fireworkParticles[i].SetActive(true);
                        return _fireworkParticles[i];
                    }
                }

                return CreateNewFirework(FireworkType.Firework, timeToDisable);
            case FireworkType.Light:
                for (var i = 0; i < _fireworkLightParticles.Count; i++)
                {
                    if (_fireworkLightParticles[i].activeSelf == false)
                    {
                        StartCoroutine(ObjectDespawnWithDelay(_fireworkLightParticles[i], timeToDisable));
                        _fireworkLightParticles[i].SetActive(true);
                        return _fireworkLightParticles[i];
                    }
                }

                return CreateNewFirework(FireworkType.Light, timeToDisable);
            default:
                return null;
        }
    }

    private IEnumerator ObjectDespawnWithDelay(GameObject obj, float timeToDespawn)
    {
        yield return new WaitForSeconds(timeToDespawn);
        if (obj != null)
        {
            obj.SetActive(false);
            // Reparenting undoes the world-space parenting used for lights.
            obj.transform.SetParent(transform);
        }
    }


    #endregion

    #region Stop Methods

    // Stop the firework sequnece on a spot.
    public void StopFireworkSequence(Spot spot)
    {
        // The event is broadcast, so instances that do not own this spot ignore it.
        if (spot.trophy != this) return;

        if (_fireworkSequence != null)
        {
            StopCoroutine(_fireworkSequence);
        }

        // The stored best position decides which static trophy replaces the animation.
        ShowStaticTrophy(spot, spot.data.finishedAtPosition);
    }

    #endregion


}
