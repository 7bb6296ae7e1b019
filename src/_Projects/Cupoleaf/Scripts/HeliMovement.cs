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
    bool llego;

    //Entra con su sonido de llegada y, al llegar, suena el helicoptero
    void OnEnable()
    {
        exit = false;
        llego = false;
        transform.position = posicionFuera;
        SoundManager.SonidoHelicopteroIntro_Play();
    }

    void Update()
    {
        Vector3 destino = exit ? posicionFuera : posicionDentro;
        transform.position = Vector3.MoveTowards(transform.position, destino, velocidad * Time.deltaTime);

        if (!exit && !llego && transform.position == posicionDentro)
        {
            llego = true;
            SoundManager.SonidoHelicoptero_Play();
        }

        if (exit && transform.position == posicionFuera)
        {
            exit = false;
            gameObject.SetActive(false);
        }
    }
}
