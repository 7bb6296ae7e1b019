/*
 * Models a settlement's houses. Each house consumes drinking water and food and produces
 * contaminated water every turn, and the player queues houses to build or demolish before the turn
 * advances. Difficulty scaling in Awake, an optional ecological mode that zeroes all costs, and
 * bought upgrades applied once through shared flags in Recursos all change the per-house figures
 * before the window shows them. AgregarEdificio and DestruirEdificio only change the queued count
 * and a homeless reserve, while CalculoProduccion turns the built count into per-turn consumption.
 * After a turn, a coroutine animates resource particles and leaves one claimable particle;
 * clicking the house then turns socialAcumulado into social points.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Casas : Edificios
{
    Recursos recursos;
    Asentaminetos asentaminetosScript;

    /// <summary>
    /// Houses already built. Queued changes are kept in casasSiguienteTurno, and nothing in this
    /// class adds the queued count into this field.
    /// </summary>
    public float casasActuales = 2;

    /// <summary>
    /// Queued change for the next turn. It is positive for houses to build and negative for
    /// demolitions, and the total shown is casasActuales plus this value.
    /// </summary>
    [HideInInspector] public float casasSiguienteTurno;

    [Header("Gasto de Agua Potable/Comida por Casa por turno")]
    public float gastoCasa_AguaPotable;
    public float gastoCasa_Comida;
    public float aguaContaminadaGenerada;

    [Header("Sin Hogar necesarios para crear edificio")]
    public float sinHogarNecesario;
    /// <summary>
    /// Homeless reserve for queued work. Each queued house subtracts sinHogarNecesario and each
    /// demolition adds it back, so it lowers the room AgregarEdificio finds in
    /// recursos.poblacionExceso.
    /// </summary>
    [HideInInspector] public float sinHogarSiguienteTurno;

    [Header("Poblacion Maxima Aumentada x Residencia")]
    public float poblacionMaximaAumentada_Casas;

    [HideInInspector] public float aguaPotabSiguienteTurnoCasa;
    [HideInInspector] public float comidaSiguienteTurnoCasa;
    [HideInInspector] public float aguaContaminadaSiguienteTurno;
    [HideInInspector] public float residentesSiguienteTurnoCasa;
    /// <summary>
    /// Social points per house shown in the preview. Awake sets it to 2 on difficulty 0 and to 1 on
    /// difficulties 1 and 2.
    /// </summary>
    [HideInInspector]public int aumentoSocial = 1;
    /// <summary>
    /// Social points waiting to be claimed through the interactive particle. ReclamarRecurso hands
    /// them to Recursos and resets this to 0.
    /// </summary>
    public float socialAcumulado;

    private float valorInicialgastoPotable;

    [Header("Referencias text")]
    public TextMeshProUGUI siguienteTurnoCasa_Text;
    public TextMeshProUGUI sumassiguienteTurnoCasa_Text;
    public Text casasActuales_Text;
    public TextMeshProUGUI gastoPotabCasa_Text;
    public TextMeshProUGUI gastoComidaCasa_Text;
    public TextMeshProUGUI sinHogarNecesarios_Text;
    public TextMeshProUGUI social_text;
    public TextMeshProUGUI contaminada_Text;
    public TextMeshProUGUI conHogarActuales_Text;

    public TextMeshProUGUI comidaActual_Text;
    public TextMeshProUGUI potabActual_Text;
    public TextMeshProUGUI contaminadaActual_Text;

    public TextMeshProUGUI conHogarCambio_Text;
    public TextMeshProUGUI cambioComida_Text;
    public TextMeshProUGUI cambioPotab_Text;
    public TextMeshProUGUI cambioContaminada_Text;
    public TextMeshProUGUI cambioSocial_text;
    public GameObject cambiosAsentamientosGameObject;


    public GameObject emergenciaAgua_Icono;
    public GameObject spriteNormal;
    public Sprite spriteEcologico;

    [Header("---------")]
    public GameObject asentamiento1;
    public GameObject parque_Asentamientos;

    [HideInInspector] public bool mejora2Activada;
    [HideInInspector] public float dineroSiguienteTurno;

    [Header("Referencias para Particula de recursos")]
    public GameObject particulaPotable;
    public GameObject particulaContaminada;
    public GameObject particulaComida;
    public GameObject particulaSocialPositivo;
    public ParticulaRecurso particulaInteractuable;
    /// <summary>
    /// True while a claimable particle exists. InstanciarRecursoInteractuable sets it and
    /// ReclamarRecurso clears it.
    /// </summary>
    public bool recursoParaReclamar;
    public Animator spritePadreAnim;

    /// <summary>
    /// Handle of the running particle coroutine, kept so Skip_ParticulaRecurso can stop it.
    /// InstanciarRecursoInteractuable sets it back to null, so a finished or skipped run is not
    /// stopped again.
    /// </summary>
    Coroutine corrutinaInstanciarParticulas;

    /// <summary>
    /// Scales the Inspector per-house figures once by the difficulty multiplier. Awake runs before
    /// Start, so valorInicialgastoPotable and the upgrades in activarMejoras see the already scaled
    /// cost. A difficulty outside 0 to 2 leaves the figures unscaled.
    /// </summary>
    void Awake()
    {
        if (GameController.dificultad == 0)
        {
            gastoCasa_AguaPotable *= GameController.multiplicador_Dificultad_0;
            gastoCasa_Comida *= GameController.multiplicador_Dificultad_0;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_0;
            aumentoSocial = 2;
        }
        if (GameController.dificultad == 1)
        {
            gastoCasa_AguaPotable *= GameController.multiplicador_Dificultad_1;
            gastoCasa_Comida *= GameController.multiplicador_Dificultad_1;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_1;
            aumentoSocial = 1;
        }
        if (GameController.dificultad == 2)
        {
            gastoCasa_AguaPotable *= GameController.multiplicador_Dificultad_2;
            gastoCasa_Comida *= GameController.multiplicador_Dificultad_2;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_2;
            aumentoSocial = 1;
        }
    }

    public List<GameObject> apagarEnEcologico_Objetos = new List<GameObject>();
    public List<GameObject> prenderEnEcologico_Objetos = new List<GameObject>();
    public List<ParticleSystem> particulasEcologico = new List<ParticleSystem>(); 

    /// <summary>
    /// Finds the shared Recursos and Asentaminetos components by tag, so both tagged objects must
    /// exist in the scene. Ecological mode runs before the delayed upgrades, so in that mode the
    /// upgrades multiply zero costs and they stay 0.
    /// </summary>
    void Start()
    {
        recursos = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        asentaminetosScript = GameObject.FindGameObjectWithTag("Asentamientos").GetComponent<Asentaminetos>();
        // Stored truncated to a whole number, so 12.6 becomes 12.
        valorInicialgastoPotable = (int)gastoCasa_AguaPotable;

        // The ecological look and zero costs are skipped in the Nivel2020 scene even when the
        // global flag is on.
        if (GameController.ciudadEcologica && GameController.escenaActual.name != "Nivel2020")
        {
            Activar_CiudadEcologica();
        }

        // Upgrades apply 0.75 s later. The window is refreshed now with the costs as they stand,
        // and again inside activarMejoras when an upgrade applies.
        Invoke(nameof(activarMejoras), 0.75f);
        
        ActualizarVentana();
    }

    /// <summary>
    /// Switches this settlement to the ecological variant: it offsets the sprite, sets the "eco"
    /// animator flag, zeroes water, food and contamination per house, shows the park in place of
    /// the settlement object and toggles both object lists. It does not refresh the window labels
    /// itself.
    /// </summary>
    public void Activar_CiudadEcologica()
    {
        // The particles play only the first time on this device, because GetInt returns 0 for a
        // missing key and the key stays at 1 once set.
        if (PlayerPrefs.GetInt("ecologiaPrimeraVez") == 0)
        {
            PlayerPrefs.SetInt("ecologiaPrimeraVez", 1);
            foreach (var particula in particulasEcologico) particula.Play();
        }
        spriteNormal.transform.localPosition = new Vector3(-0.27f, 0.56f, 0);
        animator.SetBool("eco", true);

        gastoCasa_AguaPotable = 0;
        gastoCasa_Comida = 0;
        aguaContaminadaGenerada = 0;

        asentamiento1.SetActive(false);
        parque_Asentamientos.SetActive(true);

        foreach (GameObject g in apagarEnEcologico_Objetos) g.SetActive(false);
        foreach (GameObject g in prenderEnEcologico_Objetos) g.SetActive(true);
    }

    /// <summary>
    /// Applies each bought upgrade at most once, guarded by the shared mejoraActivada flags in
    /// Recursos.
    /// </summary>
    public void activarMejoras()
    {
        if (recursos.mejoraComprada[2] && recursos.mejoraActivada[2] == false)
        {
            // Each multiplication is truncated to an integer. A water cost of 10 becomes (int)9.0
            // = 9 with upgrade 2.
            recursos.mejoraActivada[2] = true;
            //casas Mejora 2
            gastoCasa_AguaPotable = (int)(gastoCasa_AguaPotable * 0.9f);
            ActualizarVentana();
        }
        if (recursos.mejoraComprada[6] && recursos.mejoraActivada[6] == false)
        {
            // Continuing that example, upgrade 6 turns 9 into (int)6.75 = 6, and a contamination
            // of 7 becomes (int)5.95 = 5.
            recursos.mejoraActivada[6] = true;
            //casas Mejora 6
            gastoCasa_AguaPotable = (int)(gastoCasa_AguaPotable * 0.75f);
            aguaContaminadaGenerada = (int)(aguaContaminadaGenerada * 0.85f);
            ActualizarVentana();
        }
    }

    void Update()
    {
        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarCasa();
            }
        }
    }

    /// <summary>
    /// Queues one more house when the free homeless pool covers its requirement. With
    /// poblacionExceso 10 and sinHogarNecesario 4, the first call checks 10 + 0 ≥ 4 and leaves the
    /// reserve at -4. The second checks 6 ≥ 4 and leaves -8, and the third sees 2 &lt; 4 and is
    /// refused. The click sound plays even when refused.
    /// </summary>
    public void AgregarEdificio()
    {
        if (recursos.poblacionExceso + sinHogarSiguienteTurno >= sinHogarNecesario)
        {
            casasSiguienteTurno++;
            CheckCantidad_Color();
            sinHogarSiguienteTurno -= sinHogarNecesario;

            // Preview totals cover built plus queued houses. With a food cost of 5, 2 built and 1
            // queued, it shows 15.
            cambioComida_Text.text = "<color=red>" + ((gastoCasa_Comida * casasActuales) + (gastoCasa_Comida * casasSiguienteTurno)).ToString() + "</color>";
            cambioPotab_Text.text = "<color=red>" + ((gastoCasa_AguaPotable * casasActuales) + (gastoCasa_AguaPotable * casasSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * casasActuales) + (aguaContaminadaGenerada * casasSiguienteTurno)).ToString() + "</color>";
            cambioSocial_text.text = "<color=green>+" + (aumentoSocial * (casasActuales + casasSiguienteTurno)).ToString() + "</color>";

            contruccionIcono.SetActive(true);
            // The icon hides again only when this addition brings a negative queue back to zero,
            // as when cancelling one queued demolition.
            if (casasSiguienteTurno == 0)
            {
                contruccionIcono.SetActive(false);
            }

        }

        SoundManager.BotonesAreas_PlayMas();
    }

    /// <summary>
    /// Queues a demolition, or cancels a queued house, while the total stays above zero before the
    /// call. With 2 built and nothing queued, two calls take the queue to -2 and the total to 0,
    /// and a third is refused. Each accepted call returns sinHogarNecesario to the homeless
    /// reserve.
    /// </summary>
    public void DestruirEdificio()
    {
        if (casasActuales + casasSiguienteTurno > 0)
        {
            casasSiguienteTurno--;
            CheckCantidad_Color();
            sinHogarSiguienteTurno += sinHogarNecesario;

            cambioComida_Text.text = "<color=red>" + ((gastoCasa_Comida * casasActuales) + (gastoCasa_Comida * casasSiguienteTurno)).ToString() + "</color>";
            cambioPotab_Text.text = "<color=red>" + ((gastoCasa_AguaPotable * casasActuales) + (gastoCasa_AguaPotable * casasSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * casasActuales) + (aguaContaminadaGenerada * casasSiguienteTurno)).ToString() + "</color>";
            cambioSocial_text.text = "<color=green>+" + (aumentoSocial * (casasActuales + casasSiguienteTurno)).ToString() + "</color>";

            contruccionIcono.SetActive(true);
        }
        // Checked even when the demolition was refused, so the icon and change panel also hide
        // when the queue is already empty.
        if (casasSiguienteTurno == 0)
        {
            contruccionIcono.SetActive(false);
            cambiosAsentamientosGameObject.SetActive(false);
        }
        SoundManager.BotonesAreas_PlayMenos();
    }

    /// <summary>
    /// Computes this turn's consumption from built houses only; queued houses don't count. A stock
    /// at zero or below drops its consumption to 0 and shows the emergency icon. An empty food
    /// stock also marks the building inactive, while an empty water stock alone only shows the
    /// icon.
    /// </summary>
    public void CalculoProduccion()
    {

        if (recursos.aguaPotableActual > 0)
        {
            aguaPotabSiguienteTurnoCasa = gastoCasa_AguaPotable * casasActuales;
            aguaContaminadaSiguienteTurno = aguaContaminadaGenerada * casasActuales;
            emergenciaAgua_Icono.SetActive(false);
        }
        else
        {
            aguaPotabSiguienteTurnoCasa = 0;
            aguaContaminadaSiguienteTurno = 0;
            emergenciaAgua_Icono.SetActive(true);
        }

        if (recursos.comidaActual > 0)
        {
            comidaSiguienteTurnoCasa = gastoCasa_Comida * casasActuales;
            // Re-evaluates the icon from the water stock, so food above zero does not hide a water
            // emergency set just above.
            emergenciaAgua_Icono.SetActive(recursos.aguaPotableActual <= 0);
            edificioActivo = true;
            EstadoActivo_Marca(true);
        }
        else
        {
            comidaSiguienteTurnoCasa = 0;
            emergenciaAgua_Icono.SetActive(true);
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }

        // With no houses built, the building reads as inactive whatever the stocks.
        if (casasActuales <= 0)
        {
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }
    }


    public void IrAsentaminetos()
    {
        CerrarVentana();
        asentaminetosScript.Abrir();
        SoundManager.LoopResidencias_Stop();
    }

    /// <summary>
    /// Rebuilds every label from the current figures. It reads recursos, so Start's lookup must
    /// have run first.
    /// </summary>
    public void ActualizarVentana()
    {
        siguienteTurnoCasa_Text.text = "x" + (casasActuales + casasSiguienteTurno).ToString();
        gastoComidaCasa_Text.text = "<color=red>" + gastoCasa_Comida.ToString() + "</color>";
        gastoPotabCasa_Text.text = "<color=red>" + gastoCasa_AguaPotable.ToString() + "</color>";
        contaminada_Text.text = "<color=red>+" + aguaContaminadaGenerada.ToString() + "</color>";
        sinHogarNecesarios_Text.text = "<color=green>-" + sinHogarNecesario.ToString() + "</color>";
        social_text.text = "<color=green>+" + aumentoSocial.ToString() + "</color>";
        // Shows the maximum population before the current one.
        conHogarActuales_Text.text = "<color=orange>" + recursos.poblacionMaxima.ToString() + " / " + recursos.poblacionActual.ToString() + "</color>";

        cambioComida_Text.text = "<color=red>" + ((gastoCasa_Comida * casasActuales) + (gastoCasa_Comida * casasSiguienteTurno)).ToString() + "</color>";
        cambioPotab_Text.text = "<color=red>" + ((gastoCasa_AguaPotable * casasActuales) + (gastoCasa_AguaPotable * casasSiguienteTurno)).ToString() + "</color>";
        cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * casasActuales) + (aguaContaminadaGenerada * casasSiguienteTurno)).ToString() + "</color>";
        cambioSocial_text.text = "<color=green>+" + (aumentoSocial * (casasActuales + casasSiguienteTurno)).ToString() + "</color>";
    }

    /// <summary>
    /// Refreshes the total and queued-count labels and their colours. Adding casasActuales to both
    /// sides leaves only the sign of casasSiguienteTurno to decide. Zero is white; positive is
    /// green, with a "+" prefix on the queued label; negative is red, and ToString already supplies
    /// its minus sign.
    /// </summary>
    void CheckCantidad_Color()
    {
        siguienteTurnoCasa_Text.text = "x" + (casasActuales + casasSiguienteTurno).ToString();
        if (casasSiguienteTurno + casasActuales == casasActuales)
        {
            siguienteTurnoCasa_Text.color = Color.white;
        }
        else
        {
            if (casasSiguienteTurno + casasActuales > casasActuales)
            {
                siguienteTurnoCasa_Text.color = Color.green;
            }
            if (casasSiguienteTurno + casasActuales < casasActuales)
            {
                siguienteTurnoCasa_Text.color = GameController.rojo;
            }
        }



        sumassiguienteTurnoCasa_Text.text = casasSiguienteTurno.ToString();
        if (casasSiguienteTurno == 0)
        {
            sumassiguienteTurnoCasa_Text.color = Color.white;
        }
        else
        {
            if (casasSiguienteTurno >= 1)
            {
                sumassiguienteTurnoCasa_Text.color = Color.green;
                sumassiguienteTurnoCasa_Text.text = "+" + casasSiguienteTurno.ToString();
            }
            if (casasSiguienteTurno <= -1)
            {
                sumassiguienteTurnoCasa_Text.color = GameController.rojo;
            }
        }
    }

    /// <summary>
    /// A pending claimable particle takes priority, so clicking the house claims it instead of
    /// opening the window.
    /// </summary>
    public void AbrirCasas() {
        if (!particulaInteractuable) {
            AbrirVentana();
            CheckCantidad_Color();
            SoundManager.LoopResidencias_Play();
        } else ReclamarRecurso();
    }
    public override void AbrirVentana()
    {
        // The base call may refuse to open while another window holds the shared click flag, but
        // the tutorial check below still runs.
        base.AbrirVentana();

        // mensaje empezar mision.
        if (GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>().checkActivo(4)) {
            // The null-conditional skips the tooltip when no controller instance exists.
            SingletonController<TutorialTooltipController>.Instance?.Show("Construye_Residencias", 0.5f);
        }
    }

    /// <summary>
    /// Needs particulaInteractuable to be set, which AbrirCasas checks before calling. Sends the
    /// accumulated social points to Recursos, resets them and launches the particle toward its
    /// target. It then drops the reference so the next click opens the window again.
    /// </summary>
    public void ReclamarRecurso()
    {
        recursos.AumentarSocial(socialAcumulado, false);
        socialAcumulado = 0;
        particulaInteractuable.IniciarTrayectoria();
        particulaInteractuable = null;
        recursoParaReclamar = false;
        SoundManager.ClaimGeneral_Play();
    }

    public void CerrarCasa()
    {
        CerrarVentana();
        SoundManager.LoopResidencias_Stop();

        // The construction sound marks leaving the window with queued changes; with an empty queue
        // the window closes without it.
        if (casasSiguienteTurno != 0) SoundManager.construccionOneShot_Play();
    }

    /// <summary>
    /// Lets the base class read the built-house count.
    /// </summary>
    protected override float GetCantidadActual()
    {
        return casasActuales;
    }

    /// <summary>
    /// Jumps straight to the claimable particle while the turn animation is still running. It does
    /// nothing when no run is in progress, since the handle is null then.
    /// </summary>
    public void Skip_ParticulaRecurso() {
        if (corrutinaInstanciarParticulas != null) {
            StopCoroutine(corrutinaInstanciarParticulas);
            InstanciarRecursoInteractuable();
        }

    }
    public void InstanciarRecursoInteractuable() {
        // Creates at most one claimable particle at the house, aimed at the social icon; an
        // existing one is kept.
        if (!particulaInteractuable) {
            particulaInteractuable = Instantiate(particulaSocialPositivo, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
            recursoParaReclamar = true;
            particulaInteractuable.targetEnum = ParticulaRecurso.Target.SocialUp;
            particulaInteractuable.target = GameObject.FindGameObjectWithTag("Icono_Social");
            particulaInteractuable.distanciaIntro = new Vector3(0, 1.5f, 0);
            particulaInteractuable.iniciar = true;
        }
        corrutinaInstanciarParticulas = null;
    }

    /// <summary>
    /// Starts the turn animation only when there are social points to claim. With socialAcumulado
    /// at 0, no particles and no claimable particle appear.
    /// </summary>
    public void ActivarParticulasRecursos_Turno(float delay = 0) {
        if (socialAcumulado > 0) {
            corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
        }
    }

    /// <summary>
    /// After the delay, water and food particles fly from their HUD icons into the house. One
    /// second later a contaminated-water particle leaves the house for the water icon, then the
    /// claimable particle appears and the house plays "Working". A skip through
    /// Skip_ParticulaRecurso keeps only the claimable particle.
    /// </summary>
    IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0) {
        yield return new WaitForSeconds(delay);
        ParticulaRecurso p1 = Instantiate(particulaPotable, GameObject.FindGameObjectWithTag("Icono_Agua").transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        p1.target = edificioSprite.gameObject;
        p1.distanciaIntro = new Vector3(1.2f, 0, 0);
        p1.iniciar = true;
        ParticulaRecurso p2 = Instantiate(particulaComida, GameObject.FindGameObjectWithTag("Icono_Comida").transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        p2.target = edificioSprite.gameObject;
        p2.distanciaIntro = new Vector3(0, -1f, 0);
        p2.iniciar = true;
        yield return new WaitForSeconds(1);
        ParticulaRecurso p3 = Instantiate(particulaContaminada, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        p3.targetEnum = ParticulaRecurso.Target.Agua;
        p3.target = GameObject.FindGameObjectWithTag("Icono_Agua");
        p3.distanciaIntro = new Vector3(-0.7f, 1, 0);
        p3.iniciar = true;
        InstanciarRecursoInteractuable();
        spritePadreAnim.Play("Working");
    }


}
