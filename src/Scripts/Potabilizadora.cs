/*
 * Runs the water purification building. It holds a built count (potabActuales) and a pending
 * change set with the plus and minus buttons. Workers are taken from and returned to the shared
 * Recursos population. Awake scales the costs by difficulty, then Start finds Recursos and
 * UI_Canvas by tag and fills the window. CalculoProduccion sets this turn's figures, or zeroes
 * them when clean water or money fall short. ActivarParticulasRecursos_Turno animates the inputs
 * flying in and leaves one claimable particle; clicking the building then claims
 * aguaPotabAcumulada instead of opening the window.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Potabilizadora : Edificios
{
    Recursos recursosScript;
    UI_Canvas uiScript;


    /// <summary>
    /// The pending change in building count can go negative, down to -potabActuales, because
    /// DestruirEdificio stops once the total reaches zero.
    /// </summary>
    [HideInInspector]
    public float potabSiguienteTurno;

    [Header("Gasto de Agua limpia y Dinero por potabilizadora por turno")]
    public float gastoPotab_Agua;
    public float gastoPotab_Dinero;

    [Header("Produccion de Agua Potable por potabilizadora por turno")]
    public float producePotab_AguaPotable;

    [Header("Trabajadores")]
    public float trabajadoresNecesarias;
    [HideInInspector]
    public float trabajadoresActuales;
    [HideInInspector]
    public float trabajadoresSiguienteTurno;

    /// <summary>
    /// The building starts with one already built.
    /// </summary>
    public float potabActuales = 1;
    [HideInInspector]
    public float aguaLimpiaSiguienteTurnoPotab;
    [HideInInspector]
    public float dineroSiguienteTurnoPotab;
    [HideInInspector]
    public float aguaPotableSiguienteTurnoPotab;
    /// <summary>
    /// This is potable water waiting to be claimed. Particles are only launched while it is above
    /// zero, and ReclamarRecurso empties it.
    /// </summary>
    public float aguaPotabAcumulada;

    [Header("Referencias text - NO TOCAR -")]
    public TextMeshProUGUI siguienteTurnoPotab_Text;
    public TextMeshProUGUI sumassiguienteTurnoPotab_Text;
    public TextMeshProUGUI trabajadores_Necesarios_Text;
    public TextMeshProUGUI gastoAgua_Text;
    public TextMeshProUGUI gastoDinero_Text;
    public TextMeshProUGUI producePotab_Text;
    public TextMeshProUGUI trabajadores_Actuales_Text;
    public TextMeshProUGUI cambioPotable_Text;
    public TextMeshProUGUI cambioLimpia_Text;
    public TextMeshProUGUI cambioDinero_Text;
    public GameObject emergencia_Icono;

    [Header("Referencias para Particula de recursos")]
    public GameObject particulaPotable;
    public GameObject particulaLimpia;
    public GameObject particulaDinero;
    public ParticulaRecurso particulaInteractuable;
    public bool recursoParaReclamar;
    public Animator spritePadreAnim;

    /// <summary>
    /// This holds the running particle coroutine. It is null when no coroutine is pending, which is
    /// how Skip_ParticulaRecurso knows there is something to stop.
    /// </summary>
    Coroutine corrutinaInstanciarParticulas;

    void Start()
    {
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();

        // The window is refreshed a second time, 0.75 s after Start, through activarMejoras.
        Invoke(nameof(activarMejoras), 0.75f);
        ActualizarVentana();
    }

    void Awake()
    {
        // Awake runs before Start, so the window already shows the scaled costs. Each instance
        // multiplies its costs once. A difficulty other than 0, 1 or 2 leaves them unchanged.
        if (GameController.dificultad == 0)
        {
            gastoPotab_Agua *= GameController.multiplicador_Dificultad_0;
            gastoPotab_Dinero *= GameController.multiplicador_Dificultad_0;
        }
        if (GameController.dificultad == 1)
        {
            gastoPotab_Agua *= GameController.multiplicador_Dificultad_1;
            gastoPotab_Dinero *= GameController.multiplicador_Dificultad_1;
        }
        if (GameController.dificultad == 2)
        {
            gastoPotab_Agua *= GameController.multiplicador_Dificultad_2;
            gastoPotab_Dinero *= GameController.multiplicador_Dificultad_2;
        }
    }

    //Ninguna mejora cambia las cifras de la potabilizadora (la de agua potabilizada, 7, la suma Turnos): solo se actualiza la ventana
    public void activarMejoras()
    {
        ActualizarVentana();
    }

    void Update()
    {
        // Escape only closes the window while it is shown in the hierarchy.
        if (ventanaEdificio.activeInHierarchy)// TIENE QUE ESTAR ABIERTA EL AREA
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarPotabilizadora();
            }
        }
    }

    //Botones contador-----------------
    public void AgregarEdificio()
    {
        // Free population must cover one building's workers. For example, 10 people with 6 working
        // and 4 needed is allowed, but 3 free is not.
        if (recursosScript.poblacionActual - recursosScript.poblacionTrabajadora >= trabajadoresNecesarias)
        {
            potabSiguienteTurno = potabSiguienteTurno + 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales + trabajadoresNecesarias;
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora + trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

            ActualizarCambios();
            // The construction icon is hidden again when the net pending change returns to zero,
            // as after a +1 followed by a -1.
            contruccionIcono.SetActive(true);
            //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA POTABILIZADORA DESHABILITARIA
            if (potabSiguienteTurno == 0)
                contruccionIcono.SetActive(false);
        }
        SoundManager.BotonesAreas_PlayMas();
    }
    public void DestruirEdificio()
    {
        // Removal is allowed while the resulting total stays at zero or above. With 2 built, the
        // counter can reach -2.
        if ((potabActuales + potabSiguienteTurno) > 0)
        {
            potabSiguienteTurno = potabSiguienteTurno - 1;

            CheckCantidad_Color();

            trabajadoresActuales = trabajadoresActuales - trabajadoresNecesarias;
            // The removed building's workers are returned to the shared population.
            recursosScript.poblacionTrabajadora = recursosScript.poblacionTrabajadora - trabajadoresNecesarias;

            uiScript.ActualizarRecursosText();

            trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

            ActualizarCambios();
            contruccionIcono.SetActive(true);
        }
        // This check sits outside the if, so it also runs when nothing could be removed.
        if (potabSiguienteTurno == 0)
            contruccionIcono.SetActive(false);
        //NO HACE FALTA CHEQUEAR LOS RECURSOS PORQUE EN EL TURNO SIGUIENTE SERAN NEGATIVOS Y LA POTABILIZADORA DESHABILITARIA
        SoundManager.BotonesAreas_PlayMenos();
    }

    public void CalculoProduccion()
    {
        // The bound simplifies to -gasto × count. With gastoPotab_Agua = -5 and 2 buildings, it is
        // -10 + 20 = 10, so at least 10 clean water is needed. The money check works the same way.
        if (recursosScript.aguaActual >= ((gastoPotab_Agua * potabActuales) + ((-gastoPotab_Agua * potabActuales) * 2))
            && recursosScript.dineroActual >= ((gastoPotab_Dinero * potabActuales) + ((-gastoPotab_Dinero * potabActuales) * 2)))
        {
            // The spending figures keep the sign of the gasto fields, while production is produce
            // × built count.
            aguaPotableSiguienteTurnoPotab = producePotab_AguaPotable * potabActuales;
            aguaLimpiaSiguienteTurnoPotab = gastoPotab_Agua * potabActuales;
            dineroSiguienteTurnoPotab = gastoPotab_Dinero * potabActuales;
            emergencia_Icono.SetActive(false);
            edificioActivo = true;
            EstadoActivo_Marca(true);
        }
        else   //SI NO HAY AGUA O DINERO AL INICIO DE TURNO
        {
            aguaPotableSiguienteTurnoPotab = 0;
            aguaLimpiaSiguienteTurnoPotab = 0;
            dineroSiguienteTurnoPotab = 0;
            emergencia_Icono.SetActive(true);
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }
        // With no buildings, the building is marked inactive even when resources sufficed.
        if (potabActuales <= 0)
        {
            edificioActivo = false;
            EstadoActivo_Marca(false);
        }
    }

    public void ActualizarVentana()
    {
        siguienteTurnoPotab_Text.text = "x" + (potabActuales + potabSiguienteTurno);      // Texto de la caja del medio
        producePotab_Text.text = "<color=green>+" + producePotab_AguaPotable + "</color>";
        gastoAgua_Text.text = "<color=red>" + gastoPotab_Agua + "</color>";
        gastoDinero_Text.text = "<color=red>" + gastoPotab_Dinero + "</color>";
        trabajadores_Necesarios_Text.text = "<b><color=orange>" + trabajadoresNecesarias + "</color></b>";
        // The worker count is recomputed from the built count alone, so workers for pending
        // additions do not appear here.
        trabajadoresActuales = trabajadoresNecesarias * potabActuales;
        trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales + "</color></b>";

        ActualizarCambios();
    }

    // Lo que cambia con los edificios actuales + los del siguiente turno
    void ActualizarCambios()
    {
        // Totals include pending changes. For example, producing 3 with 2 built and +1 pending
        // shows +9.
        cambioPotable_Text.text = "<color=green>+" + ((producePotab_AguaPotable * potabActuales) + (producePotab_AguaPotable * potabSiguienteTurno)).ToString() + "</color>";
        cambioLimpia_Text.text = "<color=red>" + ((gastoPotab_Agua * potabActuales) + (gastoPotab_Agua * potabSiguienteTurno)).ToString() + "</color>";
        cambioDinero_Text.text = "<color=red>" + ((gastoPotab_Dinero * potabActuales) + (gastoPotab_Dinero * potabSiguienteTurno)).ToString() + "</color>";
    }

    //Comprueba el contador actual, si es positivo o negativo, y cambia el color de los textos
    private void CheckCantidad_Color()
    {
        siguienteTurnoPotab_Text.text = "x" + (potabActuales + potabSiguienteTurno);

        //comprueba el outline de centro y los triangulos
        if ((potabSiguienteTurno + potabActuales) == potabActuales)
        {
            siguienteTurnoPotab_Text.color = Color.white;
        }
        else
        {
            if ((potabSiguienteTurno + potabActuales) > potabActuales)
            {
                siguienteTurnoPotab_Text.color = Color.green;
            }
            if ((potabSiguienteTurno + potabActuales) < potabActuales)
            {
                siguienteTurnoPotab_Text.color = GameController.rojo;
            }
        }

        sumassiguienteTurnoPotab_Text.text = potabSiguienteTurno.ToString();
        // A zero change returns early in white. A positive change gets an explicit "+", while a
        // negative one already carries its "-" from ToString.
        if (potabSiguienteTurno == 0)
        {
            sumassiguienteTurnoPotab_Text.color = Color.white;
            return;
        }
        if (potabSiguienteTurno >= 1)
        {
            sumassiguienteTurnoPotab_Text.color = Color.green;
            sumassiguienteTurnoPotab_Text.text = "+" + potabSiguienteTurno.ToString();
        }
        if (potabSiguienteTurno <= -1)
        {
            sumassiguienteTurnoPotab_Text.color = GameController.rojo;
        }
    }

    public void AbrirPotabilizadora()
    {
        // A waiting particle takes priority, so the click claims it instead of opening the window.
        if (!recursoParaReclamar)
        {
            AbrirVentana();
            CheckCantidad_Color();
            SoundManager.LoopPotab_Play();
        }
        else
        {
            ReclamarRecurso();
        }
    }

    public void ReclamarRecurso()
    {
        // The whole accumulated amount moves to Recursos at once. Clearing particulaInteractuable
        // lets InstanciarRecursoInteractuable create a new particle next turn.
        recursosScript.aguaPotableActual += aguaPotabAcumulada;
        aguaPotabAcumulada = 0;                              // Vaciamos la variable

        particulaInteractuable.IniciarTrayectoria();
        particulaInteractuable = null;
        recursoParaReclamar = false;
        SoundManager.ClaimGeneral_Play();
    }

    public void CerrarPotabilizadora()
    {
        CerrarVentana();
        SoundManager.LoopPotab_Stop();
        //Comprobamos si hemos cambiado numero edificios antes de cerrar para sonido +/-
        if (potabSiguienteTurno != 0)
        {
            // If the pending count changed while the window was open, closing it plays the
            // construction sound.
            SoundManager.construccionOneShot_Play();
        }
    }

    public void Skip_ParticulaRecurso()
    {
        // Skipping stops the animation and spawns the claimable particle straight away. After the
        // coroutine ends the field is null, so a late skip does nothing.
        if (corrutinaInstanciarParticulas != null)
        {
            StopCoroutine(corrutinaInstanciarParticulas);

            InstanciarRecursoInteractuable();
        }
    }

    public void InstanciarRecursoInteractuable()
    {
        // At most one claimable particle exists per building, so an unclaimed one is not doubled
        // by later turns.
        if (particulaInteractuable == null)
        {
            ParticulaRecurso particula = Instantiate(particulaPotable, edificioSprite.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particulaInteractuable = particula;
            recursoParaReclamar = true;
            particula.targetEnum = ParticulaRecurso.Target.AguaPotable; // enum trail direction
            particula.target = GameObject.FindGameObjectWithTag("Icono_Agua");
            particula.distanciaIntro = new Vector3(0, 1.5f, 0);
            particula.iniciar = true;
        }

        corrutinaInstanciarParticulas = null;
    }

    public void ActivarParticulasRecursos_Turno(float delay = 0f)
    {
        // Without accumulated water, no animation and no claimable particle are produced.
        if (aguaPotabAcumulada > 0)
        {
            corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
        }
    }

    /// <summary>
    /// The sequence is: wait the delay, send clean-water and money particles from their icons to
    /// the building, wait 1 s, spawn the claimable potable particle and play "Working".
    /// </summary>
    IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        {
            ParticulaRecurso particula = Instantiate(particulaLimpia, GameObject.FindGameObjectWithTag("Icono_Agua").transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particula.target = edificioSprite.gameObject;
            particula.distanciaIntro = new Vector3(1.2f, 0, 0);
            particula.iniciar = true;
        }
        {
            ParticulaRecurso particula = Instantiate(particulaDinero, GameObject.FindGameObjectWithTag("Icono_Dinero").transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();

            particula.target = edificioSprite.gameObject;
            particula.distanciaIntro = new Vector3(0, -1f, 0);
            particula.iniciar = true;
        }

        yield return new WaitForSeconds(1f);
        InstanciarRecursoInteractuable();
        //Visuales al Turno
        spritePadreAnim.Play("Working");
    }

    /// <summary>
    /// Gives the base class the built count, leaving out the pending change.
    /// </summary>
    protected override float GetCantidadActual()
    {
        return potabActuales;
    }
}
