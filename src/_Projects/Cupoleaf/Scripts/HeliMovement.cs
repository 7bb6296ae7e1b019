using UnityEngine;

public class HeliMovement : MonoBehaviour
{
    [Header("Vuelo del helicoptero (opinion baja)")]
    public Vector3 posicionFuera;
    public Vector3 posicionDentro;
    public float velocidad = 3f;

    //Recursos lo pone cuando la opinion vuelve a subir: sale volando y se apaga
    [HideInInspector]
    public bool exit;

    //Entra desde fuera con su sonido de entrada
    void OnEnable()
    {
        exit = false;
        transform.position = posicionFuera;
        SoundManager.SonidoHelicopteroIntro_Play();
    }

    void Update()
    {
        Vector3 destino = exit ? posicionFuera : posicionDentro;
        bool llegando = !exit && transform.position != posicionDentro;
        transform.position = Vector3.MoveTowards(transform.position, destino, velocidad * Time.deltaTime);

        //Al llegar, suena el helicoptero
        if (llegando && transform.position == posicionDentro)
            SoundManager.SonidoHelicoptero_Play();

        if (exit && transform.position == posicionFuera)
        {
            exit = false;
            gameObject.SetActive(false);
        }
    }
}
