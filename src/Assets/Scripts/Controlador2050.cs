/*
 * Declares a component whose lifecycle methods and Activar_Ecologico have empty bodies.
 */
using UnityEngine;

public class Controlador2050 : MonoBehaviour
{
    void Awake()
    {
        
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Activar_Ecologico()
    {

    }
}
