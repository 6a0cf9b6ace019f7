/*
 * Plays the reveal for an avatar on a map spot: a spin and fade, a check mark pop, a sprite punch,
 * then a burst of fireworks that keeps firing at idle intervals. ShowAnimation starts the
 * Animation coroutine, which starts FireworkSequence near its end. Each firework runs as its own
 * short coroutine that spawns, tints and plays a particle prefab, then casts a ray toward the
 * world origin to place a light splash where it hits. A trophy click on this avatar's spot cancels
 * both coroutines and jumps straight to the finished look through ShowStatic. The stored coroutine
 * handles are what make that cancel possible.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AvatarAnimation : MonoBehaviour {

    /// <summary>
    /// Switched off while the container spins and switched back on when the reveal ends or
    /// ShowStatic runs.
    /// </summary>
    public LookAtCamera lookAtCameraComp;
    public Transform lookAt;
    public SpriteRenderer avatar;

    public Transform avatarContainer;
    public Transform spriteContainer;
    /// <summary>
    /// Parent for spawned fireworks; their random offsets are applied in its local space.
    /// </summary>
    public Transform fireworkContainer;
    public Sprite altSprite;

    // Firework stuff
    [Header("Firework Settings")]
    [SerializeField] private GameObject _fireworkPrefab;
    [SerializeField] private GameObject _fireworkLightPrefab;
    [Header("The values to randomize the firework spawn with (Min, Max)")]
    [SerializeField] private Vector2 _fireworkXpos;
    [SerializeField] private Vector2 _fireworkYpos;
    [SerializeField] private Vector2 _fireworkZpos;
    [Header("The random delay between the initial firework shots")]
    [SerializeField] private float _fireworkMinDelay;
    [SerializeField] private float _fireworkMaxDelay;
    [Header("The random delay between the idle firework shots")]
    [SerializeField] private float _fireworkMinIdleDelay;
    [SerializeField] private float _fireworkMaxIdleDelay;

    public Transform checkMark;

    /// <summary>
    /// Kept so StopFireworkSequence can end the otherwise endless idle loop.
    /// </summary>
    private Coroutine _fireworkSequence;
    /// <summary>
    /// Kept so a trophy click can cut the reveal short.
    /// </summary>
    private Coroutine _animation;

    void Awake() {
        // Every AvatarAnimation subscribes to the same static event, so the handler itself filters
        // for its own spot.
        MapEvents.OnClickedTrophy += new MapEvents.ClickedTrophyDelegate(OnClickedTrophyOverlay);
    }

    void OnDestroy() {
        // Removing a freshly built delegate still unsubscribes, because delegates compare by
        // target and method.
        MapEvents.OnClickedTrophy -= new MapEvents.ClickedTrophyDelegate(OnClickedTrophyOverlay);
    }

    void OnClickedTrophyOverlay(Spot spot) {
        // Ignores clicks on other spots whose avatars share the event.
        if (spot.avatarAnimation == this) {
            if (spot.spotType == SpotType.NotoriousSpot) {
                // The home button comes back one second later, and only for notorious spots.
                StartCoroutine(ShowHomeButtonDelayed());
            }
            StopFireworkSequence();
            
            if (_animation != null) {
                StopCoroutine(_animation);
            }

            // Sets the end state directly instead of waiting for the tweens.
            ShowStatic();
        }
    }

    internal void ShowAnimation () {
        // Replaces any earlier handle; only the latest run can be stopped from
        // OnClickedTrophyOverlay.
        _animation = StartCoroutine(Animation());
    }

    void Update() {
    }
    
    #region ShowAvatar

    public void ScaleAvatar() {
        avatarContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    public void ShowStatic() {
        // The reveal's final look: white tint at 25% alpha, the same value the fade tweens to.
        avatar.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
        checkMark.localScale = Vector3.one;
        spriteContainer.localScale = Vector3.one;
        lookAtCameraComp.enabled = true;
    }

    private void StopTweens() {
        // Kills tweens by target, so each target must be the object the tween was started on (the
        // Transform for DOScale, the SpriteRenderer for DOColor).
        DOTween.Kill(avatarContainer);
        DOTween.Kill(avatar);
        DOTween.Kill(checkMark);
        DOTween.Kill(spriteContainer);
    }

    /// <summary>
    /// Timeline: a 0.5 s wait, then the sound and a 1 s spin and fade, then another 1.6 s wait (0.5
    /// + 1.1) before fireworks, the check mark and the sprite punch fire together, about 2.1 s
    /// after start.
    /// </summary>
    private IEnumerator Animation() {
        if (HUD.Instance != null) {
            HUD.Instance.HideHomeButton();
        }
        float duration = 1.0f;
        // Zero duration snaps the container to full scale at once.
        avatarContainer.DOScale(Vector3.one, 0.0f);
        yield return new WaitForSeconds(0.5f);

        SoundManager.Instance.PlaySound("BeatNotorious");

        if (HUD.Instance != null) {
            HUD.Instance.HideHomeButton();
        }
        
        lookAtCameraComp.enabled = false;
        // Spin the container.
        avatarContainer.DOLocalRotate(new Vector3(0, 360, 0) * 2, duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine);
        // Fade in.
        avatar.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.25f), duration);
        yield return new WaitForSeconds(duration / 2.0f);
        yield return new WaitForSeconds(1.1f);
        // Six quick shots, then idle shots until StopFireworkSequence is called.
        _fireworkSequence = StartCoroutine(FireworkSequence(6, true));
        
        // Grow the check mark.
        checkMark.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack);
        // Tween the image in.
        spriteContainer.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.5f, 0, 1.0f).SetEase(Ease.OutBack);  // Punch!
        
        // Turned back on while the punch tween is still playing.
        lookAtCameraComp.enabled = true;
    }
    #endregion

    #region Fireworks
    // ////////////////////////////////////////////////////////////////////////
    // START FIREWORKSEQUENCE
    // ////////////////////////////////////////////////////////////////////////
    private IEnumerator FireworkSequence(int initialBurstAmount, bool loopAfterBurst) {
        // The first shot lands 0.6 s after the sequence starts.
        yield return new WaitForSeconds(0.6f);
        
        for (int i = 0; i < initialBurstAmount; i++) {
            // Started as separate coroutines, so stopping the sequence does not touch shots
            // already launched.
            StartCoroutine(SpawnFireworkAtRandomPos());
            yield return new WaitForSeconds(Random.Range(_fireworkMinDelay, _fireworkMaxDelay));
        }

        // With the flag set this never exits on its own; only StopCoroutine or disabling the
        // object ends it.
        while (loopAfterBurst) {
            yield return new WaitForSeconds(Random.Range(_fireworkMinIdleDelay, _fireworkMaxIdleDelay));
            StartCoroutine(SpawnFireworkAtRandomPos());
            yield return null;
        }

        yield return null;
    }

    private IEnumerator ShowHomeButtonDelayed() {
        yield return new WaitForSeconds(1.0f);
        if (HUD.Instance != null) {
            HUD.Instance.ShowHomeButton();
        }
    }

    // Spawn a new firework randomized position & the ability to use a Color
    private IEnumerator SpawnFireworkAtRandomPos() {
        GameObject fireworkObj = GetFirework();
        // worldPositionStays false keeps the local transform, so the next two lines measure the
        // offset from the container.
        fireworkObj.transform.SetParent(fireworkContainer, false);
        fireworkObj.transform.localPosition = Vector3.zero;
        float xPos = Random.Range(_fireworkXpos.x, _fireworkXpos.y);
        float yPos = Random.Range(_fireworkYpos.x, _fireworkYpos.y);
        float zPos = Random.Range(_fireworkZpos.x, _fireworkZpos.y);
        Vector3 spawnPosition = new Vector3(xPos, yPos, zPos);
        fireworkObj.transform.localPosition += spawnPosition; // So we set it as "offset" from the parent

        // The same random amount is taken from R, G and B, so the base colour is lightened or
        // darkened evenly; for example 0.05 turns red 0.8 into 0.75, and alpha stays as it is.
        float colorModifier = Random.Range(-0.1f, 0.1f);
        Color fireworkColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterID.NONE);
        fireworkColor = new Color(fireworkColor.r - colorModifier, fireworkColor.g - colorModifier, fireworkColor.b - colorModifier, fireworkColor.a);
        ParticleSystem fireworkParticleSystem = fireworkObj.GetComponent<ParticleSystem>();
        fireworkParticleSystem.startColor = fireworkColor;
        // Tints every child system so the whole effect shares one colour.
        ParticleSystem[] allFireworkParticleSystems = fireworkParticleSystem.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSytem in allFireworkParticleSystems) {
            particleSytem.startColor = fireworkColor;
        }
        
        fireworkParticleSystem.Play();
        PlayFireworkSound();

        Debug.DrawRay(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, Color.cyan, 10f);
        // Casts from the firework toward the world origin; the first collider hit decides where
        // the light splash goes.
        if(Physics.Raycast(fireworkObj.transform.position, Vector3.zero - fireworkObj.transform.position, out RaycastHit hit)) {
            Quaternion rotation = Quaternion.LookRotation(Vector3.zero - fireworkObj.transform.position);
            // Shifted 0.4 toward -z from the hit point.
            spawnPosition = new Vector3(hit.point.x, hit.point.y, hit.point.z - 0.4f);
            GameObject fireworkLightObj = Instantiate(_fireworkLightPrefab, spawnPosition, rotation);
            // Parented to this avatar but keeping the world placement just computed.
            fireworkLightObj.transform.SetParent(transform, true);

            ParticleSystem fireworkLightParticleSystem = fireworkLightObj.GetComponent<ParticleSystem>();
            // Alpha shrinks with distance; at 3 units it is divided by 2.75.
            fireworkLightParticleSystem.startColor = new Color(fireworkColor.r, fireworkColor.g, fireworkColor.b, fireworkColor.a / (hit.distance - 0.25f));
            // Small because close gives a bloom effect while far "merges" into a soft light
            fireworkLightParticleSystem.startSize *= 1.0f / (hit.distance / 3.0f);
            fireworkLightParticleSystem.Play();
        } else {
            // No light is spawned when the ray hits nothing; the firework itself still plays.
            Debug.LogError("Nothing to collide with, make sure the world has a collider.");
        }

        yield return null;
    }


    private void PlayFireworkSound() {
        // Integer Random.Range excludes the maximum, so the index is 1 to 4, picking clips
        // Fireworks1 to Fireworks4.
        int soundIndex = Random.Range(1, 5); // There are 4 firework SFX
        SoundManager.Instance.PlaySound("Fireworks" + soundIndex, 0f, -1f, Random.Range(0.9f, 1.1f));
    }

    private GameObject GetFirework() {
        // Spawned at the container's pose; the caller then reparents it and applies the random
        // offset.
        return Instantiate(_fireworkPrefab, fireworkContainer.position, fireworkContainer.transform.rotation);
    }

    public void StopFireworkSequence() {
        // Does nothing if no sequence has been started yet.
        if (_fireworkSequence != null) {
            StopCoroutine(_fireworkSequence);
        }
    }

    #endregion //Fireworks
}
