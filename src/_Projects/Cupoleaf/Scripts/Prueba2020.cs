using UnityEngine;
using UnityEngine.SceneManagement;

public class Prueba2020 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Loads NivelJuego directly, without the fade used by Opciones.
    /// </summary>
    public void botonRegresar()
    {
        SceneManager.LoadScene("NivelJuego");
    }
}
