/*
 * Runs a farm building in a turn-based resource game. Through its window the player queues farms
 * to build or demolish as a pending delta, and the workers are reserved or released at once in the
 * shared Recursos population. Each turn, CalculoProduccion checks the shared water stock and
 * stores the food produced, water spent and contaminated water generated, or zeros if the farms
 * stop. ActivarParticulasRecursos_Turno animates the water flow and leaves a food particle that
 * the player clicks to claim comidaAcumulada. Opening and closing the window also show tutorial
 * tooltips.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


    /// <summary>
    /// ventanaEdificio, contruccionIcono, edificioSprite and edificioActivo are used but not
    /// declared here, so they come from Edificios.
    /// </summary>
    public class Granja : Edificios
{
    Recursos recursosScript;
    UI_Canvas uiScript;


    /// <summary>
    /// Pending change to the farm count: positive means queued builds, negative queued demolitions;
    /// DestruirEdificio keeps the projected total from dropping below zero.
    /// </summary>
    [HideInInspector]
    public float granjaSiguienteTurno;

    [Header("Gasto de Agua por Granja por turno")]
    public float gastoGranja_Agua;
    public float aguaContaminadaGenerada;

    [Header("Produccion de Comida por Granja por turno")]
    public float produceGranja_Comida;

    [Header("Trabajadores")]
    public float trabajadoresNecesarias;
    [HideInInspector]
    public float trabajadoresActuales;
    [HideInInspector]
    public float trabajadoresSiguienteTurno;

    /// <summary>
    /// Built farms; each per-turn amount is this count times a per-farm rate.
    /// </summary>
    public float granjaActuales = 1;
    [HideInInspector]
    public float aguaSiguienteTurnoGranja;
    [HideInInspector]
    public float aguaContaminadaSiguienteTurno;
    [HideInInspector]
    public float comidaSiguienteTurnoGranja;
    /// <summary>
    /// Food waiting to be claimed. ReclamarRecurso adds it to recursosScript.comidaActual, and
    /// ActivarParticulasRecursos_Turno only animates while it is above zero.
    /// </summary>
    public float comidaAcumulada;

    [Header("Referencias text - NO TOCAR -")]
    public TextMeshProUGUI siguienteTurnoGranja_Text;
    public TextMeshProUGUI sumassiguienteTurnoGranja_Text;
    public Text granjasActuales_Text;
    public TextMeshProUGUI trabajadores_Necesarios_Text;
    public TextMeshProUGUI gastoGranja_Text;
    public TextMeshProUGUI produceGranja_Text;
    public TextMeshProUGUI contaminada_Text;
    public TextMeshProUGUI trabajadores_Actuales_Text;
    public TextMeshProUGUI comidaActual_Text;
    public TextMeshProUGUI limpiaActual_Text;
    public TextMeshProUGUI contaminadaActual_Text;
    public TextMeshProUGUI cambioComida_Text;
    public TextMeshProUGUI cambioLimpia_Text;
    public TextMeshProUGUI cambioContaminada_Text;
    public GameObject emergenciaAgua_Icono;

    [Header("Referencias para Particula de recursos")]
    public GameObject particulaComida;
    public GameObject particulaContaminada;
    public GameObject particulaLimpia;
    public ParticulaRecurso particulaInteractuable;
    /// <summary>
    /// Set together with particulaInteractuable and cleared together in ReclamarRecurso, so while
    /// this is true the particle reference is set.
    /// </summary>
    public bool recursoParaReclamar;
    public Animator spritePadreAnim;

    /// <summary>
    /// Null when no turn animation is running, which Skip_ParticulaRecurso checks.
    /// </summary>
    Coroutine corrutinaInstanciarParticulas;

    private void Start()
    {
        // Both tagged objects must exist, since FindGameObjectWithTag returns null otherwise and
        // GetComponent would throw.
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();

        ActualizarVentana();
    }
    void Awake()
    {
        // Only levels 0, 1 and 2 scale the water values; food produced and workers needed are
        // never scaled. Example: 8 water per farm at a multiplier of 0.5 becomes 4.
        if (GameController.dificultad == 0)
        {
            gastoGranja_Agua *= GameController.multiplicador_Dificultad_0;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_0;        
        }
        if (GameController.dificultad == 1)
        {
            gastoGranja_Agua *= GameController.multiplicador_Dificultad_1;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_1;
        }
        if (GameController.dificultad == 2)
        {
            gastoGranja_Agua *= GameController.multiplicador_Dificultad_2;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_2;
        }
    }
    void Update()
    {
        if (ventanaEdificio.activeInHierarchy)// TIENE QUE ESTAR ABIERTA EL AREA
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarGranja();
            }
        }
    }

    public void AgregarEdificio()
    {
        // A build is queued only if free population (total minus working) covers one farm's
        // workers. The workers are reserved immediately, so repeated clicks cannot reserve the
        // same people twice.
        if (recursosScript.poblacionActual - recursosScript.poblacionTrabajadora >= trabajadoresNecesarias)
        {
            granjaSiguienteTurno = granjaSiguienteTurno + 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales + trabajadoresNecesarias;
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora + trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

            // Previews use the projected count, e.g. 4 food per farm, 1 built and 2 queued shows
            // +12.
            cambioComida_Text.text = "<color=green>+" + ((produceGranja_Comida * granjaActuales) + (produceGranja_Comida * granjaSiguienteTurno)).ToString() + "</color>";
            cambioLimpia_Text.text = "<color=red>" + ((gastoGranja_Agua * granjaActuales) + (gastoGranja_Agua * granjaSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * granjaActuales) + (aguaContaminadaGenerada * granjaSiguienteTurno)).ToString() + "</color>";
            // The construction icon stays visible only while a change is pending.
            contruccionIcono.SetActive(true);
            //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA FABRICA DESHABILITARIA
            if (granjaSiguienteTurno == 0)
                contruccionIcono.SetActive(false);
        }
        // The sound plays even when the build was refused.
        SoundManager.BotonesAreas_PlayMas();
    }
    public void DestruirEdificio()
    {
        // Allowed while built plus pending is above zero, so with 1 farm the delta can reach -1
        // but not -2. The released workers mirror AgregarEdificio.
        if ((granjaActuales + granjaSiguienteTurno) > 0)
        {
            granjaSiguienteTurno = granjaSiguienteTurno - 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales - trabajadoresNecesarias;
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora - trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

            cambioComida_Text.text = "<color=green>+" + ((produceGranja_Comida * granjaActuales) + (produceGranja_Comida * granjaSiguienteTurno)).ToString() + "</color>";
            cambioLimpia_Text.text = "<color=red>" + ((gastoGranja_Agua * granjaActuales) + (gastoGranja_Agua * granjaSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * granjaActuales) + (aguaContaminadaGenerada * granjaSiguienteTurno)).ToString() + "</color>";
            contruccionIcono.SetActive(true);
        }
        // Runs even when nothing was demolished, so the icon ends up showing whether any change is
        // pending.
        if (granjaSiguienteTurno == 0)
            contruccionIcono.SetActive(false);
        //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA FABRICA DESHABILITARIA
        SoundManager.BotonesAreas_PlayMenos();
    }

    public void CalculoProduccion()
    {
        // The threshold simplifies to -(gastoGranja_Agua * granjaActuales). Example: a cost of -5
        // per farm with 2 farms gives -10 + 20 = 10, and here water equal to 10 is enough because
        // the comparison is >=.
        if (recursosScript.aguaActual >= ((gastoGranja_Agua * granjaActuales) + ((-gastoGranja_Agua * granjaActuales) * 2)))
        {
            comidaSiguienteTurnoGranja = produceGranja_Comida * granjaActuales;
            aguaSiguienteTurnoGranja = gastoGranja_Agua * granjaActuales;
            aguaContaminadaSiguienteTurno = aguaContaminadaGenerada * granjaActuales;
            emergenciaAgua_Icono.SetActive(false);
            edificioActivo = true;
            EstadoActivo_Marca(true);

        }
        else
        {
             comidaSiguienteTurnoGranja = 0;
             aguaSiguienteTurnoGranja = 0;
             aguaContaminadaSiguienteTurno = 0;
            emergenciaAgua_Icono.SetActive(true);
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }

        // With no farms built the building is marked inactive even if the water check passed.
        if (granjaActuales <= 0)
        {
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }

    }

    public void ActualizarVentana()
    {
        siguienteTurnoGranja_Text.text =  "x"+(granjaActuales + granjaSiguienteTurno);      // Texto de la caja del medio  
        produceGranja_Text.text = "<color=green>+" + produceGranja_Comida + "</color>";
        gastoGranja_Text.text = "<color=red>" + gastoGranja_Agua + "</color>";
        contaminada_Text.text = "<color=red>+" + aguaContaminadaGenerada  + "</color>";
        trabajadores_Necesarios_Text.text = "<b><color=orange>" + trabajadoresNecesarias + "</color></b>";
        // Recomputed from built farms only, so workers reserved by pending builds are not shown
        // here, though Recursos still counts them.
        trabajadoresActuales = trabajadoresNecesarias * granjaActuales;
        trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales + "</color></b>";

        cambioComida_Text.text = "<color=green>+" + ((produceGranja_Comida * granjaActuales) + (produceGranja_Comida * granjaSiguienteTurno)).ToString() + "</color>";
        cambioLimpia_Text.text = "<color=red>" + ((gastoGranja_Agua * granjaActuales) + (gastoGranja_Agua * granjaSiguienteTurno)).ToString() + "</color>";
        cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * granjaActuales) + (aguaContaminadaGenerada * granjaSiguienteTurno)).ToString() + "</color>";

    }

    //Comprueba el contador actual, si es positivo o negativo, y cambia el color de los textos
    private void CheckCantidad_Color()
    {
        siguienteTurnoGranja_Text.text = "x"+ (granjaActuales + granjaSiguienteTurno);

        //comprueba el outline de centro y los triangulos
        if ((granjaSiguienteTurno + granjaActuales) == granjaActuales)
        {
            siguienteTurnoGranja_Text.color = Color.white;
        }
        else
        {
            if ((granjaSiguienteTurno + granjaActuales) > granjaActuales)
            {
                siguienteTurnoGranja_Text.color = Color.green;
            }
            if ((granjaSiguienteTurno + granjaActuales) < granjaActuales)
            {
                siguienteTurnoGranja_Text.color = GameController.rojo;
            }
        }

        // Positive deltas are prefixed with "+"; negative ones already carry a minus sign from
        // ToString, and zero returns early as white.
        sumassiguienteTurnoGranja_Text.text = granjaSiguienteTurno.ToString();
        if (granjaSiguienteTurno == 0)
        {
            sumassiguienteTurnoGranja_Text.color = Color.white;
            return;
        }
        if (granjaSiguienteTurno >= 1)
        {
            sumassiguienteTurnoGranja_Text.color = Color.green;
            sumassiguienteTurnoGranja_Text.text = "+" + granjaSiguienteTurno.ToString();
        }
        if (granjaSiguienteTurno <= -1)
        {
            sumassiguienteTurnoGranja_Text.color = GameController.rojo;
        }
    }

    public void AbrirGranja()
    {
        // While a food particle is waiting, a click claims it instead of opening the window.
        if (!recursoParaReclamar)
        {
            AbrirVentana();
            CheckCantidad_Color();
            SoundManager.LoopGranja_Play();
        }
        else
        {
            ReclamarRecurso();
        }
    }

    public override void AbrirVentana()
    {
        base.AbrirVentana();
        
        // The ?. skips the tooltip when no controller instance exists; "Desmantelar_Granja" is
        // added only while objective 7 is active.
        SingletonController<TutorialTooltipController>.Instance?.Show("Granjas_2", 0.5f);

        if (GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>().checkActivo(7))
        {
            SingletonController<TutorialTooltipController>.Instance?.Show("Desmantelar_Granja", 0.5f);
        }
    }

    public void ReclamarRecurso()
    {
        recursosScript.comidaActual += comidaAcumulada;
        comidaAcumulada = 0;                              // Vaciamos la variable

        // Launches the particle and then drops the reference, which lets
        // InstanciarRecursoInteractuable create a new one.
        particulaInteractuable.IniciarTrayectoria();
        particulaInteractuable = null;
        recursoParaReclamar = false;
        SoundManager.ClaimGeneral_Play();
    }

    public void CerrarGranja()
    {
        CerrarVentana();
        SoundManager.LoopGranja_Stop();
        //Comprobamos si hemos cambiado numero edificios antes de cerrar para sonido +/-
        if (granjaSiguienteTurno != 0)
        {
            SoundManager.construccionOneShot_Play();
        }
    }

    /// <summary>
    /// Stops the turn animation early and spawns the food particle at once; the remaining water
    /// particle and the "Working" animation are skipped.
    /// </summary>
    public void Skip_ParticulaRecurso()
    {
        if (corrutinaInstanciarParticulas != null)
        {
            StopCoroutine(corrutinaInstanciarParticulas);

            InstanciarRecursoInteractuable();
        }
    }

    public void InstanciarRecursoInteractuable()
    {
        // Only one claimable particle at a time; while one is still waiting, no second is created.
        if (particulaInteractuable == null)
        {
            ParticulaRecurso particula = Instantiate(particulaComida, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particulaInteractuable = particula;
            recursoParaReclamar = true;
            particula.targetEnum = ParticulaRecurso.Target.Comida; // enum trail direction
            particula.target = GameObject.FindGameObjectWithTag("Icono_Comida");
            particula.distanciaIntro = new Vector3(0, 1.5f, 0);
            particula.iniciar = true;
        }

        // Cleared on every call, so after this Skip_ParticulaRecurso treats the animation as
        // finished.
        corrutinaInstanciarParticulas = null;
    }

    public void ActivarParticulasRecursos_Turno(float delay = 0f)
    {
        // Unlike the factory, this checks for stored food rather than whether the building is
        // active.
        if (comidaAcumulada > 0)
        {
            corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
        }
    }

    IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0f)
    {
        // After the delay, clean water flies from the water icon into the farm. One second later
        // contaminated water flies back to the water icon, and then the food particle appears.
        yield return new WaitForSeconds(delay);
        {
            ParticulaRecurso particula = Instantiate(particulaLimpia, GameObject.FindGameObjectWithTag("Icono_Agua").transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particula.target = edificioSprite.gameObject;
            particula.distanciaIntro = new Vector3(1.2f, 0, 0);
            particula.iniciar = true;
        }

        yield return new WaitForSeconds(1f);
        {
            ParticulaRecurso particula = Instantiate(particulaContaminada, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particula.targetEnum = ParticulaRecurso.Target.Agua;
            particula.target = GameObject.FindGameObjectWithTag("Icono_Agua");
            particula.distanciaIntro = new Vector3(-0.5f, 1, 0);
            particula.iniciar = true;
        }
        InstanciarRecursoInteractuable();
        //Visuales al Turno
        spritePadreAnim.Play("Working");
    }

    public override void CerrarVentana()
    {
        base.CerrarVentana();
        // The tooltip is requested on every close, after the base class has closed the window.
        SingletonController<TutorialTooltipController>.Instance?.Show("Granjas_3", 0f);
    }

    protected override float GetCantidadActual()
    {
        // Built farms only, without the pending delta.
        return granjaActuales;
    }
}
