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

    void OnEnable()
    {
        exit = false;
        transform.position = posicionFuera;
    }

    void Update()
    {
        Vector3 destino = exit ? posicionFuera : posicionDentro;
        transform.position = Vector3.MoveTowards(transform.position, destino, velocidad * Time.deltaTime);

        if (exit && transform.position == posicionFuera)
        {
            exit = false;
            gameObject.SetActive(false);
        }
    }
}
