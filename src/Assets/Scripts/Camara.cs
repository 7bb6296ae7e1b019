/*
 * Moves the camera sideways in response to the arrow keys or A/D while the static movimientoCamara
 * flag allows it, clamping x between the two limits. Update records whether a key was held this
 * frame, and the public move methods can also be called from elsewhere.
 */
using UnityEngine;

public class Camara : MonoBehaviour
{
    //Se apaga mientras hay una ventana abierta (Edificios, Mejoras, Dialogos, Opciones...)
    public static bool movimientoCamara = true;

    [Header("Movimiento")]
    public float velocidad = 5f;

    [Header("Limites en X")]
    public float limiteIzquierdo = -10f;
    public float limiteDerecho = 10f;

    [HideInInspector]
    public bool teclasPresionadas;
    [HideInInspector]
    public bool mouseOver;

    void Update()
    {
        // Cleared before the early return, so the flag stays false for the whole time movement is
        // switched off.
        teclasPresionadas = false;
        if (!movimientoCamara)
        {
            return;
        }

        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            teclasPresionadas = true;
            MoverDerecha();
        }
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            teclasPresionadas = true;
            MoverIzquierda();
        }
    }

    public void MoverDerecha()
    {
        Mover(velocidad * Time.deltaTime);
    }

    public void MoverIzquierda()
    {
        Mover(-velocidad * Time.deltaTime);
    }

    void Mover(float distancia)
    {
        // Checked again here because MoverDerecha and MoverIzquierda are public and can be called
        // from outside Update.
        if (!movimientoCamara)
        {
            return;
        }
        Vector3 posicion = transform.position;
        // With x = 9.9, velocidad 5 and a deltaTime of 0.05, the target is 10.15, which the clamp
        // holds at 10.
        posicion.x = Mathf.Clamp(posicion.x + distancia, limiteIzquierdo, limiteDerecho);
        transform.position = posicion;
    }
}
