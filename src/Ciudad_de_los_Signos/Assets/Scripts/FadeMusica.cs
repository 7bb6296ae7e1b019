using UnityEngine;

public class FadeMusica : MonoBehaviour
{
    public static bool fade = true; //variable para permitir que se realice el fade

    public AudioSource musicaSource; //la musica

    public float volumenMaximo; //el maximo

   

    private float volumen; //setear el maximo minimo

    

    private void Awake()
    {
        // fade is static and shared by all instances; each Awake resets it to fade in.
        fade = true;
    }

    void Start()
    {

    }

    void Update()
    {
        // volumen runs 0..1: fade-in takes 2 s, fade-out 1 s. Volume is set before the step, so it
        // lags one frame.
        musicaSource.volume = Mathf.Lerp(0, volumenMaximo, volumen);
        if (fade) //entrada
        {
            volumen += 0.5f * Time.deltaTime;
        }
        else //salida
        {
            volumen -= 1f * Time.deltaTime;
        }


        volumen = Mathf.Clamp01(volumen);

    }
}
