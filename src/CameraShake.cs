/*
 * Jitters this object's position around where it sat at Start for a set time whenever Play is
 * called. If the Health found at Awake reports death once that time is up, the jitter continues
 * until two seconds in total have passed, and then the position snaps back.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private float shakeDuration = 1f;
    [SerializeField]
    private float shakeMagnitude = 0.5f;

    private Vector3 initialPosition;

    private Health health;

    private void Awake()
    {
        health = FindObjectOfType<Health>();
    }

    private void Start()
    {
        initialPosition = transform.position;
        
    }
    public void Play()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        float elapsedTime = 0f;
        float dieShakeDuration = 2f;
        while (elapsedTime < shakeDuration)
        {
            transform.position = initialPosition + (Vector3)Random.insideUnitCircle * shakeMagnitude;
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The death extension reuses elapsedTime, so it adds only the remainder. With
        // shakeDuration 1, that is roughly one more second of shaking.
        if (!health.IsAlive())
        {
            while (elapsedTime < dieShakeDuration)
            {
                transform.position = initialPosition + (Vector3)Random.insideUnitCircle * shakeMagnitude;
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        transform.position = initialPosition;
    }
}
