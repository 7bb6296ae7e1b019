/*
 * Drives the main menu. On start it hides Continue when no save flag is stored, and fills every
 * label from the Idiomas string table; UI buttons then call its public methods. A new game takes
 * two steps: NuevaPartida_Boton opens the difficulty window, where SeleccionarDificultad records a
 * choice, and then NuevaPartida wipes saved progress while keeping audio and language settings.
 * Scene changes go through the CargarEscena coroutine, which shows a fade object and loads after
 * one second. The options panel is an Animator bool toggled by Opciones_Boton, and other buttons
 * close it through that same method when it is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;



public class MenuPrincipal : MonoBehaviour
{
    public GameObject botonContinuar;
    public GameObject animFade;

    public TextMeshProUGUI continuarText;
    public TextMeshProUGUI nuevaText;
    public TextMeshProUGUI opcionesText;
    public TextMeshProUGUI creditosText;
    public TextMeshProUGUI salirText;

    public TextMeshProUGUI opcionesTituloText;
    public TextMeshProUGUI cambiarIdioma_Text;
    public Text mute_Text;

    public TextMeshProUGUI master_Text;
    public TextMeshProUGUI musica_Text;
    public TextMeshProUGUI efectos_Text;

    public TextMeshProUGUI tituloDificultad;

    public TextMeshProUGUI dificultad1_Nombre;
    public TextMeshProUGUI dificultad1_Texto;
    public TextMeshProUGUI dificultad2_Nombre;
    public TextMeshProUGUI dificultad2_Texto;
    public TextMeshProUGUI dificultad3_Nombre;
    public TextMeshProUGUI dificultad3_Texto;

    public GameObject botonDificultad_Seleccionada;
    /// <summary>
    /// Difficulty written by NuevaPartida; it stays 1 if the player never picks one, and
    /// Volver_Dificultad does not reset it.
    /// </summary>
    public int dificultadSeleccionada = 1;
    public Image Marca_Seleccinado;
    public TextMeshProUGUI volver_Texto;
    public TextMeshProUGUI play_Texto;

    public TextMeshProUGUI privacyText;

    public AudioSource aS;
    public AudioClip okClick;
    public AudioClip mouseOverClip;

    /// <summary>
    /// Debounce flag for Opciones_Boton, false for 0.5 seconds after each toggle.
    /// </summary>
    private bool boton = true;
    int dataGuardada;

    public GameObject ventanaAudio;
    public GameObject ventanaCreditos;
    public GameObject ventanaDificultad;
    public Animator animVentana;

    public GameObject FondoCerrarOpcion;

    public Button botonDificil;

    void Start()
    {
        // GetInt returns 0 when the key was never written, so a fresh install also hides Continue.
        dataGuardada = PlayerPrefs.GetInt("dataGuardada");

        if(dataGuardada == 0)
        {
            botonContinuar.SetActive(false);
        }

        ActualizarTextos();
    }

    void Update()
    {

    }

    public void SeleccionarDificultad( int dificultad)
    {
        dificultadSeleccionada = dificultad;
        print("Dificultad Seleccionada : " + dificultadSeleccionada);
        // Places the marker over the button just clicked, read from the EventSystem's current
        // selection, so this works as a UI button event rather than as a plain call from code.
        Marca_Seleccinado.transform.position = EventSystem. current.currentSelectedGameObject.transform.position;
        Marca_Seleccinado.gameObject.SetActive(true);

        botonDificultad_Seleccionada = EventSystem.current.currentSelectedGameObject;
    }

    public void Volver_Dificultad()
    {
        // Only the marker and window are hidden; dificultadSeleccionada keeps the last pick, so
        // pressing play later without choosing reuses it.
        Marca_Seleccinado.gameObject.SetActive(false);
        ventanaDificultad.SetActive(false);
    }


    public void Continuar_Boton()
    {
        StartCoroutine(CargarEscena("NivelJuego"));
        FadeMusica.fade = false;
        // Closes the options panel only if it is open; Opciones_Boton toggles, so an unconditional
        // call would open a closed panel.
        if (animVentana.GetBool("Anim"))
        {         
            Opciones_Boton();
        }
    }

    public void NuevaPartida()
    {
        // guardar ajustes
        int mutePrev = PlayerPrefs.GetInt("Mute");
        int cambioMusicaPrev = PlayerPrefs.GetInt("CambioMusica");
        int cambioEfectoPrev = PlayerPrefs.GetInt("CambioEfecto");
        int cambioVolumenPrev = PlayerPrefs.GetInt("CambioVolumen");
        int cambioMasterPrev = PlayerPrefs.GetInt("CambioVolumenMaster");
        float masterVolPrev = PlayerPrefs.GetFloat("MasterVol");
        float masterSliderPrev = PlayerPrefs.GetFloat("MasterSlider");
        float musicaVolPrev = PlayerPrefs.GetFloat("MusicaVol");
        float musicaSliderPrev = PlayerPrefs.GetFloat("MusicaSlider");
        float efectosVolPrev = PlayerPrefs.GetFloat("EfectosVol");
        float efectosSliderPrev = PlayerPrefs.GetFloat("EfectosSlider");
        string codigoIdiomaPrev = PlayerPrefs.GetString("codigoIdioma");
        int terminadoPrev = PlayerPrefs.GetInt("juegoTerminado");

        PlayerPrefs.DeleteAll();

        GameController.tutorialProgreso = 0;

        // The coroutine waits one second before loading, so the PlayerPrefs writes below complete
        // before the scene changes.
        StartCoroutine(CargarEscena("IntroComic"));
        FadeMusica.fade = false;

        PlayerPrefs.SetInt("Mute", mutePrev);
        PlayerPrefs.SetInt("CambioMusica", cambioMusicaPrev);
        PlayerPrefs.SetInt("CambioEfecto", cambioEfectoPrev);
        PlayerPrefs.SetInt("CambioVolumen", cambioVolumenPrev);
        PlayerPrefs.SetInt("CambioVolumenMaster", cambioMasterPrev);
        PlayerPrefs.SetFloat("MasterVol", masterVolPrev);
        PlayerPrefs.SetFloat("MasterSlider", masterSliderPrev);
        PlayerPrefs.SetFloat("MusicaVol", musicaVolPrev);
        PlayerPrefs.SetFloat("MusicaSlider", musicaSliderPrev);
        PlayerPrefs.SetFloat("EfectosVol", efectosVolPrev);
        PlayerPrefs.SetFloat("EfectosSlider", efectosSliderPrev);
        PlayerPrefs.SetString("codigoIdioma", codigoIdiomaPrev);

        GameController.viajeTemporal = false;
        GameController.ciudadEcologica = false;

        print("Iniciando partida en dificultad: " + dificultadSeleccionada);
        // Written after DeleteAll, so the chosen difficulty is not erased and is available under
        // the key dificultad.
        PlayerPrefs.SetInt("dificultad", dificultadSeleccionada);

        // Restored last, so the finished-game flag outlives starting a new game.
        PlayerPrefs.SetInt("juegoTerminado", terminadoPrev);
    }

    public void NuevaPartida_Boton()
    {
        // Only opens the difficulty window; the game starts when NuevaPartida is called.
        ventanaDificultad.SetActive(true);
        if (animVentana.GetBool("Anim"))
        {
            Opciones_Boton();
        }

    }

    public void ActualizarTextos()
    {
        // Each label is looked up in Idiomas.keysJSON and cast to string; the method is public, so
        // it can run again to relabel the menu.
        continuarText.text = (string)Idiomas.keysJSON["continuarText"];
        nuevaText.text = (string)Idiomas.keysJSON["nuevaText"];
        opcionesText.text = (string)Idiomas.keysJSON["opcionesText"];
        creditosText.text = (string)Idiomas.keysJSON["creditosText"];
        salirText.text = (string)Idiomas.keysJSON["salirText"];

        opcionesTituloText.text = (string)Idiomas.keysJSON["opcionesText"];
        cambiarIdioma_Text.text = (string)Idiomas.keysJSON["cambiarIdioma"];
        mute_Text.text = (string)Idiomas.keysJSON["mute"];

        master_Text.text = (string)Idiomas.keysJSON["master"];
        musica_Text.text = (string)Idiomas.keysJSON["musica"];
        efectos_Text.text = (string)Idiomas.keysJSON["efectos"];

        tituloDificultad.text = (string)Idiomas.keysJSON["dificultad_Titulo"];

        dificultad1_Nombre.text = (string)Idiomas.keysJSON["dificultad1_Nombre"];
        dificultad1_Texto.text = (string)Idiomas.keysJSON["dificultad1_Descripcion"];
        dificultad2_Nombre.text = (string)Idiomas.keysJSON["dificultad2_Nombre"];
        dificultad2_Texto.text = (string)Idiomas.keysJSON["dificultad2_Descripcion"];
        dificultad3_Nombre.text = (string)Idiomas.keysJSON["dificultad3_Nombre"];
        dificultad3_Texto.text = (string)Idiomas.keysJSON["dificultad3_Descripcion"];

        volver_Texto.text = (string)Idiomas.keysJSON["volver"];
        play_Texto.text = (string)Idiomas.keysJSON["play"];

        privacyText.text = (string)Idiomas.keysJSON["privacy"];

        // Hard difficulty stays locked until the game has been finished once: the button is
        // disabled and its description is replaced with the locked text. Nothing in this method
        // re-enables it.
        if (!GameController.juegoTerminadoUnaVez)
        {
            botonDificil.interactable = false;
            dificultad3_Texto.text = (string)Idiomas.keysJSON["dificultad3_Bloqueo"];
        }


    }

    public void Opciones_Boton()
    {
        if (boton)
        {
            boton = false;
            // The Animator bool Anim is the panel's open state; FondoCerrarOpcion is shown only
            // while it is true.
            bool anim = animVentana.GetBool("Anim");
            anim = !anim ;
            animVentana.SetBool("Anim", anim );
            FondoCerrarOpcion.SetActive(anim);
            // Invoke finds Boton by name, so renaming that method stops the re-enable. Clicks
            // within 0.5 seconds, including closing calls from other buttons, are ignored.
            Invoke("Boton", 0.5f);
        }
    }
    void Boton()
    {
        boton = true;
    }

    public void Creditos_Boton()
    {
        // Toggles the credits window based on whether it is currently active.
        if (ventanaCreditos.activeInHierarchy)
        {
            ventanaCreditos.SetActive(false);
        }
        else
        {
            ventanaCreditos.SetActive(true);
        }

        if (animVentana.GetBool("Anim"))
        {
            Opciones_Boton();
        }
    }

    public void TotemBoton_URL()
    {
        Application.OpenURL("https://www.instagram.com/sample.studio/");
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("https://studio.example/privacy");
    }
    public void Cerrar_Boton()
    {
        print("Cerrando Juego");
        Application.Quit();
    }

    IEnumerator CargarEscena(string nombre)
    {
        animFade.SetActive(true);
        // WaitForSeconds counts scaled time, giving the fade object one second to play before the
        // load.
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(nombre);
    }

    public void PlayMouseOver()
    {
        print("OVER");
        // Volume is forced to 1 before each one-shot, overwriting any other setting on aS;
        // PlayOneShot lets clips overlap.
        aS.volume = 1;
        aS.PlayOneShot(mouseOverClip);
    }

    public void PlayClick()
    {
        aS.volume = 1;
        aS.PlayOneShot(okClick);
    }
}
