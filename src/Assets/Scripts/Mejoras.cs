/*
 * Runs a research (skill-tree) window where the player spends points held in Recursos on fifteen
 * upgrades, ids 0 to 14. Opening the window freezes the camera and building clicks through static
 * flags, and closing it restores them. Each Mejora_N handler writes its id and cost into the
 * shared fields idMejora and costoMejora and fills the detail panel. Comprar reads those fields to
 * charge points, record the purchase and shift the city's water totals both in memory and in
 * PlayerPrefs, so a handler must run first. CheckCompradas rebuilds the marks and the tier value
 * from the purchase flags in Recursos.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Mejoras : MonoBehaviour
{
    /// <summary>
    /// Sprites indexed by upgrade id; the Mejora_N handlers read indices 0 to 14, so the list needs
    /// at least fifteen entries.
    /// </summary>
    public List<Sprite> iconoMejoras = new List<Sprite>();
    /// <summary>
    /// Marks that show an upgrade as unlocked. CheckCompradas only activates indices 3 to 14, since
    /// upgrades 0 to 2 need no earlier purchase.
    /// </summary>
    public List<GameObject> listaMarcasReady = new List<GameObject>();
    /// <summary>
    /// Completed marks indexed by upgrade id; Comprar turns on the one just bought and
    /// CheckCompradas turns on every bought one again.
    /// </summary>
    public List<GameObject> listaMarcasCompleto = new List<GameObject>();

    /// <summary>
    /// Bought marks on the tree icons, indexed by upgrade id. CheckCompradas indexes this list with
    /// every position of recursosScript.mejoraComprada, so it must be at least as long as that
    /// collection.
    /// </summary>
    public List<GameObject> listaMarcasCompradoIconos = new List<GameObject>();

    /// <summary>
    /// Root of the research window; Update only listens for Escape while it is active in the
    /// hierarchy.
    /// </summary>
    public GameObject ventanaMejoras;
    /// <summary>
    /// Detail panel for the selected upgrade; each Mejora_N handler shows it, and
    /// CerrarInvestigaciones hides it so the next opening starts with no selection shown.
    /// </summary>
    public GameObject seleccionadoBloque;

    /// <summary>
    /// Overlay shown by AbrirInvestigaciones while the laboratory is not built.
    /// </summary>
    public GameObject avisoLaboratorio;

    /// <summary>
    /// Buy button. Its visibility is the only gate on the required tier and on buying twice,
    /// because Comprar checks neither.
    /// </summary>
    public GameObject botonComprar;

    /// <summary>
    /// tickComprado and marcaComprado mark the selected upgrade as bought in the detail panel; each
    /// handler hides the tick first so it does not carry over from the previous selection.
    /// </summary>
    public GameObject tickComprado;
    public GameObject marcaComprado;

    public TextMeshProUGUI avisoTexto;
    public TextMeshProUGUI puntosText;

    /// <summary>
    /// Second display of the points total, always copied from puntosText right after that label is
    /// set.
    /// </summary>
    public TextMeshProUGUI puntosText2;
    public Image iconoSeleccionado;

    public TextMeshProUGUI tituloSeleccionado;
    public TextMeshProUGUI descripcionSeleccionado;

    public TextMeshProUGUI costoSeleccionado;

    /// <summary>
    /// Played once per successful purchase in Comprar.
    /// </summary>
    public ParticleSystem particulasCompra;

    /// <summary>
    /// Cost in points of the selected upgrade, written by the Mejora_N handlers, read by Comprar
    /// and reset to 0 when the window closes.
    /// </summary>
    float costoMejora;

    /// <summary>
    /// Id of the selected upgrade, shared between the Mejora_N handlers and Comprar. It is hidden
    /// in the Inspector but still public, and it is reset to 0 on close.
    /// </summary>
    [HideInInspector]
    public int idMejora;

    /// <summary>
    /// Scene references resolved once in Start; each must exist in the scene, since the methods
    /// below use them without null checks.
    /// </summary>
    Recursos recursosScript;
    UI_Canvas canvasScript;
    Laboratorio labScript;
    ObjetivosManager objetivosScript;

    Asentaminetos asentamientosScript;
    Fabrica fabricaScript;
    Potabilizadora potabScript;
    Casas casasScript;

    Alcaldia alcaldiaScript;

    /// <summary>
    /// Water deltas per purchase. An ordinary upgrade adds 1000 to potable water and removes 2000
    /// from contaminated water, while the key upgrades 3, 7, 11 and 14 add 5000 and remove 5000.
    /// </summary>
    int aguaPotableNormal_CambiosCiudad = 1000;
    int aguaPotableKey_CambiosCiudad = 5000;

    int aguaContaminadaNormal_CambiosCiudad = -2000;
    int aguaContaminadaKey_CambiosCiudad = -5000;

    /// <summary>
    /// Tier reached in the tree, from 0 to 7. Each Mejora_N handler compares it with its own
    /// required tier, CheckCompradas recomputes it and Comprar saves it.
    /// </summary>
    public int progresionSkillTree;

    void Start()
    {
        // FindObjectOfType returns the first active instance of each type, or null if the scene
        // has none.
        recursosScript = FindObjectOfType<Recursos>();
        labScript = FindObjectOfType<Laboratorio>();
        canvasScript = FindObjectOfType<UI_Canvas>();
        objetivosScript = FindObjectOfType<ObjetivosManager>();

        asentamientosScript = FindObjectOfType<Asentaminetos>();
        fabricaScript = FindObjectOfType<Fabrica>();
        potabScript = FindObjectOfType<Potabilizadora>();
        casasScript = FindObjectOfType<Casas>();

        alcaldiaScript = FindObjectOfType<Alcaldia>();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a new game starts at tier 0, where
        // only upgrades 0 to 2 pass the tier check.
        progresionSkillTree = PlayerPrefs.GetInt("progresionSkillTree");
    }

    private void OnEnable()
    {
        
    }

    // Update is called once per frame
    void Update()
    {//Si esta activo el panel aparece la opcion de cerrarlo con ESC
        // GetKeyUp is true only on the frame the key is released, so holding Escape closes the
        // window once.
        if(ventanaMejoras.activeInHierarchy == true && Input.GetKeyUp(KeyCode.Escape))
        {
            CerrarInvestigaciones();
        }
    }

    //Activa el boolean de correspondiente de cada mejora de areas.
    void ActivarMejorasAreas()
    {
        // Runs activarMejoras on the four area scripts in this order; Comprar calls this after the
        // purchase flag in Recursos is already set.
        asentamientosScript.activarMejoras();
        fabricaScript.activarMejoras();
        potabScript.activarMejoras();
        casasScript.activarMejoras();
    }


    #region Cada caso es para un potenciador diferente, hasta 15*-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Opens the window and syncs it with stored state: the points labels, the laboratory overlay,
    /// and the marks and tier rebuilt by CheckCompradas.
    /// </summary>
    public void AbrirInvestigaciones()
    {
        //Abre la pestaña de la "Skill tree".
        ventanaMejoras.SetActive(true);
        // Both flags are static and shared with other scripts; within this class only
        // CerrarInvestigaciones sets them back to true, so each opening should be paired with a
        // close.
        Camara.movimientoCamara = false;
        Edificios.click = false;

        //Actualiza la cantidad de puntos del jugador en la pestaña de "Skill tree".
        puntosText.text = recursosScript.piActuales.ToString();
        puntosText2.text = puntosText.text;

        //Verifica si el laboratorio ya fue construido, si no lo bloquea, ya que los programas
        //localizados a su alrededor. hacen sus efectos.
        if (labScript.labConstruido == true)
        {
            avisoLaboratorio.SetActive(false);
        }
        else
        {
            avisoLaboratorio.SetActive(true);
        }

        // Runs before any upgrade is clicked so progresionSkillTree and the ready and bought marks
        // reflect purchases already stored in Recursos, not just the value loaded from
        // PlayerPrefs.
        CheckCompradas();
    }

    public void CerrarInvestigaciones()
    {
        //Cierra la pestaña y reinicia las variables para el costo y el ID del potenciador.
        ventanaMejoras.SetActive(false);
        // Restores the static flags cleared in AbrirInvestigaciones.
        Edificios.click = true;
        Camara.movimientoCamara = true;
        // After this, idMejora and costoMejora are both 0 until another Mejora_N handler runs, so
        // no earlier selection is carried into the next opening.
        costoMejora = 0;
        idMejora = 0;
        seleccionadoBloque.SetActive(false);
    }

    /// <summary>
    /// Only ever hides the buy button, never shows it: in any scene whose name is not exactly
    /// "Nivel2020", upgrades can be viewed but not bought. Each Mejora_N handler calls it last so
    /// it overrides the button state chosen by the tier check.
    /// </summary>
    public void DesactivarBoton_If2050()
    {
        if(GameController.escenaActual.name != "Nivel2020")
        {
            botonComprar.SetActive(false);
        }
    }

    #region -Activar Mejoras-
    //Cuando el jugador hace click en el icono, se cambian los datos de la pestaña inferior,
    //para mostrar descripcion, costo y la imagen del icono correspondiente.
    public void Mejora_0()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Every Mejora_N handler follows these steps with its own id, cost and required tier. It
        // stores the id and cost for Comprar, loads the localized title and description, then
        // fills the panel in one of two ways depending on the purchase flag. Upgrades 0 to 2 cost
        // 20 and need tier 0, so they are open from the start.
        idMejora = 0;
        costoMejora = 20;
        int progresionNecesaria = 0;

        // The localization keys follow the pattern "mejora" + id + "Titulo" or "Desc", so a new
        // upgrade needs both entries in the table.
        string mejora0Titulo = Idiomas.keysJSON["mejora0Titulo"].ToString();
        string mejora0Desc = Idiomas.keysJSON["mejora0Desc"].ToString();

        // The panel is reused for every selection; only the bought branch below turns the tick
        // back on.
        tickComprado.SetActive(false);

        // Not bought yet: show the cost and choose the button state from the tier. Example:
        // progresionSkillTree 0 against progresionNecesaria 0 gives 0 >= 0, so the button appears.
        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora0Titulo;
            descripcionSeleccionado.text = mejora0Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora0Titulo;
            descripcionSeleccionado.text = mejora0Desc;
            // Bought: the cost text is blanked and the button hidden, which is what prevents
            // buying the same upgrade twice.
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            // Also shows the icon's bought mark in the tree, whether or not it was already on.
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        // Runs last so that outside "Nivel2020" the button is hidden even when the tier check
        // above showed it.
        DesactivarBoton_If2050();
    }

    public void Mejora_1()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Same steps as Mejora_0 with id 1, cost 20 and tier 0.
        idMejora = 1;
        costoMejora = 20;
        int progresionNecesaria = 0;

        string mejora1Titulo = Idiomas.keysJSON["mejora1Titulo"].ToString();
        string mejora1Desc = Idiomas.keysJSON["mejora1Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora1Titulo;
            descripcionSeleccionado.text = mejora1Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora1Titulo;
            descripcionSeleccionado.text = mejora1Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_2()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Same steps with id 2, cost 20 and tier 0.
        idMejora = 2;
        costoMejora = 20;
        int progresionNecesaria = 0;

        string mejora2Titulo = Idiomas.keysJSON["mejora2Titulo"].ToString();
        string mejora2Desc = Idiomas.keysJSON["mejora2Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora2Titulo;
            descripcionSeleccionado.text = mejora2Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora2Titulo;
            descripcionSeleccionado.text = mejora2Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_3()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 3 costs 60 and needs tier 1, which CheckCompradas sets once any of upgrades 0 to 2 is
        // bought. It is also a key upgrade, with larger water changes in Comprar.
        idMejora = 3;
        costoMejora = 60;
        int progresionNecesaria = 1;

        string mejora3Titulo = Idiomas.keysJSON["mejora3Titulo"].ToString();
        string mejora3Desc = Idiomas.keysJSON["mejora3Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora3Titulo;
            descripcionSeleccionado.text = mejora3Desc;
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);
            costoSeleccionado.text = costoMejora.ToString();

            // Example: before any purchase progresionSkillTree is 0, so 0 >= 1 fails and the
            // button stays hidden even though the panel shows the cost.
            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora3Titulo;
            descripcionSeleccionado.text = mejora3Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_4()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Ids 4 to 6 cost 30 and need tier 2, which is reached once upgrade 3 is bought.
        idMejora = 4;
        costoMejora = 30;
        int progresionNecesaria = 2;

        string mejora4Titulo = Idiomas.keysJSON["mejora4Titulo"].ToString();
        string mejora4Desc = Idiomas.keysJSON["mejora4Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora4Titulo;
            descripcionSeleccionado.text = mejora4Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora4Titulo;
            descripcionSeleccionado.text = mejora4Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_5()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Same tier as Mejora_4: id 5, cost 30, tier 2.
        idMejora = 5;
        costoMejora = 30;
        int progresionNecesaria = 2;

        string mejora5Titulo = Idiomas.keysJSON["mejora5Titulo"].ToString();
        string mejora5Desc = Idiomas.keysJSON["mejora5Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora5Titulo;
            descripcionSeleccionado.text = mejora5Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora5Titulo;
            descripcionSeleccionado.text = mejora5Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_6()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 6, cost 30, tier 2; the last of the three upgrades unlocked by upgrade 3.
        idMejora = 6;
        costoMejora = 30;
        int progresionNecesaria = 2;

        string mejora6Titulo = Idiomas.keysJSON["mejora6Titulo"].ToString();
        string mejora6Desc = Idiomas.keysJSON["mejora6Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora6Titulo;
            descripcionSeleccionado.text = mejora6Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora6Titulo;
            descripcionSeleccionado.text = mejora6Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_7()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 7 costs 70 and needs tier 3, reached by buying any of 4 to 6. Comprar treats it as a
        // key upgrade and also stores the "Rio2050" flag for it.
        idMejora = 7;
        costoMejora = 70;
        int progresionNecesaria = 3;

        string mejora7Titulo = Idiomas.keysJSON["mejora7Titulo"].ToString();
        string mejora7Desc = Idiomas.keysJSON["mejora7Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora7Titulo;
            descripcionSeleccionado.text = mejora7Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora7Titulo;
            descripcionSeleccionado.text = mejora7Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_8()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Ids 8 to 10 cost 70 and need tier 4, which is reached once upgrade 7 is bought.
        idMejora = 8;
        costoMejora = 70;
        int progresionNecesaria = 4;

        string mejora8Titulo = Idiomas.keysJSON["mejora8Titulo"].ToString();
        string mejora8Desc = Idiomas.keysJSON["mejora8Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora8Titulo;
            descripcionSeleccionado.text = mejora8Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora8Titulo;
            descripcionSeleccionado.text = mejora8Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_9()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 9, cost 70, tier 4, as in Mejora_8.
        idMejora = 9;
        costoMejora = 70;
        int progresionNecesaria = 4;

        string mejora9Titulo = Idiomas.keysJSON["mejora9Titulo"].ToString();
        string mejora9Desc = Idiomas.keysJSON["mejora9Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora9Titulo;
            descripcionSeleccionado.text = mejora9Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora9Titulo;
            descripcionSeleccionado.text = mejora9Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_10()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 10, cost 70, tier 4, as in Mejora_8.
        idMejora = 10;
        costoMejora = 70;
        int progresionNecesaria = 4;

        string mejora10Titulo = Idiomas.keysJSON["mejora10Titulo"].ToString();
        string mejora10Desc = Idiomas.keysJSON["mejora10Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora10Titulo;
            descripcionSeleccionado.text = mejora10Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora10Titulo;
            descripcionSeleccionado.text = mejora10Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_11()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 11 costs 70 and needs tier 5, reached by buying any of 8 to 10; Comprar treats it as
        // a key upgrade.
        idMejora = 11;
        costoMejora = 70;
        int progresionNecesaria = 5;

        string mejora11Titulo = Idiomas.keysJSON["mejora11Titulo"].ToString();
        string mejora11Desc = Idiomas.keysJSON["mejora11Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora11Titulo;
            descripcionSeleccionado.text = mejora11Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora11Titulo;
            descripcionSeleccionado.text = mejora11Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_12()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Ids 12 and 13 cost 90 and need tier 6, which is reached once upgrade 11 is bought.
        idMejora = 12;
        costoMejora = 90;
        int progresionNecesaria = 6;
        string mejora12Titulo = Idiomas.keysJSON["mejora12Titulo"].ToString();
        string mejora12Desc = Idiomas.keysJSON["mejora12Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora12Titulo;
            descripcionSeleccionado.text = mejora12Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora12Titulo;
            descripcionSeleccionado.text = mejora12Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_13()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 13, cost 90, tier 6, as in Mejora_12.
        idMejora = 13;
        costoMejora = 90;
        int progresionNecesaria = 6;

        string mejora13Titulo = Idiomas.keysJSON["mejora13Titulo"].ToString();
        string mejora13Desc = Idiomas.keysJSON["mejora13Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora13Titulo;
            descripcionSeleccionado.text = mejora13Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora13Titulo;
            descripcionSeleccionado.text = mejora13Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }

    public void Mejora_14()
    {//Si ya se compro no se deja comprarlo de nuevo.
        // Id 14 costs 100 and needs tier 7, which CheckCompradas sets once 12 or 13 is bought. In
        // Comprar it gets the key water change, finishes objective 23 and moves half the
        // contaminated water to potable.
        idMejora = 14;
        costoMejora = 100;
        int progresionNecesaria = 7;

        string mejora14Titulo = Idiomas.keysJSON["mejora14Titulo"].ToString();
        string mejora14Desc = Idiomas.keysJSON["mejora14Desc"].ToString();

        tickComprado.SetActive(false);

        if (recursosScript.mejoraComprada[idMejora] == false)
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora14Titulo;
            descripcionSeleccionado.text = mejora14Desc;
            costoSeleccionado.text = costoMejora.ToString();
            marcaComprado.SetActive(false);
            seleccionadoBloque.SetActive(true);

            if (progresionSkillTree >= progresionNecesaria)
            {//Activa el botón solo si hay suficiente progreso
                botonComprar.SetActive(true);
            }
            else
            {
                //Desactiva el botón porque no hay progreso suficiente
                botonComprar.SetActive(false);
            }
        }
        else
        {
            iconoSeleccionado.sprite = iconoMejoras[idMejora];
            tituloSeleccionado.text = mejora14Titulo;
            descripcionSeleccionado.text = mejora14Desc;
            costoSeleccionado.text = "";
            botonComprar.SetActive(false);
            marcaComprado.SetActive(true);
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            seleccionadoBloque.SetActive(true);
            tickComprado.SetActive(true);
        }

        DesactivarBoton_If2050();
    }
    #endregion

    /*Si el jugador tiene suficientes puntos, se le cobra, se desactiva el boton de "Comprar",
     * se muestran las marcas de comprado y el VFX de haber comprado exitosamente, se activa el bool
     * de la mejora y se actualizan las marcas de progreso.
     * Además cambia el agua potable y contaminada de la ciudad (más en las mejoras clave 3, 7, 11 y 14)
     * y lo guarda en PlayerPrefs; las mejoras clave también suben el nivel del rio.
     * Luego actualiza los textos de puntos, guarda la progresión, termina los objetivos correspondientes
     * y ejecuta la función ActivarMejorasAreas, que readapta la producción de las áreas.*/
    public void Comprar()
    {
        // If the points are short, nothing happens and no message is shown. The method relies on
        // idMejora and costoMejora from the last Mejora_N call and does not recheck the tier or
        // the bought flag. Example: 25 points against a cost of 20 passes and leaves 5.
        if (recursosScript.piActuales >= costoMejora)
        {
            recursosScript.piActuales -= costoMejora;
            botonComprar.SetActive(false);
            costoSeleccionado.text = "";
            marcaComprado.SetActive(true);
            tickComprado.SetActive(true);
            particulasCompra.Play();
            listaMarcasCompradoIconos[idMejora].SetActive(true);
            listaMarcasCompleto[idMejora].SetActive(true);
            // The flag must be set before CheckCompradas so the rebuild counts this purchase,
            // raises progresionSkillTree and shows the next tier's ready marks; the new tier is
            // saved further down.
            recursosScript.mejoraComprada[idMejora] = true;
            CheckCompradas();

            // Key upgrades get the larger water deltas and also raise the stored river level.
            if (idMejora == 3 || idMejora == 7
                || idMejora == 11 || idMejora == 14)
            {
                // The in-memory totals change here. The stored totals below are read back from
                // PlayerPrefs and shifted by the same delta, so each copy moves from its own base.
                recursosScript.aguaActual = recursosScript.aguaActual + aguaPotableKey_CambiosCiudad;
                recursosScript.aguaContaminadaActual = recursosScript.aguaContaminadaActual + aguaContaminadaKey_CambiosCiudad;

                var aguaActual = PlayerPrefs.GetFloat("aguaActual");
                var aguaContaminada = PlayerPrefs.GetFloat("aguaContaminadaActual");

                PlayerPrefs.SetFloat("aguaActual", aguaActual + aguaPotableKey_CambiosCiudad);
                PlayerPrefs.SetFloat("aguaContaminadaActual", aguaContaminada + aguaContaminadaKey_CambiosCiudad);

                // cambiosCiudadPotable and cambiosCiudadContaminada add up every water delta from
                // purchases, and cambiosCiudad is set to 1 to mark that a change is stored.
                // Example: one ordinary and one key purchase add 1000 + 5000 = 6000 potable and
                // -2000 + -5000 = -7000 contaminated.
                var cambiosCiudadPotable = PlayerPrefs.GetInt("cambiosCiudadPotable");
                var cambiosCiudadContaminada = PlayerPrefs.GetInt("cambiosCiudadContaminada");

                PlayerPrefs.SetInt("cambiosCiudadPotable", cambiosCiudadPotable + aguaPotableKey_CambiosCiudad);
                PlayerPrefs.SetInt("cambiosCiudadContaminada", cambiosCiudadContaminada + aguaContaminadaKey_CambiosCiudad);
                PlayerPrefs.SetInt("cambiosCiudad", 1);

                // The river level only rises up to 4. From 3 it becomes 4 and is saved; at 4
                // nothing is written. Four key upgrades can take it from 0 to 4.
                var nivelRio = PlayerPrefs.GetInt("nivelRio");
                if(nivelRio < 4)
                {
                    nivelRio++;
                    PlayerPrefs.SetInt("nivelRio", nivelRio);
                }
                
            }
            else
            {
                // Ordinary upgrades: +1000 potable and -2000 contaminated, applied to memory and
                // storage the same way as in the key branch, with no river change.
                recursosScript.aguaActual = recursosScript.aguaActual + aguaPotableNormal_CambiosCiudad;
                recursosScript.aguaContaminadaActual = recursosScript.aguaContaminadaActual + aguaContaminadaNormal_CambiosCiudad;

                var aguaActual = PlayerPrefs.GetFloat("aguaActual");
                var aguaContaminada = PlayerPrefs.GetFloat("aguaContaminadaActual");

                PlayerPrefs.SetFloat("aguaActual", aguaActual + aguaPotableNormal_CambiosCiudad);
                PlayerPrefs.SetFloat("aguaContaminadaActual", aguaContaminada + aguaContaminadaNormal_CambiosCiudad);

                var cambiosCiudadPotable = PlayerPrefs.GetInt("cambiosCiudadPotable");
                var cambiosCiudadContaminada = PlayerPrefs.GetInt("cambiosCiudadContaminada");

                PlayerPrefs.SetInt("cambiosCiudadPotable", cambiosCiudadPotable + aguaPotableNormal_CambiosCiudad);
                PlayerPrefs.SetInt("cambiosCiudadContaminada", cambiosCiudadContaminada + aguaContaminadaNormal_CambiosCiudad);
                PlayerPrefs.SetInt("cambiosCiudad", 1);

                
            }

            // Runs after the key-upgrade branch, so upgrade 7 gets both the key water change and
            // this flag.
            if(idMejora == 7)
            {//Cuando se activa la mejora "Rio sano"
                PlayerPrefs.SetInt("Rio2050", 1);
            }

            // Upgrade 14 is a key upgrade, so this runs after its -5000 contaminated change has
            // already been applied in memory and in storage.
            if (idMejora == 14)
            {//Si la mejora que se acaba de comprar es la ultima (la numero 14):
                // Both branches end with TerminarObjetivoActivo(23, 0); the else branch first
                // calls ActivarObjetivo so the objective is activated before it is finished.
                if (objetivosScript.checkActivo(23) == true)
                {
                    objetivosScript.TerminarObjetivoActivo(23, 0);
                }
                else
                {
                    objetivosScript.ActivarObjetivo(23, 0);
                    objetivosScript.TerminarObjetivoActivo(23, 0);
                }//Calcula la mitad del agua contaminada y la pasa a potable,
                //y actualiza la info en la partida.
                var mitadAguaContaminada = (int)(recursosScript.aguaContaminadaActual * 0.50f);
                // The int cast truncates the half. Example: 7001 contaminated gives 3500, so
                // potable gains 3500 and 3501 stays contaminated.
                recursosScript.aguaActual = recursosScript.aguaActual + mitadAguaContaminada;
                recursosScript.aguaContaminadaActual = recursosScript.aguaContaminadaActual
                    + -mitadAguaContaminada;

                var aguaActual = PlayerPrefs.GetFloat("aguaActual");
                var aguaContaminada = PlayerPrefs.GetFloat("aguaContaminadaActual");

                // The stored half is computed from the stored contaminated value, not from the
                // in-memory one, so the two halves match only when both totals are equal.
                var mitadAguaContaminadaGuardada = (int)(aguaContaminada * 0.50f);
                PlayerPrefs.SetFloat("aguaActual", aguaActual + mitadAguaContaminadaGuardada);
                PlayerPrefs.SetFloat("aguaContaminadaActual", aguaContaminada - mitadAguaContaminadaGuardada);

                var cambiosCiudadPotable = PlayerPrefs.GetInt("cambiosCiudadPotable");
                var cambiosCiudadContaminada = PlayerPrefs.GetInt("cambiosCiudadContaminada");

                // The change counters move by the same stored half: the potable counter grows by
                // it and the contaminated counter shrinks by it.
                PlayerPrefs.SetInt("cambiosCiudadPotable", cambiosCiudadPotable + mitadAguaContaminadaGuardada);
                PlayerPrefs.SetInt("cambiosCiudadContaminada", cambiosCiudadContaminada - mitadAguaContaminadaGuardada);
            }

            // Refreshes the main resource display after the point and water changes above.
            canvasScript.ActualizarRecursosText();
            canvasScript.ActualizarInformacionExtra();
            puntosText.text = recursosScript.piActuales.ToString();
            puntosText2.text = puntosText.text;
            // Saves the tier that CheckCompradas recomputed during this purchase.
            PlayerPrefs.SetInt("progresionSkillTree", progresionSkillTree);

            // Any purchase finishes objective 12, but only while it is active.
            if (objetivosScript.checkActivo(12) == true)
            {
                objetivosScript.TerminarObjetivoActivo(12, 0);
            }

            // The area scripts and the town hall are updated last, once every flag and total above
            // is final; InstanciarPlacaMejora receives the id of the upgrade just bought.
            ActivarMejorasAreas();
            alcaldiaScript.InstanciarPlacaMejora(idMejora);
        }
    }
    #endregion

    //Marca las mejoras compradas y activa las marcas de los siguientes niveles de mejoras
    //que se desbloquean, actualizando la progresión del "Skill tree".
    private void CheckCompradas()
    {
        // i is kept alongside the foreach so the mark lists are indexed by upgrade id.
        int i = 0;
        
        // Walks every flag in index order. Each bought id turns on the next tier's ready marks and
        // overwrites progresionSkillTree, so the final value comes from the highest bought id.
        // Example: with 0 and 3 bought, id 0 sets 1 and id 3 sets 2, ending at 2. With nothing
        // bought, the value loaded in Start is left as it is.
        foreach(bool mejoras in recursosScript.mejoraComprada)
        {
            if(mejoras == true)
            {
                listaMarcasCompradoIconos[i].SetActive(true);
                listaMarcasCompleto[i].SetActive(true);

                // Tier table: any of 0 to 2 gives tier 1 and unlocks 3; 3 gives tier 2 and unlocks
                // 4 to 6; any of 4 to 6 gives tier 3 and unlocks 7; 7 gives tier 4 and unlocks 8
                // to 10; any of 8 to 10 gives tier 5 and unlocks 11; 11 gives tier 6 and unlocks
                // 12 and 13; 12 or above gives tier 7 and unlocks 14.
                if (i >= 0 && i <= 2)
                {
                    listaMarcasReady[3].SetActive(true);
                    progresionSkillTree = 1;
                }
                if (i == 3)
                {
                    listaMarcasReady[4].SetActive(true);
                    listaMarcasReady[5].SetActive(true);
                    listaMarcasReady[6].SetActive(true);
                    progresionSkillTree = 2;
                }
                if (i >= 4 && i <= 6)
                {
                    listaMarcasReady[7].SetActive(true);
                    progresionSkillTree = 3;
                }
                if (i == 7)
                {
                    listaMarcasReady[8].SetActive(true);
                    listaMarcasReady[9].SetActive(true);
                    listaMarcasReady[10].SetActive(true);
                    print(i.ToString() + " LOOP PR");
                    progresionSkillTree = 4;
                }
                if (i >= 8 && i <= 10)
                {
                    listaMarcasReady[11].SetActive(true);
                    progresionSkillTree = 5;
                }
                if (i == 11)
                {
                    listaMarcasReady[12].SetActive(true);
                    listaMarcasReady[13].SetActive(true);
                    progresionSkillTree = 6;
                }
                // Matches 12, 13 and 14, so once 14 is bought the tier stays at 7 and its ready
                // mark stays on.
                if(i >= 12)
                {
                    listaMarcasReady[14].SetActive(true);
                    progresionSkillTree = 7;
                }

                
            }
            // i advances for every flag, bought or not, so it stays equal to the upgrade id.
            i++;
        }
    }
}
