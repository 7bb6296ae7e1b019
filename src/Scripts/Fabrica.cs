/*
 * Runs a factory building in a turn-based resource game. Through its window the player queues
 * factories to build or demolish as a pending delta, and the workers are reserved or released at
 * once in the shared Recursos population. Each turn, CalculoProduccion checks the shared water
 * stock and stores the water spent, money produced and contaminated water generated, or zeros if
 * the factories stop. ActivarParticulasRecursos_Turno then animates the water flow and leaves a
 * money particle that the player clicks to claim dineroAcumulado. Awake scales the water values by
 * difficulty before Start refreshes the texts, and the bought upgrade at index 0 cuts them once
 * more after a short delay.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ventanaEdificio, contruccionIcono, edificioSprite, edificioActivo, AbrirVentana, CerrarVentana
/// and EstadoActivo_Marca are used here but not declared, so they come from Edificios.
/// </summary>
public class Fabrica : Edificios
{
    Recursos recursosScript;
    ObjetivosManager objetivosScript;
    UI_Canvas uiScript;


    /// <summary>
    /// Pending change to the factory count for next turn: positive means queued builds, negative
    /// queued demolitions. DestruirFabrica keeps it from going below -fabricasActuales.
    /// </summary>
    [HideInInspector]
    public float fabricasSiguienteTurno;

    [Header("Gasto de AGUA por fabrica por turno")]
    public float gastoFabricas_Agua;
    public float aguaContaminadaGenerada;

    [Header("Produccion de Dinero por fabrica por turno")]
    public float produceFabricas_Dinero;

    [Header("Trabajadores")]
    public float trabajadoresNecesarias;
    [HideInInspector]
    public float trabajadoresActuales;
    [HideInInspector]
    public float trabajadoresSiguienteTurno;

    /// <summary>
    /// Built factories; every per-turn amount is this count times a per-factory rate.
    /// </summary>
    public float fabricasActuales = 1;
    [HideInInspector]
    public float aguaSiguienteTurnoFabrica;
    [HideInInspector]
    public float aguaContaminadaSiguienteTurno;
    [HideInInspector]
    public float dineroSiguienteTurnoFabrica;
    /// <summary>
    /// Money waiting to be claimed; ReclamarRecurso moves it into recursosScript.dineroActual and
    /// resets it to zero.
    /// </summary>
    public float dineroAcumulado;

    [Header("Referencias text - NO TOCAR -")]
    public TextMeshProUGUI siguienteTurnoFabricas_Text;
    public Text fabricasActuales_Text;
    public TextMeshProUGUI sumafabricasSiguienteTurno_Text;
    public TextMeshProUGUI gastoFabricas_Text;
    public TextMeshProUGUI produceFabricas_Text;
    public TextMeshProUGUI contaminada_Text;
    public TextMeshProUGUI trabajadores_Necesarios_Text;
    public TextMeshProUGUI trabajadores_Actuales_Text;
    public TextMeshProUGUI dineroActual_Text;
    public TextMeshProUGUI limpiaActual_Text;
    public TextMeshProUGUI contaminadaActual_Text;
    public TextMeshProUGUI cambioDinero_Text;
    public TextMeshProUGUI cambioLimpia_Text;
    public TextMeshProUGUI cambioContaminada_Text;
    public GameObject emergenciaAgua_Icono;
    [Header("Referencias Idiomas")]
    public TextMeshProUGUI tituloVentana;
    public TextMeshProUGUI descripcionVentana;

    [Header("Referencias para Particula de recursos")]
    public GameObject particulaDinero;
    public GameObject particulaContaminada;
    public GameObject particulaLimpia;
    public ParticulaRecurso particulaInteractuable;
    /// <summary>
    /// Set together with particulaInteractuable in InstanciarRecursoInteractuable and cleared
    /// together in ReclamarRecurso, so while this is true the particle reference is set.
    /// </summary>
    public bool recursoParaReclamar;
    public Animator spritePadreAnim;

    /// <summary>
    /// Handle of the running turn animation, null when none runs; Skip_ParticulaRecurso relies on
    /// that.
    /// </summary>
    Coroutine corrutinaInstanciarParticulas;

    void Start()
    {
        // FindGameObjectWithTag returns null when no object carries the tag, so all three tagged
        // objects must exist in the scene or Start throws.
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        objetivosScript = GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>();
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();

        tituloVentana.text = (string)Idiomas.keysJSON["tituloFabricas"];
        descripcionVentana.text = (string)Idiomas.keysJSON["fabricas"];

        // Awake has already run, so the upgrade discount is applied on top of the difficulty
        // multiplier.
        Invoke(nameof(activarMejoras), 0.75f);
        ActualizarVentana();
    }

    void Awake()
    {
        // Only levels 0, 1 and 2 scale the costs; any other value leaves the inspector values as
        // they are. Money produced and workers needed are not scaled. Example: 10 water per
        // factory with a multiplier of 1.5 becomes 15.
        if (GameController.dificultad == 0)
        {
            gastoFabricas_Agua *= GameController.multiplicador_Dificultad_0;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_0;
        }
        if (GameController.dificultad == 1)
        {
            gastoFabricas_Agua *= GameController.multiplicador_Dificultad_1;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_1;
        }
        if (GameController.dificultad == 2)
        {
            gastoFabricas_Agua *= GameController.multiplicador_Dificultad_2;
            aguaContaminadaGenerada *= GameController.multiplicador_Dificultad_2;
        }
    }

    /// <summary>
    /// The activation flag lives in the shared Recursos object, so the 15% cut happens once in
    /// total: a later call from this or another Fabrica finds it set and skips. The int cast
    /// truncates toward zero, e.g. 15 * 0.85 = 12.75 becomes 12.
    /// </summary>
    public void activarMejoras()
    {
        if (recursosScript.mejoraComprada[0]) // REPARAR TUBERIAS
        {
            if (!recursosScript.mejoraActivada[0])
            {
                recursosScript.mejoraActivada[0] = true;
                aguaContaminadaGenerada = (int)(aguaContaminadaGenerada * 0.85f);
                gastoFabricas_Agua = (int)(gastoFabricas_Agua * 0.85f);
                ActualizarVentana();
            }
        }
    }

    void Update()
    {
        // Escape closes the window only while it is open.
        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarFabrica();
            }
        }
        // Pressing G logs the "hola" entry of the localization table.
        if (Input.GetKeyDown(KeyCode.G))
        {
            print((string)Idiomas.keysJSON["hola"] + " es el json");
        }
    }

    //Botones contador-----------------
    public void AgregarFabrica()
    {
        // Free population is total minus already working. A build is queued only if that covers
        // one factory's workers, and the workers are reserved now, so repeated clicks cannot
        // reserve the same people twice.
        if (recursosScript.poblacionActual - recursosScript.poblacionTrabajadora >= trabajadoresNecesarias)
        {
            fabricasSiguienteTurno = fabricasSiguienteTurno + 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales + trabajadoresNecesarias;
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora + trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

            // Previews use the count after the pending change, e.g. 5 money per factory, 2 built
            // and 1 queued shows +15.
            cambioDinero_Text.text = "<color=green>+" + ((produceFabricas_Dinero * fabricasActuales) + (produceFabricas_Dinero * fabricasSiguienteTurno)).ToString() + "</color>";
            cambioLimpia_Text.text = "<color=red>" + ((gastoFabricas_Agua * fabricasActuales) + (gastoFabricas_Agua * fabricasSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * fabricasActuales) + (aguaContaminadaGenerada * fabricasSiguienteTurno)).ToString() + "</color>";
            // The construction icon stays visible only while some change is pending.
            contruccionIcono.SetActive(true);
            //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA FABRICA DESHABILITARIA
            if (fabricasSiguienteTurno == 0)
                contruccionIcono.SetActive(false);
        }
        // The button sound plays even when the build was refused.
        SoundManager.BotonesAreas_PlayMas();
    }
    public void DestruirFabrica()
    {
        // Demolition is allowed while the projected count stays above zero, so with 2 built the
        // delta can reach -2 but not -3. Releasing workers mirrors AgregarFabrica.
        if ((fabricasActuales + fabricasSiguienteTurno) > 0)
        {
            fabricasSiguienteTurno = fabricasSiguienteTurno - 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales - trabajadoresNecesarias;
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora - trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";


            cambioDinero_Text.text = "<color=green>+" + ((produceFabricas_Dinero * fabricasActuales) + (produceFabricas_Dinero * fabricasSiguienteTurno)).ToString() + "</color>";
            cambioLimpia_Text.text = "<color=red>" + ((gastoFabricas_Agua * fabricasActuales) + (gastoFabricas_Agua * fabricasSiguienteTurno)).ToString() + "</color>";
            cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * fabricasActuales) + (aguaContaminadaGenerada * fabricasSiguienteTurno)).ToString() + "</color>";

        }
        // This runs even when nothing was demolished, so the icon ends up showing whether any
        // change is pending.
        contruccionIcono.SetActive(true);
        if (fabricasSiguienteTurno == 0)
            contruccionIcono.SetActive(false);
        //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA FABRICA DESHABILITARIA
        SoundManager.BotonesAreas_PlayMenos();
    }

    public void CalculoProduccion()
    {
        // The threshold simplifies to -(gastoFabricas_Agua * fabricasActuales). Example: a cost of
        // -10 per factory with 3 factories gives -30 + 60 = 30, so more than 30 water is needed.
        // With a positive cost the threshold is below zero. Equal water fails the strict
        // comparison.
        if (recursosScript.aguaActual > ((gastoFabricas_Agua * fabricasActuales) + ((-gastoFabricas_Agua * fabricasActuales) * 2)))
        {
            aguaSiguienteTurnoFabrica = gastoFabricas_Agua * fabricasActuales;
            dineroSiguienteTurnoFabrica = produceFabricas_Dinero * fabricasActuales;
            aguaContaminadaSiguienteTurno = aguaContaminadaGenerada * fabricasActuales;
            emergenciaAgua_Icono.SetActive(false);
            edificioActivo = true;
            EstadoActivo_Marca(true);
        }
        else   //SI NO HAY AGUA AL INICIO DE TURNO
        {
            aguaSiguienteTurnoFabrica = 0;
            dineroSiguienteTurnoFabrica = 0;
            aguaContaminadaSiguienteTurno = 0;
            emergenciaAgua_Icono.SetActive(true);
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }
        // With no factories built the building is marked inactive even when the water check
        // passed; its amounts are already zero because they were multiplied by zero.
        if (fabricasActuales <= 0)
        {
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }
    }

    public void ActualizarVentana()
    {
        siguienteTurnoFabricas_Text.text = "x" + (fabricasActuales + fabricasSiguienteTurno);  // Texto de la caja del medio 

        gastoFabricas_Text.text = "<color=red>" + gastoFabricas_Agua + "</color>";   // caja derecha superior
        produceFabricas_Text.text = "<color=green>+" + produceFabricas_Dinero +"</color>";  // caja derecha inferior
        contaminada_Text.text = "<color=red>+" + aguaContaminadaGenerada  + "</color>";
        trabajadores_Necesarios_Text.text = "<b><color=orange>" + trabajadoresNecesarias + "</color></b>";

        // Recomputed from built factories only, so workers reserved by pending builds drop out of
        // this label, though poblacionTrabajadora in Recursos still counts them.
        trabajadoresActuales = trabajadoresNecesarias * fabricasActuales;
        trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales + "</color></b>";

        cambioDinero_Text.text = "<color=green>+" + ((produceFabricas_Dinero * fabricasActuales) + (produceFabricas_Dinero * fabricasSiguienteTurno)).ToString() + "</color>";
        cambioLimpia_Text.text = "<color=red>" + ((gastoFabricas_Agua * fabricasActuales) + (gastoFabricas_Agua * fabricasSiguienteTurno)).ToString() + "</color>";
        cambioContaminada_Text.text = "<color=red>+" + ((aguaContaminadaGenerada * fabricasActuales) + (aguaContaminadaGenerada * fabricasSiguienteTurno)).ToString() + "</color>";
    }

    //Comprueba el contador actual, si es positivo o negativo, y cambia el color de los textos
    private void CheckCantidad_Color()
    {
        siguienteTurnoFabricas_Text.text = "x" + (fabricasActuales + fabricasSiguienteTurno);

        //comprueba el outline de centro y los triangulos
        if ((fabricasSiguienteTurno + fabricasActuales) == fabricasActuales)
        {
            siguienteTurnoFabricas_Text.color = Color.white;
        }
        else
        {
            if ((fabricasSiguienteTurno + fabricasActuales) > fabricasActuales)
            {
                siguienteTurnoFabricas_Text.color = Color.green;
            }
            if ((fabricasSiguienteTurno + fabricasActuales) < fabricasActuales)
            {
                siguienteTurnoFabricas_Text.color = GameController.rojo;
            }
        }

        // Positive deltas are shown as "+n"; negative ones already carry their minus sign from
        // ToString. The early return keeps zero white.
        sumafabricasSiguienteTurno_Text.text = fabricasSiguienteTurno.ToString();
        if (fabricasSiguienteTurno == 0)
        {
            sumafabricasSiguienteTurno_Text.color = Color.white;
            return;
        }
        if (fabricasSiguienteTurno >= 1)
        {
            sumafabricasSiguienteTurno_Text.color = Color.green;
            sumafabricasSiguienteTurno_Text.text = "+" + fabricasSiguienteTurno.ToString();
        }
        if (fabricasSiguienteTurno <= -1)
        {
            sumafabricasSiguienteTurno_Text.color = GameController.rojo;
        }
    }

    public void AbrirFabrica()
    {
        // While a money particle is waiting, clicking the building claims it instead of opening
        // the window.
        if (!recursoParaReclamar)
        {
            AbrirVentana();
            CheckCantidad_Color();
            SoundManager.LoopFabrica_Play();
        }
        else
        {
            ReclamarRecurso();
        }
    }

    public void ReclamarRecurso()
    {
        recursosScript.dineroActual += dineroAcumulado;
        dineroAcumulado = 0;                              // Vaciamos la variable

        // The particle is launched before its reference is cleared; clearing it lets
        // InstanciarRecursoInteractuable spawn a new one later.
        particulaInteractuable.IniciarTrayectoria();
        particulaInteractuable = null;
        recursoParaReclamar = false;
        SoundManager.ClaimGeneral_Play();
    }

    public void CerrarFabrica()
    {
        CerrarVentana();
        SoundManager.LoopFabrica_Stop();
        //Comprobamos si hemos cambiado numero edificios antes de cerrar para sonido +/-
        if (fabricasSiguienteTurno != 0)
        {
            SoundManager.construccionOneShot_Play();
        }
    }

    /// <summary>
    /// Stops the turn animation before its remaining particles and the "Working" animation, and
    /// spawns the claimable particle straight away. It does nothing when no animation is running.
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
        // Only one claimable particle exists at a time; while one waits, further turns spawn no
        // new one.
        if (particulaInteractuable == null)
        {
            ParticulaRecurso particula = Instantiate(particulaDinero, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particulaInteractuable = particula;
            recursoParaReclamar = true;
            particula.targetEnum = ParticulaRecurso.Target.Dinero; // enum trail direction
            particula.target = GameObject.FindGameObjectWithTag("Icono_Dinero");
            particula.distanciaIntro = new Vector3(0, 1.5f, 0);
            particula.iniciar = true;

            // While objective 4 is active, tutorial tooltips are pinned to the new particle and
            // shown. The null check covers a missing tooltip controller.
            if (objetivosScript.checkActivo(4))
            {
                var tooltips = SingletonController<TutorialTooltipController>.Instance;
                if (tooltips != null)
                {
                    tooltips.SetSpriteOnTarget("Cobro_Recursos", particula.sp);

                    tooltips.Show("Cobro_Recursos", 0f);
                    tooltips.Show("Area_Residencias", 0f);
                }
            }
                
        }

        // Cleared on every call, so after this Skip_ParticulaRecurso treats the animation as
        // finished.
        corrutinaInstanciarParticulas = null;
    }

    public void ActivarParticulasRecursos_Turno(float delay = 0f)
    {
        // edificioActivo is written by CalculoProduccion, so stopped factories show no particles
        // if that check ran earlier in the turn.
        if (edificioActivo)
        {
            corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
        }
    }

    IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0f)
    {
        // After the delay, clean water flies from the water icon into the building. One second
        // later contaminated water flies from the building to the water icon, and then the money
        // particle appears.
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
            particula.distanciaIntro = new Vector3(-0.7f, 1, 0);
            particula.iniciar = true;
        }
        InstanciarRecursoInteractuable();
        //Visuales al Turno
        spritePadreAnim.Play("Working");
    }

    /// <summary>
    /// Reports built factories only, leaving out the pending delta.
    /// </summary>
    protected override float GetCantidadActual()
    {
        return fabricasActuales;
    }
}
