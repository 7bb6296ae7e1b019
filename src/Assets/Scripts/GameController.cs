/*
 * Holds game-wide state in static members: the current year, taken from the scene name, plus
 * difficulty multipliers and progress flags, several of them read from or written to PlayerPrefs
 * on each access. The component's only per-scene job is to load the save one frame after Start,
 * choosing the load method by scene name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    //ESCENA Y AÑO
    public static Scene escenaActual => SceneManager.GetActiveScene();
    /// <summary>
    /// Any scene not named "Nivel2020" counts as 2050, including scenes other than the city.
    /// </summary>
    public static AnioTipo AnioActual => escenaActual.name == "Nivel2020" ? AnioTipo.Anio2020 : AnioTipo.Anio2050;

    //DIFICULTAD (la elige MenuPrincipal: 0 facil, 1 normal, 2 dificil)
    public static int dificultad => PlayerPrefs.GetInt("dificultad");
    //Multiplican el gasto de los edificios en su Awake
    public static float multiplicador_Dificultad_0 = 0.75f;
    public static float multiplicador_Dificultad_1 = 1f;
    public static float multiplicador_Dificultad_2 = 1.25f;

    public static Color rojo = new Color(0.9f, 0.2f, 0.2f);

    //PROGRESO DE LA PARTIDA
    public static int tutorialProgreso;
    /// <summary>
    /// These statics keep their values across scene loads, but unlike the properties below they are
    /// not written to PlayerPrefs.
    /// </summary>
    public static int SegmentoActual;
    public static bool viajeTemporal;

    public static bool tutorial
    {
        // The stored value is inverted: a key that was never set reads as 0, so the tutorial
        // counts as on, and setting it to false stores 1.
        get { return PlayerPrefs.GetInt("tutorial") == 0; }
        set { PlayerPrefs.SetInt("tutorial", value ? 0 : 1); }
    }

    public static bool ciudadEcologica
    {
        // A key that was never set reads as 0, so the ecological city starts out false.
        get { return PlayerPrefs.GetInt("ciudadEcologica") == 1; }
        set { PlayerPrefs.SetInt("ciudadEcologica", value ? 1 : 0); }
    }

    public static bool juegoTerminadoUnaVez => PlayerPrefs.GetInt("juegoTerminado") == 1;

    public static void CambiarCiudadEcologica_True()
    {
        ciudadEcologica = true;
    }

    void Start()
    {
        StartCoroutine(CargarPartida());
    }

    //Carga la partida guardada cuando ya corrieron los Start de la escena
    IEnumerator CargarPartida()
    {
        // Waiting one frame lets every Start in the scene run first, so a load is not overwritten
        // by initial values.
        yield return null;

        if (escenaActual.name == "Nivel2020")
        {
            // Nivel2020 loads its own data without checking "dataGuardada"; the 2050 scenes load
            // only when that flag is 1.
            FindObjectOfType<SaveData>().Cargar2020();
        }
        else if ((escenaActual.name == "NivelJuego" || escenaActual.name == "JuegoPrimeraVez") && PlayerPrefs.GetInt("dataGuardada") == 1)
        {
            FindObjectOfType<SaveData>().Cargar();
        }
    }
}
