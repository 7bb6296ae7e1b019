/*
 * Keeps one language holder alive across scenes and publishes localized strings through static
 * fields that other scripts read. Awake picks the language code from PlayerPrefs, with English as
 * the default. ReadJson then parses the languages resource, and Textos_Idiomas fills the static
 * texts; ReadJson must run first because Textos_Idiomas indexes the parsed node. The language
 * buttons change codigoIdioma, rebuild the texts and reload the main menu, and Textos_Idiomas
 * saves the chosen code so the next run starts in it. The icon fields hold inline sprite tags that
 * callers can put into their strings.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class Idiomas : MonoBehaviour
{

    public string codigoIdioma;

    /// <summary>
    /// The instance that survives scene loads; any later copy destroys its own object in Awake.
    /// </summary>
    private static Idiomas activo;

    /// <summary>
    /// The whole parsed languages file; keysJSON is the subtree for the current code.
    /// </summary>
    static JSONNode nodeContenido;

    /// <summary>
    /// Re-selected from nodeContenido on every language change, so after Textos_Idiomas runs it
    /// always matches codigoIdioma.
    /// </summary>
    public static JSONNode keysJSON;

    public static string prueba;

    /// <summary>
    /// Rich-text sprite tags, set at the end of Textos_Idiomas for every language code, including
    /// codes that have no text branch.
    /// </summary>
    public static string potableIcono;
    public static string limpiaIcono;
    public static string contaminadaIcono;
    public static string dineroIcono;
    public static string comidaIcono;
    public static string trabajadoresIcono;
    public static string sinHogarIcono;
    public static string conHogarIcono;
    public static string crisisIcono;
    public static string cientificosIcono;
    public static string piIcono;
    public static string temporitaIcono;
    public static string bienIcono;
    public static string neutroIcono;
    public static string malIcono;



    //EVENTOS DEL JUEGO  -------------------------
    //Evento1
    public static string evento1_Titulo;
    public static string evento1_Descripcion;
    public static string evento1_op1;
    public static string evento1_op2;
    public static string evento1_op3;

    //Evento2
    public static string evento2_Titulo;
    public static string evento2_Descripcion;
    public static string evento2_op1;
    public static string evento2_op2;
    public static string evento2_op3;

    //Evento3
    public static string evento3_Titulo;
    public static string evento3_Descripcion;
    public static string evento3_op1;
    public static string evento3_op2;
    public static string evento3_op3;


    //OBJETIVOS DEL TUTORIAL -------------
    //Objetivo0 
    public static string objetivo0_Titulo;
    public static string objetivo0_Descripcion;
    public static string objetivo0_Pista;

    //Objetivo1
    public static string objetivo1_Titulo;
    public static string objetivo1_Descripcion;
    public static string objetivo1_Pista;

    //Objetivo3
    public static string objetivo3_Titulo;
    public static string objetivo3_Descripcion;
    public static string objetivo3_Pista;



    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {
        // The first instance becomes the survivor and is marked to outlive scene changes; any
        // later instance, such as one in a reloaded scene, destroys its object.
        if (activo == null)
        {
            activo = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        // A missing key reads as empty here, so a first run falls back to English.
        if (PlayerPrefs.GetString("codigoIdioma") == "")
        {
            codigoIdioma = "en";

        }

        else
        {
            codigoIdioma = PlayerPrefs.GetString("codigoIdioma");

        }

        // Order matters: Textos_Idiomas indexes nodeContenido, which only ReadJson fills.
        ReadJson();
        Textos_Idiomas();

    }

    void ReadJson()
    {
        // Loads the languages TextAsset from a Resources folder and parses it with SimpleJSON; the
        // print only logs the parsed result.
        nodeContenido = JSONNode.Parse(((TextAsset)Resources.Load("languages")).text);
         print(nodeContenido);
      keysJSON = nodeContenido[codigoIdioma];

    }

    /// <summary>
    /// Switches to Spanish and rebuilds the static texts, then reloads MenuPrincipal so that scene
    /// loads again with the strings already set.
    /// </summary>
    public void Boton_ES()
    {

        codigoIdioma = "es";
        keysJSON = nodeContenido[codigoIdioma];
        Textos_Idiomas();

        SceneManager.LoadScene("MenuPrincipal");


    }

    /// <summary>
    /// English counterpart of Boton_ES, with the same order: code, texts, then scene reload.
    /// </summary>
    public void Boton__EN()
    {
        codigoIdioma = "en";
        keysJSON = nodeContenido[codigoIdioma];
        Textos_Idiomas();


        SceneManager.LoadScene("MenuPrincipal");

    }

    /// <summary>
    /// Each call re-selects keysJSON. Only for "es" or "en" does it save the code and overwrite
    /// every event and objective string; any other code leaves those strings at their previous
    /// values.
    /// </summary>
    public void Textos_Idiomas()
    {
       keysJSON = nodeContenido[codigoIdioma];

        if (codigoIdioma == "es")
        {
            // Saving here means every path that changes language remembers the choice, including
            // Opciones calling this method directly.
            PlayerPrefs.SetString("codigoIdioma", "es");
            prueba = "probando ESPAÑOL";

            //EVENTOS DEL JUEGO  --------------------
            //Evento1
            evento1_Titulo = "Refugiados del Yermo";
            evento1_Descripcion = "Se han desplazado de una ciudad cercana sin agua. Piden asilo y estan terriblemente deshidratados";
            evento1_op1 = "No tenemos recursos para mas pobladores. Deben seguir su camino.";
            evento1_op2 = "No podemos alojarlos pero comparitermos con ellos un poco de agua potable.  ";
            evento1_op3 = "Son bienvenidos en la ciudad. Veremos que tengan techo, comida, trabajo y agua.";

            //Evento2
            evento2_Titulo = "Agua para Todos";
            evento2_Descripcion = "Habitantes reclaman su cuota de agua potable. Amenazan con manifestaciones e incluso con tomarla por la fuerza";
            evento2_op1 = "Reforzar la presencia de guardianes y hacer anuncions de que no se permitirá ningún tipo de disturbio.";
            evento2_op2 = "Hacer una unica entrega de agua.\nLo suficiente para mantener la paz...por ahora.";
            evento2_op3 = "Los ayudaremos todo lo que podamos.\nLes enviaremos toda la produccion de las potabilizadoras de este turno";

            //Evento3
            evento3_Titulo = "¡Incendio de Medianoche!";
            evento3_Descripcion = "Fuertes llamas destryuen hogares durante la noche. Las familias afectadas piden ayuda a las autoridades";
            evento3_op1 = "Ayudar a los afectados a reconstruir sus hogares";
            evento3_op2 = "Mala suerte por ellos pero no podemos gastar recursos en esto ahora mismo";
            evento3_op3 = "Refugiar a los afectados en refugios.\nNo es mucho pero al menos tendran comida, agua y un techo.";


            //OBJETIVOS DEL TUTORIAL -------------
            //Objetivo0 
            objetivo0_Titulo = "Objetivo 0 Agua";
            objetivo0_Descripcion = "Desc 0 ";
            objetivo0_Pista = "Pista 0";

            //Objetivo1
            objetivo1_Titulo = "Hora de limpiar";
            objetivo1_Descripcion = "Consigue 500 oro y construye un nuevo edificio en el basurero norte";
            objetivo1_Pista = "Pista 1";

            //Objetivo3
            objetivo3_Titulo = "Mas Comida - Tutorial";
            objetivo3_Descripcion = "Construir un area de cultivo adicional";
            objetivo3_Pista = "Avanza en el tutorial";



        }

        // A separate if rather than else: exactly one branch can match, since the code cannot
        // equal both strings.
        if (codigoIdioma == "en")
        {
            PlayerPrefs.SetString("codigoIdioma", "en");
            prueba = "Testing ENGLISH";



            //EVENTOS DEL JUEGO  ---------------

            //Evento 1
            evento1_Titulo = "Wasteland Refugees";
            evento1_Descripcion = "They have displaced from a nearby city without water. They ask for asylum and are rerribly dehydrated";
            evento1_op1 = "id 1 option 1 english";
            evento1_op2 = "id 1 option 2 english";
            evento1_op3 = "id 1 option 3 english";

            //Evento 2
            evento2_Titulo = "Water for Everyone";
            evento2_Descripcion = "Inhabitants claim their quota of drinking water. They threaten to riot and even to take it by force";
            evento2_op1 = "id 2 option 1 english";
            evento2_op2 = "id 2 option 2 english";
            evento2_op3 = "id 2 option 3 english";

            //Evento 3
            evento3_Titulo = "Midnight Fire!";
            evento3_Descripcion = "";
            evento3_op1 = "";
            evento3_op2 = "";
            evento3_op3 = "";


            //OBJETIVOS DEL TUTORIAL -------------
            //Objetivo0 
            objetivo0_Titulo = "";
            objetivo0_Descripcion = "";
            objetivo0_Pista = "";

            //Objetivo1
            objetivo1_Titulo = "";
            objetivo1_Descripcion = "";
            objetivo1_Pista = "";

            //Objetivo3
            objetivo3_Titulo = "";
            objetivo3_Descripcion = "";
            objetivo3_Pista = "";

        }

        // The tags do not depend on the language, so they are assigned after both branches.
        potableIcono = "<sprite=0>";
        limpiaIcono = "<sprite=1>";
        contaminadaIcono = "<sprite=2>";
        comidaIcono = "<sprite=4>";
        dineroIcono = "<sprite=3>";
        trabajadoresIcono = "<sprite=10>";
        sinHogarIcono = "<sprite=9>";
        conHogarIcono = "<sprite=8>";
        piIcono = "<sprite=5>";
        temporitaIcono = "<sprite=7>";
        bienIcono = "<sprite=14>";
        neutroIcono = "<sprite=13>";
        malIcono = "<sprite=12>";

        crisisIcono = "<sprite=6>";

        cientificosIcono = "<sprite=11>";
    }


}
