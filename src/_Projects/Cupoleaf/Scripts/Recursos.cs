/*
 * Holds the city's resource and population numbers as public fields that other scripts read and
 * change, and drives the social-opinion meter. Every frame, Update recomputes each water type's
 * share of the total and the population above capacity. AumentarSocial clamps opinion to 0..100
 * and, unless told not to, calls MedidorSocialActualizar. That method sets the meter, face and
 * colored bar for the opinion band, counts consecutive updates in each band, shows or dismisses
 * the helicopter and switches the music layers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Recursos : MonoBehaviour
{
    Casas casasScript;

    //RECURSOS  --------------------------------
    public float comidaActual;
    public float dineroActual;
    public float aguaPotableActual;
    public float aguaActual;
    public float aguaContaminadaActual;
    public float temporitaActual;
    [System.NonSerialized]
    public int viajesActual;

    /// <summary>
    /// Temporita needed for each trip, indexed by the number of trips already made.
    /// </summary>
    float[] temporitaNecesariaViajeArray = { 50, 70, 100, 120, 140, 170, 200, 240, 280, 350, 400 };

    public float temporitaNecesariaViaje
    {
        get
        {
            // Clamps to the last entry: viajesActual 3 gives 120, and 11 or more gives 400.
            int i = viajesActual;
            int arrayLength = temporitaNecesariaViajeArray.Length;
            if (i >= arrayLength)
            {
                i = arrayLength - 1;
            }

            return temporitaNecesariaViajeArray[i];
        }

    }

    public float piActuales;
    public float crisisActual;
   
    

    [HideInInspector]
    public float temporitaSiguienteTurno;
    [HideInInspector]
    public float aguaPotableSiguienteTurno;
    [HideInInspector]
    public float aguaContaminadaSiguienteTurno;
    [HideInInspector]
    public float comidaSiguienteTurno;
    [HideInInspector]
    public float dineroSiguienteTurno;
    [HideInInspector]
    public float aguaSiguienteTurno;
    [HideInInspector]
    public float aguaPotableExtraSiguienteTurno;
    [HideInInspector]
    public float piSiguienteTurno;
    [HideInInspector]
    public float agua_enNubes;

    public float poblacionActual;
    [HideInInspector]
    public float poblacionMaxima;
    public float poblacionTrabajadora;
   
    [HideInInspector]
    public float poblacionTrabajadoraSiguienteTurno;
    [HideInInspector]
    public float poblacionExceso;
    public float poblacionCientifica;

    public float poblacionOpinion;    //50=indife / 0=odio/  100=encantados

    [HideInInspector]
    public float poblacionSiguienteTurno;

    //CONSTRUCCIÓN -----------------------------
    [HideInInspector]
    public bool mejoraEnProceso;

    //UI
    [HideInInspector]
    public float porcentajeAguaPotableActual;
    [HideInInspector]
    public float porcentajeAguaActual;
    [HideInInspector]
    public float porcentajeAguaContaminadaActual;

    //INTERFAZ SOCIAL
    public Animator animMedidorSocial;

    public Image caraSocial;
    public GameObject redOn_Barra;
    public GameObject yellowOn_Barra;
    public GameObject greenOn_Barra;
    public Sprite caraFeliz;
    public Sprite caraOk;
    public Sprite caraMal;

    public GameObject helicoptero;

    //CONTADOR PARA ESFERAS COCO EVOLUTIVO
    public int contadorTurnosMedidorSocial_EnVerde;
    public int contadorTurnosMedidorSocial_EnAmarillo;
    public int contadorTurnosMedidorSocial_EnRojo;
    public int contadorTurnos_SinAsentamientos;
    [HideInInspector]
    public int multiplicadorPotable = 1;


    //.....MEJORAS.....
    public List<bool> mejoraComprada = new List<bool>();
    public List<bool> mejoraActivada = new List<bool>();


    // Start is called before the first frame update
    void Start()
    {
        casasScript = GameObject.FindGameObjectWithTag("Casas").GetComponent<Casas>();
        // Runs the meter once with a zero change so the UI matches the starting opinion; this also
        // adds one to the counter of the starting band.
        AumentarSocial(0f, true);
    }



    // Update is called once per frame
    void Update()
    {
        // The max with 1 avoids dividing by zero. With 30 raw, 10 drinkable and 10 contaminated
        // water the total is 50 and the shares are 0.6, 0.2 and 0.2; with no water at all every
        // share is 0.
        float aguaTotal = Mathf.Max(1f, aguaActual + aguaPotableActual + aguaContaminadaActual);
        porcentajeAguaActual = aguaActual / aguaTotal;

        porcentajeAguaPotableActual = aguaPotableActual / aguaTotal;

        porcentajeAguaContaminadaActual = aguaContaminadaActual / aguaTotal;

        // poblacionExceso is never negative: 120 people with room for 100 gives 20, and 90 gives
        // 0.
        if (poblacionActual > poblacionMaxima)                                                                            //EXCESO DE POBLACIÓN
        {
            poblacionExceso = poblacionActual - poblacionMaxima;
        }
        else
        {
            poblacionExceso = 0;
        }





    }
    
    
    public void AumentarSocial(float x, bool actualizarVisual = true)
    {
        // Clamped after adding, so 95 plus 10 stores 100 and 5 minus 10 stores 0.
        poblacionOpinion += x;
        if(poblacionOpinion <= 0)
        {
            poblacionOpinion = 0;
        }
        if(poblacionOpinion >= 100)
        {
            poblacionOpinion = 100;
        }

        if (actualizarVisual)
        {
            MedidorSocialActualizar();
        }

    }

    //ACTUALIZAR EL MEDIDOR SOCIAL
    public void MedidorSocialActualizar()
    {

        // Opinion 0..100 becomes the normalized time for Animator.Play. With speed 0 the meter
        // stays frozen at that point; for example, opinion 40 shows the frame 40% of the way
        // through the Medidor clip.
        float value = poblacionOpinion / 100;

        animMedidorSocial.speed = 0f;
        animMedidorSocial.Play("Medidor", 0, value);

        // Bands: up to 33 is red, above 33 and below 67 is yellow, and 67 or more is green.
        // Exactly one band matches any value in 0..100.
        if (poblacionOpinion <= 33)
        {
            caraSocial.sprite = caraMal;

            redOn_Barra.SetActive(true);
            yellowOn_Barra.SetActive(false);
            greenOn_Barra.SetActive(false);

            // Each call adds one to the current band's counter and zeroes the others, so the
            // counters hold consecutive meter updates spent in that band.
            contadorTurnosMedidorSocial_EnRojo += 1;
            contadorTurnosMedidorSocial_EnAmarillo = 0;
            contadorTurnosMedidorSocial_EnVerde = 0;

            if (!helicoptero.activeInHierarchy)
            {
                helicoptero.SetActive(true);
            }
            // Red switches the music to layer 3; yellow and green switch it back to layer 2.
            SoundManager.musicaCapa2 = false;
            SoundManager.musicaCapa3 = true;

        }
        else
        {
            if (helicoptero.activeInHierarchy)
            {
                // Outside the red band the helicopter is not disabled directly; HeliMovement is
                // told to leave through its exit flag.
                helicoptero.GetComponent<HeliMovement>().exit = true;
            }
          
        }

        if (poblacionOpinion > 33 && poblacionOpinion < 67)
        {
            caraSocial.sprite = caraOk;

            redOn_Barra.SetActive(false);
            yellowOn_Barra.SetActive(true);
            greenOn_Barra.SetActive(false);

            contadorTurnosMedidorSocial_EnAmarillo += 1;
            contadorTurnosMedidorSocial_EnRojo = 0;
            contadorTurnosMedidorSocial_EnVerde = 0;

            SoundManager.musicaCapa2 = true;
            SoundManager.musicaCapa3 = false;

        }

        if (poblacionOpinion >= 67)
        {
            caraSocial.sprite = caraFeliz;

            redOn_Barra.SetActive(false);
            yellowOn_Barra.SetActive(false);
            greenOn_Barra.SetActive(true);

            contadorTurnosMedidorSocial_EnVerde += 1;
            contadorTurnosMedidorSocial_EnAmarillo = 0;
            contadorTurnosMedidorSocial_EnRojo = 0;

            SoundManager.musicaCapa2 = true;
            SoundManager.musicaCapa3 = false;

        }
    }

}
