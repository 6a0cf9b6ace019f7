/*
 * Flies reward particles from where they are now, along a route of scene transforms, to a menu
 * target, and then announces the arrival. MoveParticles restarts the ParticleSystem, optionally
 * after a delay, and picks the route for the target. MoveParticlesRoutine then snapshots the live
 * particles, gives each one its own jittered bezier path, stops emission and starts one stepping
 * coroutine per particle, one frame apart. The nodes and completePaths lists use the same particle
 * index as the particle array the coroutines share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using System;

/// <summary>
/// Chooses which menu route MoveParticles uses and which static arrival event fires; MoveParticles
/// has no route for None and logs it as an error.
/// </summary>
public enum ParticleTarget
{
    None,
    Chips,
    Tickets,
    Reputation
};

[RequireComponent(typeof(ParticleSystem))]
public class MoveParticlesComp : MonoBehaviour
{
    public Transform other;
    /// <summary>
    /// These four events fire once per move, when the first particle reaches its last point; target
    /// picks the event and the args carry totalAmount. The empty delegate initializers let them be
    /// raised without a null check.
    /// </summary>
    public static event EventHandler<ParticleEventArgs> ParticleReachedChips = delegate { };
    public static event EventHandler<ParticleEventArgs> ParticleReachedTickets = delegate { };
    public static event EventHandler<ParticleEventArgs> ParticleReachedReputation = delegate { };
    public static event EventHandler<ParticleEventArgs> ParticleReachedTarget = delegate { };
    /// <summary>
    /// These are plain delegate fields, unlike the events above, so they can be null and are
    /// checked before each call; both receive the ID stored by the delayed MoveParticles overload.
    /// </summary>
    public static FirstParticleHitDestination OnFirstParticleHitDestination;
    public static ParticleReachedDestination OnParticleReachedDestination;

    public delegate void FirstParticleHitDestination(MoveParticlesComp comp, string ID = null);
    public delegate void ParticleReachedDestination(MoveParticlesComp comp, string ID = null);

    /// <summary>
    /// Holds the route waypoints, which are replaced with the menu route for the chosen target on
    /// every move.
    /// </summary>
    public Transform[] path;

    /// <summary>
    /// Holds one entry per particle index: its start position followed by one point per path
    /// transform.
    /// </summary>
    private List<Vector3[]> completePaths;
    /// <summary>
    /// Holds the bezier point sequences built from completePaths, which MoveSingleParticle reads
    /// through the same index.
    /// </summary>
    private List<IEnumerable<Vector3>> nodes;
    private List<ParticleSystem.Particle> particles;
    internal ParticleSystem particleSystem;

    private ParticleTarget target;

    private long totalAmount;
    private long particleAmount;
    /// <summary>
    /// Makes the arrival events fire only once per move; it is reset in MoveParticles.
    /// </summary>
    private bool firstParticleReachedTarget = false;

    private string m_MoveParicleCompID = null;
    private int currentIndex;

    private void Awake()
    {
        nodes = new List<IEnumerable<Vector3>>();
        particles = new List<ParticleSystem.Particle>();
        completePaths = new List<Vector3[]>();

        particleSystem = GetComponent<ParticleSystem>();

        if (particleSystem == null)
        {
            return;
        }

        particleSystem.Stop();
        // Reseeds while the system is stopped and then restarts it, so instances don't share one
        // emission pattern.
        particleSystem.randomSeed = (uint)UnityEngine.Random.Range(0, 9999999);
        particleSystem.Play();
    }

    void SetPath(int index, Vector3 startPosition)
    {
        // The array holds the start point plus one point per transform, so 3 transforms give 4
        // points.
        completePaths.Insert(index, new Vector3[path.Length + 1]);
        completePaths[index][0] = startPosition;

        //Insert path
        for (int i = 0; i < path.Length; i++)
        {
            // Intermediate waypoints get up to ±0.5 of jitter in x and y so the particles spread
            // out; the last waypoint is exact, so all particles meet at the target.
            if (i != path.Length - 1)
                completePaths[index][i + 1] = path[i].position + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f));
            else
                completePaths[index][i + 1] = path[i].position;
        }

        //Replace bezier
        if(index < nodes.Count - 1 && nodes[index] != null)
            nodes[index] = Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine), completePaths[index], 1);
        else
            nodes.Insert(index, Interpolate.NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine), completePaths[index], 1));
    }

    public void MoveParticles(ParticleTarget target, long totalAmount, float delay, string ID = null)
    {
        // The object is activated first because coroutines can't start on an inactive object; if a
        // parent is inactive, the call does nothing.
        gameObject.SetActive(true);
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        // Emission is turned back on because SetParticles turned it off on the previous move.
        particleSystem.enableEmission = true;

        particleSystem.Stop();
        m_MoveParicleCompID = ID;
        particleSystem.Play();

        StartCoroutine(DelayedMove(target, totalAmount, delay));
    }
    IEnumerator DelayedMove(ParticleTarget target, long totalAmount, float delay)
    {
        yield return new WaitForSeconds(delay);
        MoveParticles(target, totalAmount);
    }

    public void MoveParticles(ParticleTarget target, long totalAmount)
    {
        SoundManager.Instance.PlaySound("RewardParticles");

        firstParticleReachedTarget = false;
        switch (target)
        {
            case ParticleTarget.Chips:
                path = MenuManager.Instance.chipParticlesPath;
                break;
            case ParticleTarget.Tickets:
                path = MenuManager.Instance.ticketParticlesPath;
                break;
            case ParticleTarget.Reputation:
                path = MenuManager.Instance.reputationParticlesPath;
                break;
            default:
                // On this path nothing moves and no events fire.
                Debug.LogError("Error: MoveParticles, no path available => target = " + target);
                return;
        }
        // Clearing both lists makes SetPath insert fresh entries starting at index 0.
        nodes.Clear();
        completePaths.Clear();

        this.target = target;
        this.totalAmount = totalAmount;

        // Every particle gets one second of travel.
        StartCoroutine(MoveParticlesRoutine(1.0f));
    }

    void SetParticles()
    {
        // Get all particles            
        var particles = new ParticleSystem.Particle[particleSystem.particleCount];
        // GetParticles returns how many particles were copied, and only that many get paths.
        int particleCount = particleSystem.GetParticles(particles);

        // Set path for each
        for (int i = 0; i < particleCount; i++)
        {
            SetPath(i, particles[i].position);
            // Zeroed velocity keeps the simulation from pushing particles while the coroutines
            // place them by hand.
            particles[i].velocity = Vector3.zero;
        }

        particleSystem.SetParticles(particles, particles.Length);
        // Stopping emission keeps new particles from appearing after the paths are built.
        particleSystem.enableEmission = false;
    }

    public void EnableEmmission()
    {
        particleSystem.enableEmission = true;
    }

    IEnumerator MoveParticlesRoutine(float duration)
    {
        SetParticles();

        // All MoveSingleParticle coroutines share this array, and each one writes only its own
        // index.
        var particleArray = new ParticleSystem.Particle[particleSystem.particleCount];
        int particleCount = particleSystem.GetParticles(particleArray);

        for (int i = 0; i < particleCount; i++)
        {
            var p = particleArray[i];
            StartCoroutine(MoveSingleParticle(particleArray, i, duration));
            // Yielding once per particle staggers the departures by one frame each.
            yield return null;
        }

        // Waits duration after the last particle starts, about when it arrives, then reports
        // completion and clears the ID.
        yield return new WaitForSeconds(duration);

        if (OnParticleReachedDestination != null)
        {
            OnParticleReachedDestination(this, m_MoveParicleCompID);
        }
        m_MoveParicleCompID = null;
    }

    IEnumerator MoveSingleParticle(ParticleSystem.Particle[] particleArray, int i, float duration)
    {
        var points = nodes[i].ToList();
        var p = particleArray[i];

        p.startLifetime = p.startLifetime * 1.25f;

        float startLifeTime = p.remainingLifetime;
        // Each point is held for step seconds; with duration 1 and 20 points that is 0.05 s per
        // point, so a trip takes about duration.
        float step = duration / points.Count;

        for (int j = 0; j < points.Count; j++)
        {
            p.position = points[j];
            // remainingLifetime falls linearly to 0 at the last point. With 5 points it is
            // startLifeTime × 4/4, 3/4, 2/4, 1/4, 0 for j = 0..4, so the particle expires on
            // arrival.
            p.remainingLifetime = ((float)points.Count - j - 1) / (points.Count - 1) * startLifeTime;
            particleArray[i] = p;

            // Only the first coroutine to reach its final point fires the arrival callbacks and
            // events.
            if (j == points.Count - 1 && !firstParticleReachedTarget)
            {
                firstParticleReachedTarget = true;

                if (OnFirstParticleHitDestination != null)
                {
                    OnFirstParticleHitDestination(this, m_MoveParicleCompID);
                }

                var args = new ParticleEventArgs() { totalAmount = totalAmount };
                
                switch (target)
                {
                    case ParticleTarget.Chips:
                        ParticleReachedChips(this, args);
                        break;
                    case ParticleTarget.Tickets:
                        ParticleReachedTickets(this, args);
                        break;
                    case ParticleTarget.Reputation:
                        ParticleReachedReputation(this, args);
                        break;
                    case ParticleTarget.None:
                        ParticleReachedTarget(this, args);
                        break;
                    default:
                        break;
                }
            }

            // Pushes the whole shared array, which also carries the other coroutines' latest
            // positions.
            particleSystem.SetParticles(particleArray, particleArray.Length);
            float timePassed = 0.0f;
            // Adds up frame time until step is covered, so each point lasts at least one frame.
            while (timePassed < step)
            {
                timePassed += Time.deltaTime;
                yield return null;
            }
        }
    }

    void OnDisable()
    {
        if (particleSystem == null)
        {
            return;
        }

        // Stops the system and deactivates the object; it returns early without a ParticleSystem,
        // the same way Awake does.
        particleSystem.Stop();
        gameObject.SetActive(false);
    }
}
/// <summary>
/// Payload of the arrival events: the amount given to MoveParticles for this move.
/// </summary>
public class ParticleEventArgs : EventArgs
{
    public long totalAmount;
}
