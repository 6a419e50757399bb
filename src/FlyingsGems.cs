/*
 * Plays a reward effect: Show moves the effect to the start anchor, restarts the label's tweens
 * and runs a coroutine that emits 50 particles. Each frame the coroutine pulls the particles
 * toward the target anchor until the particle system stops playing.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class FlyingsGems : MonoBehaviour
{    
    [SerializeField]
    RectTransform thisTransform;
    [SerializeField]
    ParticleSystem coinsParticles;
    [SerializeField]
    float particleSpeed;
    [SerializeField]
    Text flyingGemsLabel;
    [SerializeField]
    RectTransform targetFrom;
    [SerializeField]
    RectTransform targetTo;

    DOTweenAnimation[] flyingGemsTweeners;

    /// <summary>
    /// Shared by all instances and sized to match the 50 emitted particles; GetParticles fills at
    /// most this many.
    /// </summary>
    static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];

    void Awake()
    {
        flyingGemsTweeners = flyingGemsLabel.GetComponents<DOTweenAnimation>();

        Debug.Log("FlyingsGems.Awake=文本=" + flyingGemsLabel.GetComponent<Text>().text);
    }

    public void Show()
    {
        thisTransform.position = targetFrom.position;

        flyingGemsLabel.gameObject.SetActive(true);
        foreach (var tween in flyingGemsTweeners)
        {
            tween.DORestart();
        }

        StartCoroutine(ShowCoroutine());
    }

    public void Hide()
    {
        flyingGemsLabel.gameObject.SetActive(false);
    }

    IEnumerator ShowCoroutine()
    {
        // 发射
        coinsParticles.Emit(50);

        float startTime = Time.time;
        int count;
        while (coinsParticles.isPlaying)
        {
            count = coinsParticles.GetParticles(particles);
            for (int i = 0; i < count; i++)
            {
                var particle = particles[i];
                float distance = Vector3.Distance(targetTo.position, particle.position);
                if (distance > 0.1f)
                {
                    // Each particle moves a fraction of its remaining distance per frame. With
                    // particleSpeed 5 and deltaTime 0.02, t is 0.1, so a particle 10 units away
                    // moves 1 unit. Particles within 0.1 are left in place.
                    particle.position = Vector3.Lerp(particle.position, targetTo.position, Time.deltaTime * particleSpeed);
                    particles[i] = particle;
                }
            }

            // Writes the moved copies back, because Particle is a struct and changing the local
            // copy alone has no effect.
            coinsParticles.SetParticles(particles, count);

            yield return null;

        }
    }
}
