/*
 * Runs as a coroutine that offsets the local x and y by random amounts up to the magnitude each
 * frame until the duration passes, then puts the object back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public IEnumerator Shake(float duration, float magnitude)
    {
        // The position is captured once, so offsets never build up and the final restore is exact.
        Vector3 originalPos = transform.localPosition;

        float elapsed = 0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;

        }

        transform.localPosition = originalPos;

    }

}
