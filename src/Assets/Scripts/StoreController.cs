/*
 * Builds and runs the in-game store. In Start it creates one card per special building and per
 * resource pack under content, wires each card's button to a purchase method, and then restores
 * purchases and the special-coin balance from PlayerPrefs. A purchase spends monedaEspecial, saves
 * it under "monedas", and either marks a building under "edificio" plus its type or adds resources
 * to the scene's Recursos. A bought building's card shows its tick at once, but its scene model
 * replaces the scaffolding only when CerrarVentana closes the window. Opening and closing the
 * window also switch the static flags for building clicks and camera movement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// Record for one shop building. comprado means the purchase is owned. recienComprado marks a
/// building bought while the window is open, whose reveal in the scene waits until the window
/// closes.
/// </summary>
[System.Serializable]
class EdificioEspecial
{
    public EdificioEspecial_Type type;
    public bool comprado;
    public bool recienComprado;
    public string nombre;
    public string descripcion;
    public int costo;

    public Sprite sprite;

    public GameObject cartelEdificio;
    public GameObject tickComprado;

    //Referencias en la escena.
    public GameObject edificioObjeto;
    /// <summary>
    /// Found by path under "Edificios Especiales". When the building is bought, construccionObjeto
    /// (Contruccion_ plus the type) is hidden and edificioObjeto is shown.
    /// </summary>
    public GameObject construccionObjeto;
    public ParticleSystem particulas;
    public Button botonComprar;
}

public class StoreController : MonoBehaviour
{
    /// <summary>
    /// The Inspector value is replaced in Start by the saved "monedas" key, which PlayerPrefs
    /// returns as 0 when it was never saved.
    /// </summary>
    [SerializeField]
    private int monedaEspecial;
    [SerializeField]
    private TextMeshProUGUI monedasActuales;

    //Compras de monedas
    [SerializeField]
    private Button comprar100;
    [SerializeField]
    private Button comprar200;
    [SerializeField]
    private Button comprarEstadio;
    [SerializeField]
    private Button comprarMuseo;

    [SerializeField]
    private StoreVentana ventana;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private GameObject cartelPrefab;    //Edificios.
    [SerializeField]
    private GameObject cartelMonedasPrefab;    //Coins
    [SerializeField]
    private GameObject cartelRecursosPrefab; //Recursos.

    /// <summary>
    /// One entry is appended per building card at runtime. Entries set in the Inspector stay ahead
    /// of them and are also walked by both purchase checks.
    /// </summary>
    [SerializeField]
    private List<EdificioEspecial> edificios = new List<EdificioEspecial>();

    [SerializeField]
    private ParticleSystem particulasMonedas;

    [SerializeField]
    private Sprite coheteSprite;
    [SerializeField]
    private Sprite estadioSprite;
    [SerializeField]
    private Sprite cementerioSprite;
    [SerializeField]
    private Sprite estatuaSprite;
    [SerializeField]
    private Sprite observatorioSprite;
    [SerializeField]
    private Sprite parqueDeDiversionesSprite;

    [Header("Imagenes Llaves")]
    [SerializeField]
    private Sprite[] llavesCartelSprites;

    /// <summary>
    /// Indexed by the imageNumero of each resource pack, which AgregarCarteles sets to 0, 1 and 2,
    /// so this needs at least three sprites.
    /// </summary>
    [Header("Imagenes Recursos Cajas")]
    [SerializeField]
    private Sprite[] cajasRecursosCartelSprites;

    private Recursos recursos;
    private UI_Canvas canvas;

    void Awake()
    {
        // Each lookup returns the first active match in the scene, or null if there is none.
        recursos = FindObjectOfType<Recursos>();
        canvas = FindObjectOfType<UI_Canvas>();
    }

    void Start()
    {
        // The cards must exist first, because Check_EdificiosComprados uses the buttons, ticks and
        // scene objects they look up.
        AgregarCarteles();

        Check_EdificiosComprados();

        monedaEspecial = PlayerPrefs.GetInt("monedas");
    }

    void Update()
    {
    }

    /// <summary>
    /// Cards appear under content in call order. Names come from Idiomas.keysJSON, cast to string.
    /// Prices are Estadio 400, Cohete 500, Cementerio 350, Estatua 200, ParqueDeDiversiones 320 and
    /// Observatorio 250. The three resource packs cost 100, 200 and 500 coins, give that same
    /// amount of each of the four resources, and use box images 0, 1 and 2.
    /// </summary>
    private void AgregarCarteles()
    {
        AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["estadio"], (string)Idiomas.keysJSON["estadioDesc"], 400, EdificioEspecial_Type.Estadio, estadioSprite);
        var cartelCohete = AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["cohete"], (string)Idiomas.keysJSON["coheteDesc"], 500, EdificioEspecial_Type.Cohete, coheteSprite);
        AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["cementerio"], (string)Idiomas.keysJSON["cementerioDesc"], 350, EdificioEspecial_Type.Cementerio, cementerioSprite);
        AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["estatua"], (string)Idiomas.keysJSON["estatuaDesc"], 200, EdificioEspecial_Type.Estatua, estatuaSprite);
        AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["parqueDiv"], (string)Idiomas.keysJSON["parqueDivDesc"], 320, EdificioEspecial_Type.ParqueDeDiversiones, parqueDeDiversionesSprite);
        AgregarNuevoCartel_Edificio((string)Idiomas.keysJSON["observatorio"], (string)Idiomas.keysJSON["observatorioDesc"], 250, EdificioEspecial_Type.Observatorio, observatorioSprite);
        AgregarNuevoCartel_Recursos((string)Idiomas.keysJSON["recursosPack1"], (string)Idiomas.keysJSON["recursosPack1Desc"], 100, 100, 100, 100, 100);
        var cartelMonedas = AgregarNuevoCartel_Recursos((string)Idiomas.keysJSON["recursosPack2"], (string)Idiomas.keysJSON["recursosPack2Desc"], 200, 200, 200, 200, 200, 1);
        AgregarNuevoCartel_Recursos((string)Idiomas.keysJSON["recursosPack3"], (string)Idiomas.keysJSON["recursosPack3Desc"], 500, 500, 500, 500, 500, 2);

        // Scroll link 0 goes to the rocket card and link 1 to the second resource pack.
        ventana.ConfigureLink(cartelCohete, 0);
        ventana.ConfigureLink(cartelMonedas, 1);
    }

    /// <summary>
    /// The prefab needs children at Titulo/Nombre, Desc, Comprar/Costo, Comprar and TickComprado,
    /// plus an Image on its root.
    /// </summary>
    private GameObject AgregarNuevoCartel_Edificio(string nombre, string descripcion, int costo, EdificioEspecial_Type tipo, Sprite sprite)
    {
        var edificio = new EdificioEspecial();
        edificio.nombre = nombre; edificio.descripcion = descripcion; edificio.costo = costo; edificio.type = tipo; edificio.sprite = sprite;

        var newCartel = Instantiate(cartelPrefab, content.transform.position, Quaternion.identity, content.transform);
        edificio.cartelEdificio = newCartel;

        newCartel.transform.Find("Titulo/Nombre").GetComponent<TextMeshProUGUI>().text = edificio.nombre;
        newCartel.transform.Find("Desc").GetComponent<TextMeshProUGUI>().text = edificio.descripcion;
        newCartel.transform.Find("Comprar/Costo").GetComponent<TextMeshProUGUI>().text = edificio.costo.ToString();
        newCartel.GetComponent<Image>().sprite = edificio.sprite;

        edificio.botonComprar = newCartel.transform.Find("Comprar").GetComponent<Button>();
        edificio.tickComprado = newCartel.transform.Find("TickComprado").gameObject;

        // GameObject.Find returns only active objects, so each building and its Contruccion_
        // object must be active when the store starts; Check_EdificiosComprados hides them
        // afterward. A missing particle object makes the GetComponent call throw.
        edificio.edificioObjeto = GameObject.Find("Edificios Especiales/" + tipo.ToString());
        edificio.construccionObjeto = GameObject.Find("Edificios Especiales/Contruccion_" + tipo.ToString());
        edificio.particulas = GameObject.Find("Edificios Especiales/" + tipo.ToString() + "/Particulas_" + tipo.ToString()).GetComponent<ParticleSystem>();

        // The lambda captures this edificio, so each card's button buys its own building.
        edificio.botonComprar.onClick.AddListener(() => ComprarEdificioEspecial(edificio));

        edificios.Add(edificio);

        return newCartel;
    }

    private GameObject AgregarNuevoCartel_Monedas(string nombre, string descripcion, int cantidad, float precioReal, int imageNumero = 0)
    {
        var newCartel = Instantiate(cartelMonedasPrefab, content.transform.position, Quaternion.identity, content.transform);

        newCartel.transform.Find("Titulo/Nombre").GetComponent<TextMeshProUGUI>().text = nombre;
        newCartel.transform.Find("Desc").GetComponent<TextMeshProUGUI>().text = descripcion + cantidad.ToString();
        newCartel.transform.Find("Comprar/Costo").GetComponent<TextMeshProUGUI>().text = "$ " + precioReal.ToString();
        newCartel.transform.Find("Comprar").GetComponent<Button>().onClick.AddListener(() => AgregarMonedas(cantidad));
        newCartel.transform.Find("Image").GetComponent<Image>().sprite = llavesCartelSprites[imageNumero];

        return newCartel;
    }

    /// <summary>
    /// Example for pack 2: cost 200, the description followed by two blank lines and then 200 with
    /// each resource icon in turn, and box image 1.
    /// </summary>
    private GameObject AgregarNuevoCartel_Recursos(string nombre, string descripcion, int costo, int dinero, int comida, int potable, int limpia, int imageNumero = 0)
    {
        var newCartel = Instantiate(cartelRecursosPrefab, content.transform.position, Quaternion.identity, content.transform);

        newCartel.transform.Find("Titulo/Nombre").GetComponent<TextMeshProUGUI>().text = nombre;
        newCartel.transform.Find("Desc").GetComponent<TextMeshProUGUI>().text = descripcion + "\n\n"
            + dinero.ToString() + Idiomas.dineroIcono
            + comida.ToString() + Idiomas.comidaIcono
            + potable.ToString() + Idiomas.potableIcono
            + limpia.ToString() + Idiomas.limpiaIcono; ;
        newCartel.transform.Find("Comprar/Costo").GetComponent<TextMeshProUGUI>().text = costo.ToString();
        // The lambda captures the pack's cost and amounts, so each button applies its own pack.
        newCartel.transform.Find("Comprar").GetComponent<Button>().onClick.AddListener(() => ComprarRecursos(costo, dinero, comida, potable, limpia));

        newCartel.transform.Find("Image").GetComponent<Image>().sprite = cajasRecursosCartelSprites[imageNumero];

        return newCartel;
    }

    /// <summary>
    /// Adds to the balance, refreshes the label, plays the coin particles and saves the new total
    /// under "monedas".
    /// </summary>
    public void AgregarMonedas(int value = 0)
    {
        monedaEspecial = monedaEspecial + value;
        monedasActuales.text = monedaEspecial.ToString();
        particulasMonedas.Play();
        PlayerPrefs.SetInt("monedas", monedaEspecial);
    }

    /// <summary>
    /// Runs at start and after each building purchase. A saved value of 1 marks a building as
    /// bought; any other saved value leaves comprado as it already is in memory.
    /// </summary>
    private void Check_EdificiosComprados()
    {
        foreach (EdificioEspecial edificio in edificios)
        {
            if (PlayerPrefs.GetInt("edificio" + edificio.type.ToString()) == 1)
                edificio.comprado = true;

            if (edificio.comprado)
            {
                edificio.botonComprar.gameObject.SetActive(false);
                edificio.tickComprado.SetActive(true);

                // A building bought during this visit keeps its scaffolding until
                // CheckEdificios_RecienComprados runs on close.
                if (edificio.recienComprado)
                    continue;

                edificio.construccionObjeto.SetActive(false);
                edificio.edificioObjeto.SetActive(true);
            }
            else
            {
                // An unbought building has its finished model hidden; its scaffolding object is
                // left as the scene has it.
                edificio.edificioObjeto.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Called on close. It swaps the scaffolding for the model, plays the building's particles and
    /// clears the flag, so each building gets this reveal only once.
    /// </summary>
    private void CheckEdificios_RecienComprados()
    {
        foreach (EdificioEspecial edificio in edificios)
        {
            if (edificio.recienComprado)
            {
                edificio.construccionObjeto.SetActive(false);
                edificio.edificioObjeto.SetActive(true);
                edificio.particulas.Play();
                edificio.recienComprado = false;
            }
        }
    }

    /// <summary>
    /// Example: with 420 coins, buying Estadio (400) leaves 20 and saves both keys. With 399 coins
    /// nothing happens.
    /// </summary>
    private void ComprarEdificioEspecial(EdificioEspecial edificio)
    {
        print("Boton Comprar Edificio Especial");

        if (monedaEspecial >= edificio.costo)
        {
            monedaEspecial = monedaEspecial - edificio.costo;
            PlayerPrefs.SetInt("monedas", monedaEspecial);
            monedasActuales.text = monedaEspecial.ToString();

            edificio.comprado = true;
            PlayerPrefs.SetInt("edificio" + edificio.type.ToString(), 1);

            edificio.recienComprado = true;
            // Re-running the check hides the buy button and shows the tick now; recienComprado
            // holds back the model swap.
            Check_EdificiosComprados();
        }
    }

    /// <summary>
    /// Example: buying pack 1 with 150 coins leaves 50 and adds 100 to each resource. Only the
    /// coins are written to PlayerPrefs here; the added amounts stay on the Recursos component.
    /// </summary>
    private void ComprarRecursos(int costo, int dinero, int comida, int potable, int limpia)
    {
        if (monedaEspecial >= costo)
        {
            monedaEspecial = monedaEspecial - costo;
            PlayerPrefs.SetInt("monedas", monedaEspecial);
            monedasActuales.text = monedaEspecial.ToString();

            recursos.dineroActual = recursos.dineroActual + dinero;
            recursos.comidaActual = recursos.comidaActual + comida;
            recursos.aguaPotableActual = recursos.aguaPotableActual + potable;
            recursos.aguaActual = recursos.aguaActual + limpia;

            canvas.ActualizarRecursosText();
        }
    }

    public void AbrirVentana()
    {
        // Calls while the window is already open do nothing, so the sound and flag changes happen
        // once per opening.
        if (!ventana.IsOpen())
        {
            Edificios.click = false;
            ventana.Open();
            Camara.movimientoCamara = false;
            monedasActuales.text = monedaEspecial.ToString();
            SoundManager.AbrirVentana_Play();
        }
    }

    public void CerrarVentana()
    {
        // There is no open check here, so each call replays the sound and resets the flags.
        // Buildings bought while the window was open appear at this point.
        ventana.Close();
        Edificios.click = true;
        Camara.movimientoCamara = true;
        CheckEdificios_RecienComprados();
        SoundManager.CerrarVentana_Play();
    }
}
