/*
 * Runs the in-game options menu: opening and closing it, switching language, leaving for other
 * scenes and setting volume. Opening the menu clears the static Camara.movimientoCamara and
 * Edificios.click flags, which stops the camera and building clicks; closing the menu or loading a
 * scene sets them back. The volume sliders write decibel values to the AudioMixer and save both
 * the decibels and the slider position in PlayerPrefs. CargarVolumen replays only those saved
 * values at Start. Language changes go through the persistent Idiomas object, and then
 * MenuPrincipal is asked to refresh its texts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class Opciones : MonoBehaviour
{
    public GameObject menuOpciones;
    public GameObject fadeIn;
    public GameObject opcionesContenedor;
    public GameObject ventanaIdiomas;

    public Toggle muteToggle;

    public Slider masterSlider;
    public Slider musicaSlider;
    public Slider efectosSlider;
    public Toggle tooltips;

    public static bool opcionesAbierto;


    public AudioMixer audioMixer;
    public AudioListener aListener;


    private float masterVol;
    private float musicaVol;
    private float efectosVol;
    /// <summary>
    /// Whether the language panel is shown; AbrirVentanaIdiomas uses it to alternate between the
    /// open and close animations.
    /// </summary>
    private bool cambiarIdiomaVentana;


    private Idiomas idiomasScript;
    private MenuPrincipal menuP;


    void Start()
    {
        CargarVolumen();
    }

    private void Awake()
    {
        // Looked up only once, so both objects must already be in the loaded scene or these fields
        // stay null.
        idiomasScript = FindObjectOfType<Idiomas>();
        menuP = FindObjectOfType<MenuPrincipal>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
           
            if (menuOpciones.activeInHierarchy)
            {
                CerrarOpciones();
            }
            else
            {
                // Escape opens the menu only while building clicks are allowed, so the menu stays
                // shut while something else has taken Edificios.click away.
                if (Edificios.click && !menuOpciones.activeInHierarchy)
                {
                    AbrirOpciones();
                }
            }
        }
    }

    public void AbrirVentanaIdiomas()
    {
        if (cambiarIdiomaVentana == false)
        {
            cambiarIdiomaVentana = true;
            ventanaIdiomas.SetActive(true);
            ventanaIdiomas.GetComponent<Animator>().Play("DesplegarIdiomasMenu");
        }
        else if (cambiarIdiomaVentana == true)
        {
            // Closing plays the reverse animation state but leaves ventanaIdiomas active.
            cambiarIdiomaVentana = false;
            ventanaIdiomas.GetComponent<Animator>().Play("DesplegarIdiomasMenu 0");
        }
    }


    //Cambiar Idiomas
    public void Boton_CambiarIdioma(string codigo)
    {
        // The code is set before Textos_Idiomas because that method reads it to pick the strings;
        // MenuPrincipal refreshes last so it sees the new values.
        idiomasScript.codigoIdioma = codigo;
        idiomasScript.Textos_Idiomas();
        menuP.ActualizarTextos();
        PlayerPrefs.SetString("codigoIdioma", codigo);
    }
  
    public void Español_Boton()
    {
        idiomasScript.codigoIdioma = "es";        
        idiomasScript.Textos_Idiomas();
        menuP.ActualizarTextos();

    }

    public void Ingles_Boton()
    {
        idiomasScript.codigoIdioma = "en";      
        idiomasScript.Textos_Idiomas();
        menuP.ActualizarTextos();

    }


    public void AbrirOpciones()
    {
        menuOpciones.SetActive(true);
        Camara.movimientoCamara = false;
        Edificios.click = false;
        // Only the off state is restored from PlayerPrefs; with no saved value the toggle keeps
        // its scene setting.
        if (PlayerPrefs.GetString("tooltips") == "false")
        {
            tooltips.isOn = false;
        }

    }

    public void DesplegarOpciones()
    {
        opcionesContenedor.SetActive(true);
    }

    public void CerrarOpciones()
    {
        menuOpciones.SetActive(false);
        // Restoring these static flags is what lets the camera and building clicks work again
        // after the menu closes.
        Camara.movimientoCamara = true;
        Edificios.click = true;
        opcionesContenedor.SetActive(false);
        
      
    }

    public void CerrarJuego()
    {
        print("Cerrando Juego");
        Application.Quit();
    }


    public void VolverMenurPrincipal()
    {
        StartCoroutine(CargarEscena("MenuPrincipal"));
    }

    public void ir2020()
    {
        StartCoroutine(CargarEscena("Nivel2020"));

    }

    public void ir2050()
    {
        StartCoroutine(CargarEscena("NivelJuego"));
    }
   
    IEnumerator CargarEscena(string nombre)
    {
        fadeIn.SetActive(true);
        // Gives the fade object 0.7 seconds before the scene switches.
        yield return new WaitForSeconds(0.7f);
        // Static flags survive LoadScene, so they are reset here; without this the next scene
        // would start with the camera still frozen by AbrirOpciones.
        Camara.movimientoCamara = true;
        Edificios.click = true;
        SceneManager.LoadScene(nombre);


    }


    /*----------------------------------------
     *           CONTROL VOLUMEN
     * ---------------------------------------*/

    public void TriggerMuteAudio()
    {
        if (muteToggle.isOn == true)
        {
            // -80 dB serves as silence for the master group, and the sliders are locked so they
            // cannot override it.
            audioMixer.SetFloat("MasterVol", -80f);
            PlayerPrefs.SetInt("Mute", 1);
            masterSlider.interactable = false;
            musicaSlider.interactable = false;
            efectosSlider.interactable = false;
        }
        else if (muteToggle.isOn == false)
        {
            // Unmuting restores the saved master level if one was ever set; otherwise it uses 0
            // dB, the unattenuated level.
            if (PlayerPrefs.GetInt("CambioVolumenMaster") == 1)
            {
                audioMixer.SetFloat("MasterVol", PlayerPrefs.GetFloat("MasterVol"));
                masterSlider.value = PlayerPrefs.GetFloat("MasterSlider");
            }
            else
            {
                audioMixer.SetFloat("MasterVol", 0f);
            }

            PlayerPrefs.SetInt("Mute", 0);
            masterSlider.interactable = true;
            musicaSlider.interactable = true;
            efectosSlider.interactable = true;
        }
    }

    public void Tooltips_Toggle()
    {

        if (tooltips.isOn == true)
        {
            TutorialTooltipController.tooltipsOn = true;
            PlayerPrefs.SetString("tooltips", "true");

        }
        else
        {
            TutorialTooltipController.tooltipsOn = false;

            PlayerPrefs.SetString("tooltips", "false");
        }
    }

    public void VolumenMaster(float volumen)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1
        // gives -20 dB. The mixer value is read back and saved with the raw slider position for
        // CargarVolumen and TriggerMuteAudio.
        audioMixer.SetFloat("MasterVol", Mathf.Log10(volumen) * 20);
        audioMixer.GetFloat("MasterVol", out masterVol);
        PlayerPrefs.SetFloat("MasterVol", masterVol);
        PlayerPrefs.SetFloat("MasterSlider", volumen);
        PlayerPrefs.SetInt("CambioVolumen", 1);
        // Marks that a saved master level exists, so loading and unmuting use it instead of the
        // defaults.
        PlayerPrefs.SetInt("CambioVolumenMaster", 1);
    }

    public void VolumenMusica(float volumen)
    {
        audioMixer.SetFloat("MusicaVol", Mathf.Log10(volumen) * 20);
        audioMixer.GetFloat("MusicaVol", out masterVol);
        PlayerPrefs.SetFloat("MusicaVol", masterVol);
        PlayerPrefs.SetFloat("MusicaSlider", volumen);
        PlayerPrefs.SetInt("CambioVolumen", 1);
        PlayerPrefs.SetInt("CambioMusica", 1);


    }

    public void VolumenEfectos(float volumen)
    {
        audioMixer.SetFloat("EfectosVol", Mathf.Log10(volumen) * 20);
        audioMixer.GetFloat("EfectosVol", out masterVol);
        PlayerPrefs.SetFloat("EfectosVol", masterVol);
        PlayerPrefs.SetFloat("EfectosSlider", volumen);
        PlayerPrefs.SetInt("CambioVolumen", 1);
        PlayerPrefs.SetInt("CambioEfecto", 1);


    }

    void CargarVolumen()
    {
        // Each group is applied only if its flag is set, so a group that was never saved keeps the
        // mixer's own setting.
        if (PlayerPrefs.GetInt("CambioVolumenMaster") == 1)
        {
            audioMixer.SetFloat("MasterVol", PlayerPrefs.GetFloat("MasterVol"));
            masterSlider.value = PlayerPrefs.GetFloat("MasterSlider");
        }

        if (PlayerPrefs.GetInt("CambioMusica") == 1)
        {
            audioMixer.SetFloat("MusicaVol", PlayerPrefs.GetFloat("MusicaVol"));
            musicaSlider.value = PlayerPrefs.GetFloat("MusicaSlider");

        }

        if (PlayerPrefs.GetInt("CambioEfecto") == 1)
        {
            audioMixer.SetFloat("EfectosVol", PlayerPrefs.GetFloat("EfectosVol"));
            efectosSlider.value = PlayerPrefs.GetFloat("EfectosSlider");

        }

        // Applied after the master level so that a saved mute overrides it.
        if (PlayerPrefs.GetInt("Mute") == 1)
        {
            muteToggle.isOn = true;
            audioMixer.SetFloat("MasterVol", -80f);
            masterSlider.interactable = false;
            musicaSlider.interactable = false;
            efectosSlider.interactable = false;
        }
    }

}
