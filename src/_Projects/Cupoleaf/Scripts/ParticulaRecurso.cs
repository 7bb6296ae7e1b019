/*
 * Moves a resource particle in two stages: a straight intro move by distanciaIntro, then an arc
 * toward the target object. On arrival it plays the matching UI animation and sound; interactive
 * particles also save and advance a turn. Then it destroys itself. OnEnable starts
 * IniciarMovimiento, which records the start and end points and waits. After that, non-interactive
 * particles begin the arc on their own, while interactive ones wait for IniciarTrayectoria. Update
 * moves the object only while iniciar is true, and nothing in this class sets it.
 */
using System.Collections;
using UnityEngine;

public class ParticulaRecurso : MonoBehaviour
{
    public bool interactuable;

    public GameObject target;
    public enum Target
    {
        Ninguno,
        Dinero,
        Agua,
        AguaPotable,
        Comida,
        TemporitaPuntos,
        Social,
        SocialUp,
        SocialDown
    }

    public Target targetEnum;
    public Vector3 distanciaIntro;
    public float duracionIntro;
    public float duracionTrayectoria;

    Vector3 posFinalIntro;
    Vector3 posFinal;
    Vector3 posInicio;
    float distanciaCompletadaIntro;
    float distanciaCompletada;

    public AnimationCurve curve;

    public SpriteRenderer sp;

    void OnEnable()
    {

        StartCoroutine(IniciarMovimiento());

    }



    /// <summary>
    /// Progress along the arc as returned by curve; reaching 1 triggers the arrival handling.
    /// </summary>
    [Range(0f, 1f)]
    public float trayectoria;
    [HideInInspector]
    public bool iniciar;

    /// <summary>
    /// False during the intro move, true once the arc has started.
    /// </summary>
    bool movimientoTrayectoria;


    private void Awake()
    {
        uI_Canvas = FindObjectOfType<UI_Canvas>();
        recursos = FindObjectOfType<Recursos>();

        // Only interactive particles save and advance turns on arrival, so only they look up these
        // references.
        if (interactuable)
        {
            save = FindObjectOfType<SaveData>();
            tunos = FindObjectOfType<Turnos>();

        }

    }

    private UI_Canvas uI_Canvas;
    private SaveData save;
    private Recursos recursos;
    private Turnos tunos;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (iniciar)
        {
            if (!movimientoTrayectoria)
            {
                distanciaCompletadaIntro += Time.deltaTime;
                // Lerp clamps timestep, so once duracionIntro has passed the object rests at
                // posFinalIntro.
                float timestep = distanciaCompletadaIntro / duracionIntro;
                transform.position = Vector3.Lerp(posInicio, posFinalIntro, timestep);
            }
            else
            {
                distanciaCompletada += Time.deltaTime;
                float timestep = distanciaCompletada / duracionTrayectoria;
                // The curve reshapes elapsed time. With a linear curve, duracionTrayectoria 2 and
                // 1 second elapsed, trayectoria is 0.5. Arrival requires the curve's output to
                // reach 1.
                trayectoria = curve.Evaluate(timestep);
                transform.position = SampleParabola(posInicio, posFinal, -1, trayectoria);
            }

            // The arrival handlers are independent ifs keyed by targetEnum. Ninguno and Agua match
            // none of them but still refresh the resource text and destroy the particle.
            if (trayectoria >= 1)
            {
                if (targetEnum == Target.Dinero)
                {

                    uI_Canvas.ActivarAnimacion_Dinero();
                    SoundManager.ClaimDinero_Play();

                }
                if (targetEnum == Target.Comida)
                {
                    uI_Canvas.ActivarAnimacion_Comida();
                    SoundManager.ClaimComida_Play();

                }
                if (targetEnum == Target.TemporitaPuntos)
                {
                    uI_Canvas.ActivarAnimacion_TemporitaPuntos();
                    SoundManager.ClaimTempPI_Play();


                }

                if (targetEnum == Target.Social)
                {
                    recursos.MedidorSocialActualizar();
                    SoundManager.ClaimSocial_Play();

                }
                if (targetEnum == Target.SocialUp)
                {
                    recursos.MedidorSocialActualizar();
                    SoundManager.ClaimSocial_PlayUp();

                }
                if (targetEnum == Target.SocialDown)
                {
                    recursos.MedidorSocialActualizar();
                    SoundManager.ClaimSocial_PlayDown();


                }

                if (targetEnum == Target.AguaPotable)
                {
                    uI_Canvas.ActivarAnimacion_AguaPotable();
                    SoundManager.ClaimAgua_Play();


                }
                if (interactuable)
                {
                    // Nivel2020 has its own save method; every other scene uses Guardar.
                    if (GameController.escenaActual.name == "Nivel2020")
                    {

                        save.Guardar2020();
                    }
                    else
                    {
                        save.Guardar();
                    }
                    tunos.SumasTurno();


                }
                uI_Canvas.ActualizarRecursosText();
                Destroy(gameObject);

            }

        }
    }

    Vector3 SampleParabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Maps t from 0..1 onto -1..1, so 1 - parabolicT² is 0 at both ends and 1 in the middle.
        // At t 0.25 the offset is 0.75 × height, and at t 0.5 it is the full height.
        float parabolicT = t * 2 - 1;
        // When the heights differ by less than 0.1 units, the arc offset is added straight to y,
        // so the height of -1 used by Update bends the path downward.
        if (Mathf.Abs(start.y - end.y) < 0.1f)
        {
            //start and end are roughly level, pretend they are - simpler solution with less steps
            Vector3 travelDirection = end - start;
            Vector3 result = start + t * travelDirection;
            result.y += (-parabolicT * parabolicT + 1) * height;
            return result;
        }
        else
        {

            //start and end are not level, gets more complicated
            Vector3 travelDirection = end - start;
            Vector3 levelDirection = end - new Vector3(start.x, end.y, start.z);
            // The two cross products give a direction perpendicular to the travel line within its
            // vertical plane. If start and end share x and z, both products are zero and the arc
            // offset vanishes.
            Vector3 right = Vector3.Cross(travelDirection, levelDirection);
            Vector3 up = Vector3.Cross(right, travelDirection);
            if (end.y > start.y) up = -up;
            return start + (t * travelDirection) + ((-parabolicT * parabolicT + 1) * height * up.normalized);
        }
    }

    public void Morir()
    {
        // A delayed destroy; movement and arrival handling keep running until it happens.
        Destroy(gameObject, 1.5f);
    }

    IEnumerator IniciarMovimiento()
    {
        // Waiting until the end of the frame lets positions set elsewhere during the enabling
        // frame be in place before they are recorded.
        yield return new WaitForEndOfFrame();
        // The start, intro and final points are all flattened to z = 0.
        transform.position = new Vector3(transform.position.x,transform.position.y,0);
        posFinalIntro = transform.position + distanciaIntro;
        posFinal = target.transform.position;
        posFinal.z = 0;
        posInicio = transform.position;
        // Progress is reset here, so a re-enabled particle starts over.
        trayectoria = 0f;
        distanciaCompletada = 0f;
        distanciaCompletadaIntro = 0f;
        movimientoTrayectoria = false;
        // The extra 0.35 s keeps the particle still for a moment after the intro move ends.
        yield return new WaitForSeconds(duracionIntro + 0.35f);
        if (!interactuable)
        {
            posInicio = transform.position;

            movimientoTrayectoria = true;

            SoundManager.VientoRecruso_Play();


            // A fallback destroy 10 s after the arc starts, in case arrival handling has not
            // already destroyed the object.
            yield return new WaitForSeconds(10f);
            Destroy(gameObject);
        }
    }

    public void IniciarTrayectoria()
    {
        // Called from outside for interactive particles; the arc starts from wherever the intro
        // move left the object.
        posInicio = transform.position;
        movimientoTrayectoria = true;
        SoundManager.VientoRecruso_Play();

    }

}
