/*
 * Spawns firework particle effects at random points inside a rectangle, either continuously while
 * active or as a timed burst. Update and the burst coroutine share one interval list and rotate it
 * so the same delay is not drawn twice in a row. Each spawn is coloured by the last burst request,
 * or, when that is clear, by the current cluster or poker spot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FireworkSpawner : MonoBehaviour {

    #region Singleton

    public static FireworkSpawner Instance;

    /// <summary>
    /// A second instance destroys its whole GameObject, so the first one stays in Instance.
    /// </summary>
    void Awake() {
        if (Instance != null) {
            Destroy(this.gameObject);
        } else {
            Instance = this;
        }
    }

    #endregion

    [Header("Bounds")]
    public Vector2 maxBounds;
    public Vector2 minBounds;

    [Header("Visuals")]
    public GameObject fireWorkPrefab;

    [Header("Spawning")]
    public List<float> intervals;
    private float timer;
    private float prevInterval;
    public bool active;

    Color color;

    // Update is called once per frame
    void Update() {
        if (active) {
            timer -= Time.deltaTime * 1f;

            if (timer <= 0) {
                //Spawn Firework
                SpawnFirework();
                // Draw, remove, then put back the previous draw: with [0.5, 1, 2], drawing 1
                // leaves [0.5, 2], and a next draw of 2 returns 1, giving [0.5, 1]. A one-entry
                // list is empty on the second draw, so the index lookup fails; the list needs at
                // least two entries.
                float newInterval = intervals[Random.Range(0, intervals.Count)];
                intervals.Remove(newInterval);

                if (prevInterval != 0) {
                    intervals.Add(prevInterval);
                }

                prevInterval = newInterval;
                timer = newInterval;
            }
        }
    }

    internal void SpawnBurstWithColor(int burstAmount, Color color) {
        // The colour is kept after the burst, so later spawns from Update also use it until
        // SpawnBurst resets it to clear.
        this.color = color;
        StartCoroutine(BurstSpawn(burstAmount));
    }

    internal void SpawnBurst(int burstAmount) {
        this.color = Color.clear;
        StartCoroutine(BurstSpawn(burstAmount));
    }


    IEnumerator BurstSpawn(int burstAmount) {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < burstAmount; i++) {
            //Spawn Firework
            SpawnFirework();
            float newInterval = intervals[Random.Range(0, intervals.Count)];
            intervals.Remove(newInterval);

            if (prevInterval != 0) {
                intervals.Add(prevInterval);
            }

            prevInterval = newInterval;
            yield return new WaitForSeconds(newInterval);
        }
    }


    void SpawnFirework() {
        float RandomX = Random.Range(minBounds.x, maxBounds.x);
        float RandomY = Random.Range(minBounds.y, maxBounds.y);

        Vector3 firePos = new Vector3(RandomX, RandomY, 3.5f);

        GameObject circle = GameObject.Instantiate(fireWorkPrefab.gameObject, Vector3.zero, Quaternion.identity, transform);
        circle.transform.localPosition = transform.position + firePos;
        ParticleSystem system = circle.GetComponent<ParticleSystem>();

        // Color.clear means no colour was chosen, so a burst requested with exactly that colour is
        // also coloured automatically.
        if (this.color == Color.clear) {
            if (ClusterManager.Instance != null && ClusterDetector.Instance != null) {
                system.startColor = ClusterManager.Instance.GetSpotColorOfClusterId(ClusterDetector.Instance.currentCluster);
            } else {

                Scene currentScene = SceneManager.GetActiveScene();

                if (currentScene.name == "Poker") {
                    system.startColor = ClusterManager.Instance.GetSpotColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
                } else {
                    system.startColor = Color.white;
                }
            }
        } else {
            system.startColor = this.color;
        }
        system.Play();

        Scene scene = SceneManager.GetActiveScene();

        if (scene.name == "Slots") {
            // Random.Range with int bounds excludes the maximum, so the name ends in 1, 2 or 3.
            string fworkSound = "Fireworks" + UnityEngine.Random.Range(1, 4);
            var src = SoundManager.Instance.GetSound(fworkSound);
            // Volume is raised only around this play call and then set back to 0.5 on the same
            // source.
            src.volume = 0.8f;
            SoundManager.Instance.PlaySound(fworkSound);
            src.volume = 0.5f;
        }

        // Destroyed 0.1 s after one particle lifetime ends.
        Destroy(circle.gameObject, system.startLifetime+0.1f);
    }
}
