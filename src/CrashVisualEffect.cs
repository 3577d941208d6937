/*
 * Plays pooled particle systems at the contact point while a collider keeps touching this body,
 * and spawns a one-off hit object for colliders with certain tags. Awake creates maxParticleCount
 * systems under this object. freeIndexes lists idle systems and usedIndexes maps each touching
 * collider to the one it holds. OnCollisionEnter claims an index and OnCollisionExit hands it
 * back. Update stops an emitter once forward speed has stayed at or below 20 km/h for more than a
 * second. Level loads return every index to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrashVisualEffect : MonoBehaviour
{
    ParticleSystem[] particles;
    public GameObject ParticlePrefab;
    public GameObject OneTimeHitPrefab;
    Rigidbody myRigidbody;
    Transform myTransform;

    public int maxParticleCount = 4;

    /// <summary>
    /// The first idle index is always the one taken, and returned indexes go to the end.
    /// </summary>
    List<int> freeIndexes = new List<int>();

    Dictionary<Collider, int> usedIndexes = new Dictionary<Collider, int>();

    public float height = 1f;

    /// <summary>
    /// Seconds counter for each pool slot, reset whenever its emitter stops or is returned.
    /// </summary>
    float[] timeList;

    void Awake()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myTransform = transform;
        particles = new ParticleSystem[maxParticleCount];
        timeList = new float[maxParticleCount];
        for (int i = 0; i < particles.Length; i++)
        {
            freeIndexes.Add(i);
            particles[i] = ((GameObject)Instantiate(ParticlePrefab)).GetComponent<ParticleSystem>();
            particles[i].transform.parent = myTransform;
            particles[i].Stop();
            particles[i].Clear();
            timeList[i] = 0;
        }
    }

    void OnLevelWasLoaded(int lvl)
    {
        ResetToDefault();
    }

    void ResetToDefault()
    {
        freeIndexes.Clear();
        usedIndexes.Clear();
        for (int i = 0; i < particles.Length; i++)
        {
            freeIndexes.Add(i);
            particles[i].Clear();
            particles[i].Stop();
            timeList[i] = 0;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // The hit object spawns midway between both objects, raised by height, with a random yaw.
        if (collision.collider.CompareTag("Traffic") || collision.collider.CompareTag("SOS") || collision.collider.CompareTag("Enemy") || collision.collider.CompareTag("Scort"))
        {
            if (OneTimeHitPrefab != null)
                Instantiate(OneTimeHitPrefab, (transform.position + collision.transform.position) / 2 + Vector3.up * height,
                    Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
        }

        // Each collider holds at most one emitter; when none are free, the contact gets no
        // particles.
        if (freeIndexes.Count > 0 && !usedIndexes.ContainsKey(collision.collider))
        {
            // velocity.z is in m/s, and multiplying by 3.6 gives km/h. For example, 6 m/s is 21.6
            // km/h, which passes the 20 km/h check.
            if (myRigidbody.velocity.z * 3.6f > 20)
            {
                usedIndexes.Add(collision.collider, freeIndexes[0]);
                particles[freeIndexes[0]].transform.localPosition =
                    myTransform.InverseTransformPoint(collision.contacts[collision.contacts.Length / 2].point);
                Vector3 v = particles[freeIndexes[0]].transform.localPosition;
                v.y = 0.7f;
                v.z = 0.15f;
                particles[freeIndexes[0]].transform.localPosition = v;
                particles[freeIndexes[0]].Play();
                freeIndexes.RemoveAt(0);
            }
        }

    }

    void OnCollisionExit(Collision collision)
    {
        if (usedIndexes.ContainsKey(collision.collider))
        {
            freeIndexes.Add(usedIndexes[collision.collider]);
            // The emitter stops and its index is returned to the pool for the next contact.
            particles[usedIndexes[collision.collider]].Stop();

            timeList[usedIndexes[collision.collider]] = 0;

            usedIndexes.Remove(collision.collider);

        }

    }

    void Update()
    {
        for (int i = 0; i < usedIndexes.Count; i++)
        {
            int index = usedIndexes.Values.ElementAt(i);
            // Above 20 km/h nothing is stopped, though the counter still grows. Below that speed,
            // an emitter whose counter has passed 1 s is stopped and its counter reset, but it
            // stays assigned until the collider leaves.
            if (myRigidbody.velocity.z * 3.6f > 20)
            {
            }
            else
            {
                if (timeList[index] > 1)
                {
                    particles[index].Stop();
                    timeList[index] = 0;
                }
            }
            timeList[index] += Time.deltaTime;
        }

    }
}
