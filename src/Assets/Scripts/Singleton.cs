/*
 * Lazily finds the scene's T through FindObjectOfType, keeps it in a static field, and clears that
 * field when the cached instance is destroyed.
 */
using UnityEngine;

public class SingletonController<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
