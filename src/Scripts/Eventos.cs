/*
 * Runs a clickable random event with three hard-coded variants selected by idEvento. Each time the
 * object is enabled, it resets its turn counter, picks a random icon and rolls an id different
 * from the last completed one. A click opens a shared window whose texts come from localization
 * keys built from the id, and wires the three option buttons. Each option applies fixed resource
 * changes, refreshes the resource UI and disables the object. Edificios.click is cleared while the
 * window is open and restored when it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Eventos : MonoBehaviour
{
    private Turnos turnosScript;
    private Recursos recursosScript;
    private UI_Canvas uiScript;

    public int idEvento;
    private int idAnterior;

    [HideInInspector]
    public int contadorTurnos;
    public int duracionCDTurnos;
    [HideInInspector]
    public int contadorCD;

    int duracionEventoTurnos = 3;

    public TextMeshProUGUI tituloEvento;
    public TextMeshProUGUI descripcionEvento;

    public Button opcion1_Boton;
    public TextMeshProUGUI opcion1_Text;
    public TextMeshProUGUI opcion1_RecompensaText;

    public Button opcion2_Boton;
    public TextMeshProUGUI opcion2_Text;
    public TextMeshProUGUI opcion2_RecompensaText;

    public Button opcion3_Boton;
    public TextMeshProUGUI opcion3_Text;
    public TextMeshProUGUI opcion3_RecompensaText;

    public GameObject ventanaEventos;

    public Sprite[] icono_Sprites;

    private SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteDuracion;


    private void Awake()
    {
        // These references are found by tag in Awake, so objects tagged Turnos, Recursos and
        // UI_Canvas carrying those components must exist when this object wakes.
        turnosScript = GameObject.FindGameObjectWithTag("Turnos").GetComponent<Turnos>();
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        spriteRenderer = this.gameObject.GetComponentInChildren<SpriteRenderer>();
        contadorTurnos = duracionEventoTurnos;
        GenerarID();
    }

    private void OnEnable()
    {
        contadorTurnos = duracionEventoTurnos;
        // A new icon and id are chosen on every activation. idAnterior changes only when an option
        // finishes the event, so the next activation shows a different variant.
        spriteRenderer.sprite = icono_Sprites[Random.Range(0, icono_Sprites.Length)];
        GenerarID();
    }

    void Update()
    {
    }

    private void GenerarID()
    {
        // The int Random.Range excludes its top, so ids are 1, 2 or 3, and a repeat of idAnterior
        // rolls again. idAnterior starts at 0, so the very first roll is always kept.
        idEvento = Random.Range(1, 4);
        if (idEvento == idAnterior)
        {
            GenerarID();
        }
    }

    //Detectar click
    private void OnMouseUpAsButton()
    {
        Debug.Log("CLICK EVENTO");
        AbrirVentana();
    }

    private void AbrirVentana()
    {
        // Does nothing while Edificios.click is false; otherwise it blocks further clicks until
        // the window closes.
        if (Edificios.click)
        {
            Edificios.click = false;
            ventanaEventos.SetActive(true);
            TextosEventos();
            // Listeners added here are removed in CerrarVentana and OpcionTerminarEvento, which
            // keeps one handler per button between openings.
            opcion1_Boton.onClick.AddListener(Opcion1_Click);
            opcion2_Boton.onClick.AddListener(Opcion2_Click);
            opcion3_Boton.onClick.AddListener(Opcion3_Click);

            SoundManager.AbrirVentana_Play();

        }
    }

    public void CerrarVentana()
    {
        Edificios.click = true;
        opcion1_Boton.onClick.RemoveAllListeners();
        opcion2_Boton.onClick.RemoveAllListeners();
        opcion3_Boton.onClick.RemoveAllListeners();

        ventanaEventos.SetActive(false);
    }

    private void OpcionTerminarEvento()
    {
        Edificios.click = true;
        opcion1_Boton.onClick.RemoveAllListeners();
        opcion2_Boton.onClick.RemoveAllListeners();
        opcion3_Boton.onClick.RemoveAllListeners();


        ventanaEventos.SetActive(false);
        // The id is saved before disabling, so the next OnEnable rolls a different variant.
        idAnterior = idEvento;
        this.gameObject.SetActive(false);
    }


    private void TextosEventos()
    {
        if (idEvento == 1)
        {
            tituloEvento.text = Idiomas.keysJSON["evento1Titulo"];
            descripcionEvento.text = Idiomas.keysJSON["evento1Desc"];

            opcion1_Text.text = Idiomas.keysJSON["evento1op1"];
            // Reward texts are for display only; the matching changes are applied separately in
            // Opcion1_Click to Opcion3_Click.
            opcion1_RecompensaText.text = Idiomas.malIcono + "-20";

            opcion2_Text.text = Idiomas.keysJSON["evento1op2"];
            opcion2_RecompensaText.text = Idiomas.bienIcono + "+10" + "   "  
                                        + Idiomas.potableIcono + "-100" + "  " 
                                        + Idiomas.comidaIcono + "-100";

            opcion3_Text.text = Idiomas.keysJSON["evento1op3"];
            opcion3_RecompensaText.text = Idiomas.conHogarIcono + "+50" + "   "
                                        + Idiomas.potableIcono + "-50" + "   "
                                        + Idiomas.comidaIcono + "-50";
        }

        if(idEvento == 2)
        {
            tituloEvento.text = Idiomas.keysJSON["evento2Titulo"];
            descripcionEvento.text = Idiomas.keysJSON["evento2Desc"];

            opcion1_Text.text = Idiomas.keysJSON["evento2op1"];
            opcion1_RecompensaText.text = Idiomas.malIcono + "-30";

            opcion2_Text.text = Idiomas.keysJSON["evento2op2"];
            opcion2_RecompensaText.text = Idiomas.potableIcono + "-200" + "  "
                                        + Idiomas.bienIcono + "+15";

            opcion3_Text.text = Idiomas.keysJSON["evento2op3"];
            opcion3_RecompensaText.text = Idiomas.potableIcono + " = 0" + "  "
                                        + Idiomas.bienIcono + "+25";
        }

        if (idEvento == 3)
        {
            tituloEvento.text = Idiomas.keysJSON["evento3Titulo"];
            descripcionEvento.text = Idiomas.keysJSON["evento3Desc"];

            opcion1_Text.text = Idiomas.keysJSON["evento3op1"];
            opcion1_RecompensaText.text = Idiomas.bienIcono + "+10" + "   "
                                        + Idiomas.dineroIcono + "-250";

            opcion2_Text.text = Idiomas.keysJSON["evento3op2"];
            opcion2_RecompensaText.text = Idiomas.malIcono + "-50";

            opcion3_Text.text = Idiomas.keysJSON["evento3op3"];
            opcion3_RecompensaText.text = Idiomas.dineroIcono + "-50" + "  "
                                        + Idiomas.potableIcono + "-50" + "  "
                                        + Idiomas.comidaIcono + "-50";
        }
    }

    public void CambiarSpriteDuracion()
    {
        // Colors the duration marker: 3 or more turns is green, 2 is yellow, and 1 or fewer is
        // red.
        if (contadorTurnos >= 3)
        {
            spriteDuracion.color = Color.green;
        }

        if(contadorTurnos == 2)
        {
            spriteDuracion.color = Color.yellow;
        }

        if (contadorTurnos <= 1)
        {
            spriteDuracion.color = Color.red;
        }

    }

    private void Opcion1_Click()
    {
        if (idEvento == 1)
        {
            // Social changes go through AumentarSocial, while money, water, food and population
            // fields are changed directly.
            recursosScript.AumentarSocial(-20, true);
        }

        if (idEvento == 2)
        {
            recursosScript.AumentarSocial(-30, true);
        }

        if (idEvento == 3)
        {
            recursosScript.AumentarSocial(10, true);
            recursosScript.dineroActual -= 250;
        }

        // The resource texts are refreshed after the changes, then the window closes and the event
        // object deactivates.
        uiScript.ActualizarRecursosText();
        OpcionTerminarEvento();
    }

    private void Opcion2_Click()
    {
        if (idEvento == 1)
        {
            Debug.Log("boton 2 ID 1 ");
            recursosScript.AumentarSocial(10, true);
            recursosScript.aguaPotableActual -= 100;
            recursosScript.comidaActual -= 100;
        }

        if (idEvento == 2)
        {
            Debug.Log("boton 2 ID 2 ");
            recursosScript.aguaPotableActual -= 200;
            recursosScript.AumentarSocial(15, true);
        }

        if (idEvento == 3)
        {
            recursosScript.AumentarSocial(-50, true);
        }

        uiScript.ActualizarRecursosText();
        OpcionTerminarEvento();
    }

    private void Opcion3_Click()
    {
        if (idEvento == 1)
        {
            Debug.Log("boton 3 ID 111 ");
            recursosScript.poblacionActual += 50;
            recursosScript.aguaPotableActual -= 50;
            recursosScript.comidaActual -= 50;
        }

        if (idEvento == 2)
        {
            Debug.Log("boton 3 ID 2222 ");
            // The chained assignment sets both aguaPotableExtraSiguienteTurno and
            // multiplicadorPotable to 0, which the option text shows as "= 0".
            recursosScript.aguaPotableExtraSiguienteTurno = recursosScript.multiplicadorPotable = 0;
            recursosScript.AumentarSocial(25, true);
        }

        if (idEvento == 3)
        {
            recursosScript.dineroActual -= 50;
            recursosScript.aguaPotableActual -= 50;
            recursosScript.comidaActual -= 50;
        }

        uiScript.ActualizarRecursosText();
        OpcionTerminarEvento();

    }



}
