/*
 * Models the settlements that surplus population forms. Awake scales the per-settlement
 * consumption and pollution by difficulty, and Start shows those rates, runs CalculoProduccion and
 * applies bought upgrades after a delay. CalculoProduccion derives the active count and this
 * turn's totals from Recursos.poblacionExceso. CalculoCambio forecasts the next turn by adding the
 * homeless that Casas projects. Abrir runs both before opening the window. The particle coroutine
 * animates water and social flows for a turn and can be cut short by Skip_ParticulaRecurso.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Asentaminetos : Edificios
{
    private Casas casasScript;
    public float divisorCosnumo;
    public float consumoLimpia;
    public float produccionContaminada;

    /// <summary>
    /// These next-turn values are written by CalculoProduccion and CalculoCambio for other code to
    /// read.
    /// </summary>
    [HideInInspector] public int socialSiguienteTurno;
    [HideInInspector] public int asentaminetosActivos;
    [HideInInspector] public float limpiaSiguienteTurno;
    [HideInInspector] public float contaminadaSiguienteTunro;

    private Recursos recursosScript;

    /// <summary>
    /// Social change per active settlement: with 4 active the total shown is -4.
    /// </summary>
    [HideInInspector] public int aumentoSocial = -1;

    //ventana
    [HideInInspector] public int activosCambio;
    public TextMeshProUGUI consumoLimpia_Text;
    public TextMeshProUGUI produccionContaminada_Text;
    public TextMeshProUGUI consumoActualLimpia_Text;
    public TextMeshProUGUI produccionActualContaminada_Text;
    public TextMeshProUGUI cambioLimpia_Text;
    public TextMeshProUGUI cambioContaminada_Text;
    public TextMeshProUGUI sinHogarporEdificio;
    public TextMeshProUGUI socialporEdificio;
    public TextMeshProUGUI socialActual;
    public TextMeshProUGUI sinHogarActuales;
    public TextMeshProUGUI activosVentana;
    public TextMeshPro cantidadText;

    [Header("Referencias para Particula de recursos")]
    public GameObject particulaContaminada;
    public GameObject particulaLimpia;
    public GameObject particulaSocial;
    public Animator spritePadreAnim;

    private void Awake()
    {
        // Only difficulties 0, 1 and 2 scale the rates; any other value keeps the inspector
        // values. Awake runs before Start, so the texts set in Start already show scaled rates.
        if (GameController.dificultad == 0)
        {
            consumoLimpia *= GameController.multiplicador_Dificultad_0;
            produccionContaminada *= GameController.multiplicador_Dificultad_0;
        }
        if (GameController.dificultad == 1)
        {
            consumoLimpia *= GameController.multiplicador_Dificultad_1;
            produccionContaminada *= GameController.multiplicador_Dificultad_1;
        }
        if (GameController.dificultad == 2)
        {
            consumoLimpia *= GameController.multiplicador_Dificultad_2;
            produccionContaminada *= GameController.multiplicador_Dificultad_2;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        casasScript = GameObject.FindGameObjectWithTag("Casas").GetComponent<Casas>();
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        consumoLimpia_Text.text = "<color=red>" + consumoLimpia.ToString() + "</color>";
        produccionContaminada_Text.text = "<color=red>+" + produccionContaminada.ToString() + "</color>";
        CalculoProduccion();
        Invoke("activarMejoras", 0.75f);
    }

    private void Update()
    {
        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Cerrar();
            }
        }
    }


    public void activarMejoras()
    {
        // mejoraActivada lives in the shared Recursos, so upgrades 1 and 5 are applied at most
        // once across calls. The int cast truncates: a consumption of 10 becomes 8 (8.5 cut down).
        if (recursosScript.mejoraComprada[1])
        {
            if (recursosScript.mejoraActivada[1] == false)
            {
                recursosScript.mejoraActivada[1] = true;
                consumoLimpia = (int)(consumoLimpia * 0.85f);
                consumoLimpia_Text.text = "<color=red>" + consumoLimpia.ToString() + "</color>";
                produccionContaminada_Text.text = "<color=red>+" + produccionContaminada.ToString() + "</color>";
            }
        }
        if (recursosScript.mejoraComprada[5])
        {
            if (recursosScript.mejoraActivada[5] == false)
            {
                recursosScript.mejoraActivada[5] = true;
                produccionContaminada = (int)(produccionContaminada * 0.85f);
                produccionContaminada_Text.text = "<color=red>+" + produccionContaminada.ToString() + "</color>";
            }
        }
        if (recursosScript.mejoraComprada[8])
        {
            // Uses the count from Start's CalculoProduccion. Flooring a negative rounds down: -1 ×
            // 4 × 0.85 = -3.4 shows as -4.
            socialActual.text = Mathf.FloorToInt((aumentoSocial * asentaminetosActivos) * 0.85f).ToString();
        }
    }

    public void CalculoProduccion()
    {
        // Example: 25 surplus people with a divisor of 10 gives 2 active settlements. At a
        // consumption of 8, that makes limpiaSiguienteTurno 16.
        asentaminetosActivos = Mathf.FloorToInt(recursosScript.poblacionExceso / divisorCosnumo);
        limpiaSiguienteTurno = consumoLimpia * asentaminetosActivos;
        contaminadaSiguienteTunro = produccionContaminada * asentaminetosActivos;
        cantidadText.text = "x" + asentaminetosActivos.ToString();
        activosVentana.text = "x" + asentaminetosActivos.ToString();
        sinHogarActuales.text = recursosScript.poblacionExceso.ToString();
        sinHogarporEdificio.text = divisorCosnumo.ToString();
        socialporEdificio.text = aumentoSocial.ToString();
        socialActual.text = (aumentoSocial * asentaminetosActivos).ToString();
        if (recursosScript.mejoraComprada[8])
        {
            socialActual.text = (0).ToString();
        }

        // edificioActivo false stops ActivarParticulasRecursos_Turno from starting any particles.
        if (asentaminetosActivos <= 0)
        {
            edificioActivo = false;
        }
        else
        {
            edificioActivo = true;
        }
    }

    public void CalculoCambio()
    {
        // Example: 25 surplus plus 7 projected homeless is 32; divided by 10 and floored, that
        // forecasts 3 settlements.
        activosCambio = Mathf.FloorToInt((recursosScript.poblacionExceso + casasScript.sinHogarSiguienteTurno) / divisorCosnumo);
        print("cambios Asentamiento siguiente turno" + activosCambio.ToString());
        cambioLimpia_Text.text = "<color=red>" + (consumoLimpia * activosCambio).ToString() + "</color>";
        cambioContaminada_Text.text = "<color=red>" + "+" + (produccionContaminada * activosCambio).ToString() + "</color>";
        socialporEdificio.text = "<color=red>" + aumentoSocial.ToString() + "</color>";
        // The social forecast multiplies by the current asentaminetosActivos, not by
        // activosCambio.
        int siguienteSocial = aumentoSocial * asentaminetosActivos;
        socialSiguienteTurno = siguienteSocial;
        socialActual.text = "<color=red>" + siguienteSocial.ToString() + "</color>";
    }

    public void Abrir()
    {
        // CalculoProduccion must run first so asentaminetosActivos is fresh when CalculoCambio
        // reads it.
        CalculoProduccion();
        CalculoCambio();
        AbrirVentana();
        SoundManager.LoopAsentamiento_Play();
    }

    public void Cerrar()
    {
        CerrarVentana();
        SoundManager.LoopAsentamiento_Stop();
    }

    public void IrResidencias()
    {
        Cerrar();
        casasScript.AbrirCasas();
    }

    public void Skip_ParticulaRecurso()
    {
        // Only the coroutine stops. Particles already spawned keep going, and later steps,
        // including the Working animation, are skipped.
        if (corrutinaInstanciarParticulas != null)
        {
            StopCoroutine(corrutinaInstanciarParticulas);
            corrutinaInstanciarParticulas = null;
        }
    }

    private Coroutine corrutinaInstanciarParticulas;
    public void ActivarParticulasRecursos_Turno(float delay = 0)
    {
        if (edificioActivo)
        {
            // A second call overwrites this handle, so Skip_ParticulaRecurso can stop only the
            // latest run.
            corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
        }
    }

    IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0)
    {
        // After the delay, a clean particle flies from the Icono_Agua object to this building. One
        // second later, contaminated and social particles fly back to the Icono_Agua and
        // Icono_Social objects. Both tagged objects must exist.
        yield return new WaitForSeconds(delay);

        //spawnear particules limpias a la ciudad
        GameObject salida = GameObject.FindGameObjectWithTag("Icono_Agua");
        ParticulaRecurso scriptP = Instantiate(particulaLimpia, salida.transform.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        scriptP.target = edificioSprite.gameObject;
        scriptP.distanciaIntro = new Vector3(1.2f, 0f, 0f);
        scriptP.iniciar = true;

        yield return new WaitForSeconds(1);

        //spawnear particulas sucias a asentamiento
        ParticulaRecurso scriptC = Instantiate(particulaContaminada, edificioSprite.transform.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        scriptC.target = GameObject.FindGameObjectWithTag("Icono_Agua");
        scriptC.distanciaIntro = new Vector3(-0.7f, 0.7f, 0f);
        scriptC.iniciar = true;

        //Aumento social
        ParticulaRecurso scriptS = Instantiate(particulaSocial, edificioSprite.transform.transform.position, Quaternion.identity).GetComponent<ParticulaRecurso>();
        scriptS.targetEnum = ParticulaRecurso.Target.SocialDown;
        scriptS.target = GameObject.FindGameObjectWithTag("Icono_Social");
        scriptS.distanciaIntro = new Vector3(0f, 0.7f, 0f);
        scriptS.iniciar = true;

        spritePadreAnim.Play("Working");
    }

    protected override float GetCantidadActual()
    {
        // Reports the active settlement count to the base class.
        return asentaminetosActivos;
    }
}
