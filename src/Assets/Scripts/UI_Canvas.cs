/*
 * Runs the city HUD. It writes current resources and the water glass, and shows next-turn changes
 * after calling Turnos.SumasTurno. It also handles the pass-turn button, which becomes a skip
 * button for a timed window, the loss alerts and window, skipping the tutorial, the delayed
 * city-changes window and the trip to the 2050 scene. Dependencies are found by tag in Start, so
 * every public method that touches them needs Start to have run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UI_Canvas : MonoBehaviour
{
    Recursos recursosScript;
    Turnos turnosScript;
    ObjetivosManager objetivosScript;
    Dialogos dialogosScript;
    SaveData saveData;

    [Header("Recursos actuales")]
    public TextMeshProUGUI dinero_Text;
    public TextMeshProUGUI comida_Text;
    public TextMeshProUGUI aguaPotable_Text;
    public TextMeshProUGUI agua_Text;
    public TextMeshProUGUI aguaContaminada_Text;
    public TextMeshProUGUI poblacion_Text;
    //PI en 2020, temporita en 2050
    public TextMeshProUGUI temporitaPuntos_Text;
    public VasoAguaUI vasoAgua;

    [Header("Cambio de recursos el siguiente turno")]
    public TextMeshProUGUI dineroSiguiente_Text;
    public TextMeshProUGUI comidaSiguiente_Text;
    public TextMeshProUGUI aguaPotableSiguiente_Text;
    public TextMeshProUGUI aguaSiguiente_Text;
    public TextMeshProUGUI aguaContaminadaSiguiente_Text;
    public TextMeshProUGUI temporitaPuntosSiguiente_Text;

    [Header("Animaciones de los iconos")]
    public Animator dinero_Anim;
    public Animator comida_Anim;
    public Animator aguaPotable_Anim;
    public Animator temporitaPuntos_Anim;

    [Header("Boton pasar turno / skip de particulas")]
    public GameObject iconoSkip;
    //Lo que tardan en llegar las particulas del turno (la ultima sale a los 10 segundos)
    public float duracionSkip = 11f;
    [HideInInspector]
    public bool botonPasarTurno_Skip;
    /// <summary>
    /// Handle of the running FinSkip timer, or null when no skip window is open.
    /// </summary>
    Coroutine corrutinaSkip;

    [Header("Alertas y derrota")]
    public GameObject alertaAgua;
    public TextMeshProUGUI alertaAgua_Text;
    public GameObject alertaSocial;
    public TextMeshProUGUI alertaSocial_Text;
    public GameObject ventanaPerder;
    public TextMeshProUGUI textoPerder;
    public Image imagenPerder;
    public Sprite spriteAguaPerder;
    public Sprite spriteSocialPerder;
    public TextMeshProUGUI botonPerder_Text;

    [Header("Saltar tutorial")]
    public GameObject ventanaSaltarTutorial;
    public TextMeshProUGUI saltarTutorial_Text;
    public TextMeshProUGUI botonSaltarTutorial_Text;
    public TextMeshProUGUI botonCerrarSaltarTutorial_Text;

    [Header("Ventanas y botones")]
    public GameObject botonMejorasLabs;
    public GameObject ventanaCambiosCiudad;
    /// <summary>
    /// Handle of the pending AbrirCambiosCiudadCorrutina, or null when nothing is waiting.
    /// </summary>
    Coroutine corrutinaCambiosCiudad;

    void Start()
    {
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        turnosScript = GameObject.FindGameObjectWithTag("Turnos").GetComponent<Turnos>();
        objetivosScript = GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>();
        dialogosScript = GameObject.FindGameObjectWithTag("Dialogos").GetComponent<Dialogos>();
        saveData = FindObjectOfType<SaveData>();

        vasoAgua.SetEnabled(true);
        ActualizarRecursosText();
        // Runs one second after Start, because it calls Turnos.SumasTurno before reading the
        // next-turn values.
        Invoke(nameof(ActualizarInformacionExtra), 1f);

        if (PlayerPrefs.GetInt("labs") == 1)
        {
            ActivarBoton_MejorasLabs(true);
        }
        // The pending city-changes window opens after one second in every level except Nivel2020.
        if (PlayerPrefs.GetInt("cambiosCiudad") == 1 && GameController.escenaActual.name != "Nivel2020")
        {
            AbrirCambiosCiudad_Ventana(1);
        }
    }

    #region Recursos
    public void ActualizarRecursosText()
    {
        dinero_Text.text = recursosScript.dineroActual.ToString();
        comida_Text.text = recursosScript.comidaActual.ToString();
        aguaPotable_Text.text = recursosScript.aguaPotableActual.ToString();
        agua_Text.text = recursosScript.aguaActual.ToString();
        aguaContaminada_Text.text = recursosScript.aguaContaminadaActual.ToString();
        poblacion_Text.text = recursosScript.poblacionActual.ToString();
        // The same icon shows PI in Nivel2020 and temporita in every other scene.
        if (GameController.escenaActual.name == "Nivel2020")
        {
            temporitaPuntos_Text.text = recursosScript.piActuales.ToString();
        }
        else
        {
            temporitaPuntos_Text.text = recursosScript.temporitaActual.ToString();
        }

        // The floor of 1 keeps the division from being by zero when there is no water at all. With
        // clean 8000, drinkable 2000 and contaminated 1500, the total is 11500, so the glass gets
        // about 0.13 contaminated and 0.70 clean.
        float aguaTotal = Mathf.Max(1f, recursosScript.aguaActual + recursosScript.aguaPotableActual + recursosScript.aguaContaminadaActual);
        vasoAgua.Actualizar(recursosScript.aguaContaminadaActual / aguaTotal, recursosScript.aguaActual / aguaTotal);
    }

    public void ActualizarInformacionExtra()
    {
        // SumasTurno must fill the SiguienteTurno values first, or the texts below would show
        // stale numbers.
        turnosScript.SumasTurno();
        dineroSiguiente_Text.text = TextoCambio(recursosScript.dineroSiguienteTurno);
        comidaSiguiente_Text.text = TextoCambio(recursosScript.comidaSiguienteTurno);
        aguaPotableSiguiente_Text.text = TextoCambio(recursosScript.aguaPotableSiguienteTurno);
        aguaSiguiente_Text.text = TextoCambio(recursosScript.aguaSiguienteTurno);
        aguaContaminadaSiguiente_Text.text = TextoCambio(recursosScript.aguaContaminadaSiguienteTurno);
        if (GameController.escenaActual.name == "Nivel2020")
        {
            temporitaPuntosSiguiente_Text.text = TextoCambio(recursosScript.piSiguienteTurno);
        }
        else
        {
            temporitaPuntosSiguiente_Text.text = TextoCambio(recursosScript.temporitaSiguienteTurno);
        }
    }

    string TextoCambio(float cambio)
    {
        // Zero counts as a gain and shows as a green "+0". Negative values need no added sign,
        // because ToString already writes the minus.
        if (cambio >= 0)
        {
            // The color tags are TextMeshPro rich text, so they only work on rich-text labels.
            return "<color=green>+" + cambio.ToString() + "</color>";
        }
        return "<color=red>" + cambio.ToString() + "</color>";
    }

    public void ActivarAnimacion_Dinero()
    {
        // Normalized time 0 on layer 0 restarts the clip from the beginning, even if it is already
        // playing.
        dinero_Anim.Play("Activar", 0, 0);
    }
    public void ActivarAnimacion_Comida()
    {
        comida_Anim.Play("Activar", 0, 0);
    }
    public void ActivarAnimacion_AguaPotable()
    {
        aguaPotable_Anim.Play("Activar", 0, 0);
    }
    public void ActivarAnimacion_TemporitaPuntos()
    {
        temporitaPuntos_Anim.Play("Activar", 0, 0);
    }
    #endregion

    #region Pasar turno
    //Boton de pasar turno: mientras vuelan las particulas del turno hace skip
    public void BotonPasarTurno()
    {
        // During the skip window, a press stops the particles and applies the turn's resources at
        // once. No new turn is calculated.
        if (botonPasarTurno_Skip)
        {
            turnosScript.Detener_ActivarParticulas();
            turnosScript.SkipRecursos();
            DetenerSkip();
            return;
        }
        SoundManager.BotonPasarTurno_Play();
        turnosScript.PasarTurnoCalculo();
    }

    public void Activar_Boton_Skip()
    {
        // Stopping any earlier timer first means an old coroutine cannot close this new window
        // early.
        DetenerSkip();
        botonPasarTurno_Skip = true;
        iconoSkip.SetActive(true);
        corrutinaSkip = StartCoroutine(FinSkip());
    }

    IEnumerator FinSkip()
    {
        yield return new WaitForSeconds(duracionSkip);
        // The handle is cleared before DetenerSkip, so DetenerSkip does not try to stop the
        // coroutine that is calling it.
        corrutinaSkip = null;
        DetenerSkip();
    }

    /// <summary>
    /// Safe to call at any time: with no timer running, it only resets the flag and hides the icon.
    /// </summary>
    public void DetenerSkip()
    {
        if (corrutinaSkip != null)
        {
            StopCoroutine(corrutinaSkip);
            corrutinaSkip = null;
        }
        botonPasarTurno_Skip = false;
        iconoSkip.SetActive(false);
    }
    #endregion

    #region Alertas y Perder
    // 0 : agua, 1 : opinion
    public void Abrir_PerderAlerta(int alerta)
    {
        // Any value other than 0 or 1 opens nothing.
        if (alerta == 0)
        {
            // The JSON value is cast to string, so a missing or non-string key fails here.
            alertaAgua_Text.text = (string)Idiomas.keysJSON["alertaAgua"];
            alertaAgua.SetActive(true);
        }
        if (alerta == 1)
        {
            alertaSocial_Text.text = (string)Idiomas.keysJSON["alertaSocial"];
            alertaSocial.SetActive(true);
        }
    }

    public void ActivarAnimacion_Perder()
    {
        // The window's button label is set each time it opens, in the language that is loaded at
        // that moment.
        botonPerder_Text.text = (string)Idiomas.keysJSON["menuPrincipal"];
        ventanaPerder.SetActive(true);
    }

    public void Perder_VolverMenu()
    {
        SceneManager.LoadScene("MenuPrincipal");
    }
    #endregion

    #region Tutorial
    public void ActivarVentanaSaltarTutorial()
    {
        saltarTutorial_Text.text = (string)Idiomas.keysJSON["saltarTutorialDesc"];
        botonSaltarTutorial_Text.text = (string)Idiomas.keysJSON["saltarTutorial"];
        botonCerrarSaltarTutorial_Text.text = (string)Idiomas.keysJSON["volver"];
        ventanaSaltarTutorial.SetActive(true);
    }

    //Termina el tutorial como Turnos cuando se completa el objetivo 7
    public void SaltarTutorial()
    {
        // Objectives 3 to 7 inclusive are closed only if they are still active, so ones already
        // finished are not closed twice.
        for (int i = 3; i <= 7; i++)
        {
            if (objetivosScript.checkActivo(i))
            {
                objetivosScript.TerminarObjetivoActivo(i, 0);
            }
        }
        GameController.tutorialProgreso++;
        dialogosScript.ActivarAsistente(5, 2);
        // A later segment is kept. Only segment 0 moves forward to 1.
        if (GameController.SegmentoActual == 0)
            GameController.SegmentoActual = 1;
        PlayerPrefs.SetInt("segmento", GameController.SegmentoActual);
        GameController.tutorial = false;
        // The PlayerPrefs values make the skip last beyond this scene, while the GameController
        // fields change the current run.
        PlayerPrefs.SetInt("tutorial", 1);
        CerrarVentanaSaltarTutorial();
    }

    public void CerrarVentanaSaltarTutorial()
    {
        ventanaSaltarTutorial.SetActive(false);
    }

    //Ver el comentario de AlcaldiaAwake: la ficha de la alcaldia se abre cuando termino el tutorial
    public void Actualizar_AbrirAlcaldia()
    {
        if (!GameController.tutorial)
        {
            // With no tooltip controller instance, the null-conditional call does nothing.
            SingletonController<TutorialTooltipController>.Instance?.Show("Area_Alcaldia");
        }
    }
    #endregion

    #region Ventanas
    public void ActivarBoton_MejorasLabs(bool activar)
    {
        botonMejorasLabs.SetActive(activar);
    }

    public void AbrirCambiosCiudad_Ventana(int tiempo)
    {
        // Cancelling first means only one timer is ever waiting, and the window stays hidden until
        // the new delay ends.
        SkipCambiosCiudad_Ventana();
        corrutinaCambiosCiudad = StartCoroutine(AbrirCambiosCiudadCorrutina(tiempo));
    }

    IEnumerator AbrirCambiosCiudadCorrutina(int tiempo)
    {
        // The delay is a whole number of seconds. Start passes 1.
        yield return new WaitForSeconds(tiempo);
        corrutinaCambiosCiudad = null;
        ventanaCambiosCiudad.SetActive(true);
    }

    //Esconde la ventana (sin aceptarla) mientras hay un dialogo
    public void SkipCambiosCiudad_Ventana()
    {
        if (corrutinaCambiosCiudad != null)
        {
            StopCoroutine(corrutinaCambiosCiudad);
            corrutinaCambiosCiudad = null;
        }
        ventanaCambiosCiudad.SetActive(false);
    }

    //Boton de aceptar de VentanaCambiosCiudad
    public void AceptarCambiosCiudad_Ventana()
    {
        ventanaCambiosCiudad.SetActive(false);
        // In Nivel2020 the flags stay set, so the window can open again when a later scene starts.
        if (GameController.escenaActual.name != "Nivel2020")
        {
            PlayerPrefs.SetInt("cambiosCiudad", 0);
            PlayerPrefs.SetInt("cambiosCiudadPotable", 0);
            PlayerPrefs.SetInt("cambiosCiudadContaminada", 0);
        }
    }
    #endregion

    #region Viaje temporal
    //Turnos2020 lo llama al terminar los 10 turnos
    public void ir2050()
    {
        // The 2020 state is saved before objective 13 is closed and before the scene changes.
        saveData.Guardar2020();
        if (objetivosScript.checkActivo(13))
        {
            objetivosScript.TerminarObjetivoActivo(13, 0);
        }
        GameController.viajeTemporal = true;
        SoundManager.ViajeTiempo_In_Play();
        StartCoroutine(CargarEscena("NivelJuego"));
    }

    //Deja terminar las corrutinas de los objetivos antes de cambiar de escena
    IEnumerator CargarEscena(string nombre)
    {
        // The half-second wait also lets the time-travel sound start before NivelJuego loads.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(nombre);
    }
    #endregion
}
