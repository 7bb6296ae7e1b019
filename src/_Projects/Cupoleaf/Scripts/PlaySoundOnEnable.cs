/*
 * Calls SoundManager.PlayWoopAreas every time its object is enabled.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        SoundManager.PlayWoopAreas();
    }
}
