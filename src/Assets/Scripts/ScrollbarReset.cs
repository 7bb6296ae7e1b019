/*
 * Caches this object's Scrollbar in Awake and sets its value to 0 whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarReset : MonoBehaviour {

    private Scrollbar scrollbar;

    void Awake()
    {
        scrollbar = gameObject.transform.GetComponent<Scrollbar>();
    }

    void OnEnable()
    {
        scrollbar.value = 0.0f;
    }
}
