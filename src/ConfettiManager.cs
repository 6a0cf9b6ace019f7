/*
 * Singleton that plays the front and back confetti particle systems together, after giving both
 * renderers the supplied material, and stops them together.
 */
using DG.Tweening;
using UnityEngine;

public class ConfettiManager : MonoBehaviour
{
    public static ConfettiManager Instance;

    public ParticleSystem confettiBack;
    public ParticleSystem confettiFront;

    public Material confettiMaterial;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void ShowConfetti(Material material)
    {
        // The material is set before playing so new particles use it.
        confettiBack.GetComponent<ParticleSystemRenderer>().material = material;
        confettiFront.GetComponent<ParticleSystemRenderer>().material = material;
        confettiBack.Play();
        confettiFront.Play();
    }

    public void StopConfetti()
    {
        confettiBack.Stop();
        confettiFront.Stop();
    }
}
