/*
 * A purchasable plot that swaps its sprite on hover. A purchase spends money when the player has
 * enough and refreshes the resource texts. It completes objectives 1 and 8, closes the window and
 * turns on the construction zone, marking its Laboratorio as built. It then hides itself,
 * schedules objective 9 and shows a tutorial tooltip.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Basureros : Edificios
{
    private Recursos recursosScript;
    private UI_Canvas uiScript;
    private Dialogos dialogosScript;
    private ObjetivosManager objetivosScript;

    public TextMeshProUGUI titulo;
    public TextMeshProUGUI descripcion;
    public TextMeshProUGUI descripcionLab;
    public TextMeshProUGUI costo;
    public float cantidadCompra;

    public GameObject zonaAContruir;

    public SpriteRenderer spriteRenderer;
    public Sprite normal;
    public Sprite highlight;

    // Start is called before the first frame update
    void Start()
    {
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        objetivosScript = GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>();
        dialogosScript = FindObjectOfType<Dialogos>();

        costo.text = cantidadCompra.ToString();
    }

    void Update()
    {
        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarVentana();
            }
        }
    }

    public void HighLight_Sprite()
    {
        spriteRenderer.sprite = highlight;
        SoundManager.overArea_Play();
    }

    public void Normal_Sprite()
    {
        spriteRenderer.sprite = normal;
    }

    public void Comprar()
    {
        // A balance equal to the price is enough; with less, nothing happens.
        if (recursosScript.dineroActual >= cantidadCompra)
        {
            recursosScript.dineroActual -= cantidadCompra;
            uiScript.ActualizarRecursosText();
            objetivosScript.TerminarObjetivoActivo(1, 0);
            CerrarVentana();
            zonaAContruir.SetActive(true);
            // The zone object must carry a Laboratorio component.
            zonaAContruir.GetComponent<Laboratorio>().labConstruido = true;
            // Deactivating this object does not end the method, so the objective and tooltip calls
            // below still run.
            this.gameObject.SetActive(false);
            objetivosScript.TerminarObjetivoActivo(8, 0);
            objetivosScript.ActivarObjetivo(9, 3.5f);

            // If Instance is null, the ?. skips the tooltip.
            SingletonController<TutorialTooltipController>.Instance?.Show("Area_Sintetizadoras");
        }
    }
}
