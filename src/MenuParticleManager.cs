/*
 * Plays menu particle effects that fly to a target. It forwards their arrival events under the
 * menu's own static delegates. A fixed pool of copies of _particle is created inactive in Awake.
 * SpawnParticles takes the first inactive copy, and a particle's arrival returns it to the pool by
 * deactivating it. The non-opacity variant is a single shared object outside the pool. The
 * handlers subscribe to MoveParticlesComp's static events in Awake and unsubscribe in OnDestroy,
 * so a destroyed manager is not called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuParticleManager : MonoBehaviour
{
    public delegate void MenuFirstParticleReachedDestination(string ID);

    public delegate void MenuPariclesReachedDestination(string ID);


    public static MenuParticleManager Instance;
    /// <summary>
    /// Pool size. It is the most pooled particles that can be in flight at once.
    /// </summary>
    [SerializeField] int _preloadedParticlesAmount;

    [SerializeField] MoveParticlesComp _particle;
    [SerializeField] MoveParticlesComp _NoOpacityParticle;

    List<MoveParticlesComp> _spawnedParticles = new List<MoveParticlesComp>();

    public static MenuFirstParticleReachedDestination OnMenuFirstParticleReachedDestination;
    public static MenuPariclesReachedDestination OnMenuParticlesReachedDestination;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);

        PreloadParticles();

        MoveParticlesComp.OnFirstParticleHitDestination += OnFirstParticleHitDestination;
        MoveParticlesComp.OnParticleReachedDestination += OnParticleReachedDestination;
    }

    private void OnDestroy()
    {
        MoveParticlesComp.OnFirstParticleHitDestination -= OnFirstParticleHitDestination;
        MoveParticlesComp.OnParticleReachedDestination -= OnParticleReachedDestination;
    }

    /// <summary>
    /// Forwarded only when an ID was given, so anonymous spawns raise no menu event.
    /// </summary>
    private void OnFirstParticleHitDestination(MoveParticlesComp comp, string ID = null)
    {
        if (ID != null)
        {
            if (OnMenuFirstParticleReachedDestination != null)
            {
                OnMenuFirstParticleReachedDestination(ID);
            }
        }
    }

    private void OnParticleReachedDestination(MoveParticlesComp comp, string ID = null)
    {
        if (ID != null)
        {
            if (OnMenuParticlesReachedDestination != null)
            {
                OnMenuParticlesReachedDestination(ID);
            }
        }

        // Only pooled particles are reset here. The non-opacity particle is not in
        // _spawnedParticles and is left as it is.
        for (int i = 0; i < _spawnedParticles.Count; i++)
        {
            if (_spawnedParticles[i] == comp)
            {
                ResetParticles(_spawnedParticles[i]);
            }
        }
    }

    void PreloadParticles()
    {
        for (int i = 0; i < _preloadedParticlesAmount; i++)
        {
            // Parented to this object without keeping world position, so the localPosition set at
            // spawn is relative to this manager.
            var particle = Instantiate(_particle, transform, false);
            particle.gameObject.SetActive(false);
            _spawnedParticles.Add(particle);
        }
    }

    void ResetParticles(MoveParticlesComp comp)
    {
        comp.gameObject.SetActive(false);
        comp.gameObject.transform.position = Vector2.zero;
    }

    /// <summary>
    /// If every pooled particle is already active, nothing is spawned. The non-opacity branch
    /// reuses one object, so a new call restarts it.
    /// </summary>
    public void SpawnParticles(Vector2 position, ParticleTarget target, long amount, float delay = 0f, string ID = null,bool opacity = true)
    {
        if (opacity)
        {
            for (int i = 0; i < _spawnedParticles.Count; i++)
            {
                if (!_spawnedParticles[i].gameObject.activeSelf)
                {
                    _spawnedParticles[i].gameObject.SetActive(true);
                    _spawnedParticles[i].gameObject.transform.localPosition = position;
                    _spawnedParticles[i].MoveParticles(target, amount, delay, ID);
                    break;
                }
            }
        }
        else
        {
            _NoOpacityParticle.gameObject.SetActive(true);
            _NoOpacityParticle.gameObject.transform.localPosition = position;
            _NoOpacityParticle.MoveParticles(target, amount, delay, ID);
        }

    }
}
