using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.InputSystem;


/// <summary>
/// Assistant dialogue window. Each dialogue n is read from the localization keys "dialogo{n}p1",
/// "dialogo{n}p2" and so on, one key per part.
/// </summary>
public class Dialogos : MonoBehaviour
{
    //esta variable siempre la tenemos que chequear en caso de que haya algun error al generar un dialogo en el inspector
    public TextLog textLog;

    [SerializeField]
    public AudioClip[] typeSound = new AudioClip[3];

    public Sprite fondoNormal;
    //fondo dorado para dialogos especiales
    public Sprite fondoDorado;
    //imagen del fondo del balloon, y asi pode cambiarla por el especial
    public UnityEngine.UI.Image fondoBalloon;

    public Sprite martinMarineroSprite;
    public Image imagenMartin;

    //UI que contiene al Asistente (lo contiene todo)
    public GameObject asistenteDialogo;
    //Nombre del que dice el dialogo
    public TextMeshProUGUI nombreDialogo;
    //Texto del dialogo
    public TextMeshProUGUI textoAsistente;
    public Animator anim;

    //Por si hay que esperar a que cierre algun dialogo (solo puede haber 1 al mismo tiempo)
    public bool dialogoEnEspera;
    //Cuando esta activo, el personaje esta dandonos informacion
    private bool dialogoActivado;
    public bool cargarEscenaDialogo;
    private float cooldownCerrarVentana;
    //Cartel de Tutorial que aparece cuando te da la informacion
    public GameObject cartelTutorial;
    private int partesDialogo;
    private int progresoDialogo;
    public AudioSource audioS;
    public AudioClip viejoStart;
    private string textoActual;

    private int mostrarDialogo;
    
    private ObjetivosManager objetivosScript;
    private UI_Canvas canvas;
    private Turnos turnosScript;

    public bool escena2050;
    public GameObject[] imagenesTuto ;
    int x = 0;


    private void Awake()
    {
        objetivosScript = FindObjectOfType<ObjetivosManager>();
        canvas = FindObjectOfType<UI_Canvas>();
        turnosScript = FindObjectOfType<Turnos>();
    }
    
    private void Start()
    {
       // Each intro dialogue is guarded by a PlayerPrefs flag, so it shows only once per save.
       if(escena2050)
       {
        progresoDialogo = 1;
        // These preset values are replaced as soon as SeleccionarTexto counts the real parts.
        partesDialogo = 10; 
        if(cargarEscenaDialogo)
        {
           if(PlayerPrefs.GetInt("PrimerDialogo")==0)
         {
            // Invoke looks the method up by its name string, so renaming AsistenteIntro or
            // AsistenteRegresoViaje breaks this without a compile error.
            Invoke("AsistenteIntro" , 2);
            PlayerPrefs.SetInt("PrimerDialogo", 1);
         }
         if(GameController.viajeTemporal && PlayerPrefs.GetInt("RegresoViaje")==0)
         {
            PlayerPrefs.SetInt("RegresoViaje", 1);
            Invoke("AsistenteRegresoViaje", 1.1f);
         }
        }
        } 
       else
       { 
        if (PlayerPrefs.GetInt("PrimerDialogo2020") == 0)
       {
            ActivarAsistente(8, 2);
            PlayerPrefs.SetInt("PrimerDialogo2020", 1);
       }
       }

        // The single & evaluates both sides. For bools the outcome is the same as with &&.
        if(GameController.SegmentoActual == 4 & PlayerPrefs.GetInt("sequia") == 1 && GameController.escenaActual.name == "NivelJuego")
        {
            ActivarAsistente(9, 1f);
        }
    }
    
    private void CambiarFondoBalloon(Sprite sprite)
    {
        if (fondoBalloon != null)
        {
            fondoBalloon.sprite = sprite;
        }
    }

    public void cambiarImagenTuto()
    {
        // x starts at 0, so the first call shows element 1. Images shown earlier are not hidden
        // again.
        x++;
        if(x< imagenesTuto.Length)
        {imagenesTuto[x].SetActive(true);}
        else
        {cartelTutorial.SetActive(false);}
    }

    void Update()
    {
        //si ya lo activaste, despues te dejamos cooldown de medio segundo
        if (dialogoActivado)
        {
            // Seconds since the window opened. Input is ignored for the first 0.5 s and while
            // textoActual is null.
            cooldownCerrarVentana += 1 * Time.deltaTime;
            if (cooldownCerrarVentana > 0.5f && textoActual != null)
            {
                //Compatibilidad con Mouse y Touch
                if (Input.GetMouseButtonUp(0))
                {
                    //Si es el ultimo mensaje, que se salga de la ventana
                    if (progresoDialogo >= partesDialogo)
                    {
                        // On the last part, a tap while the text is still typing only completes
                        // it. A second tap closes the window.
                        if (textoAsistente.text == textoActual)
                        {
                            StopAllCoroutines();
                            CerrarDialogo();
                        }
                        else
                        {
                            StopAllCoroutines();
                            textoAsistente.text = textoActual;
                        }
                    }
                    else //Mandar el siguiente mensaje
                    {
                        //Si el mensaje esta escrito, siguiente mensaje
                        if (textoAsistente.text == textoActual)
                        {
                            //GIGANTE IMPORTANTE: desactivar cualquier componente del dialogo antes de cargarlo posterior al start para que ande
                            progresoDialogo++;
                            // Stops the running TypeText before the next part starts. It also
                            // stops every other coroutine on this component.
                            StopAllCoroutines();
                            StartCoroutine(SeleccionarTexto(0));
                        }
                        //Si no, que se muestre todo el mensaje de una
                        else
                        {
                            textoAsistente.text = textoActual;
                            StopAllCoroutines();
                        }
                    }
                }

                //Compatibilidad con Gamepad del Input Sistem de Unity
                if (Gamepad.current != null)
                {
                    //Si se toca A salta al siguiente texto seleccionado
                    if (Gamepad.current.aButton.wasPressedThisFrame)
                    {
                        //Si es el ultimo mensaje, que se salga de la ventana
                        if (progresoDialogo >= partesDialogo)
                    {
                        if (textoAsistente.text == textoActual)
                        {
                            StopAllCoroutines();
                            CerrarDialogo();
                        }
                        else
                        {
                            StopAllCoroutines();
                            textoAsistente.text = textoActual;
                        }
                    }
                    else //Mandar el siguiente mensaje
                    {
                        //Si el mensaje esta escrito, siguiente mensaje
                        if (textoAsistente.text == textoActual)
                        {
                            //GIGANTE IMPORTANTE: desactivar cualquier componente del dialogo antes de cargarlo posterior al start para que ande
                            progresoDialogo++;
                            StopAllCoroutines();
                            StartCoroutine(SeleccionarTexto(0));
                        }
                        //Si no, que se muestre todo el mensaje de una
                        else
                        {
                            textoAsistente.text = textoActual;
                            StopAllCoroutines();
                        }
                    }
                    }
                }
            }
        }
    }



    public void CambiarImagenMartin_Marinero()
    {
        imagenMartin.sprite = martinMarineroSprite;
    }

    void AsistenteIntro()
    {
        ActivarAsistente(0);
    }

    void AsistenteRegresoViaje()
    {
        ActivarAsistente(7);
    }




    //Intereactua con el flujo de dialogo

    public void ActivarAsistente(int dialogo, float tiempo = 0)
    {
        // Stays true during the delay, so other code can tell that a dialogue is pending.
        dialogoEnEspera = true;
        StartCoroutine(ActivarAsistenteCorrutina(dialogo, tiempo));
    }

    IEnumerator ActivarAsistenteCorrutina(int dialogo, float tiempo)
    {
        // The city changes window is skipped while the dialogue shows and is reopened in
        // CerrarCorrutina.
        if (UnityEngine.PlayerPrefs.GetInt("cambiosCiudad") == 1 && GameController.escenaActual.name != "Nivel2020")
        {
            canvas.SkipCambiosCiudad_Ventana();
        }

        yield return new WaitForSeconds(tiempo);

        dialogoEnEspera = false;
        mostrarDialogo = dialogo;

        //Vacia el texto para que empiezen en blanco
        textoAsistente.text = "";
        //Activa la ventana del Asistente
        asistenteDialogo.SetActive(true);

        //Desactiva el control de la camara camara
        Camara.movimientoCamara = false;
        //Desactiva los clicks de los edificios de la ciudad
        Edificios.click = false;

        dialogoActivado = true;
        cooldownCerrarVentana = 0;
        textoActual = null; //hasta que SeleccionarTexto lea el primer texto del nuevo dialogo
        progresoDialogo = 1; //1 siempre porque el ultimo solo cierra el dialogo
        // Cancels any typing or earlier activation, so only this dialogue writes to
        // textoAsistente.
        StopAllCoroutines();
        StartCoroutine(SeleccionarTexto(1.2f)); //Corrutina para elegir entre los distintos textos del dialogo

        audioS.pitch = 1;
        audioS.PlayOneShot(viejoStart);

        CambiarFondoBalloon(fondoNormal);
    }

    //Elegir los textos del personaje segun el dialogo
    IEnumerator SeleccionarTexto(float tiempo)
    {
        nombreDialogo.text = Idiomas.keysJSON["nombreMartin"];

        yield return new WaitForSeconds(tiempo);
        // Counts consecutive parts until the first missing key, up to 99. For example, with
        // dialogo3p1 to dialogo3p4 present, partesDialogo is 4.
        partesDialogo = 0;
        for (int i = 1; i < 100; i++)
        {
            string textoJson = string.Format("dialogo{0}p{1}", mostrarDialogo, i);
            if (!Idiomas.keysJSON.HasKey(textoJson))
            {
                break;
            }
            partesDialogo++;
        }
        // Only the part equal to progresoDialogo is shown. If progresoDialogo is past the count,
        // nothing is typed.
        for (int i = 1; i <= partesDialogo; i++)
        {
            if (progresoDialogo == i)
            {
                string textoJson = string.Format("dialogo{0}p{1}", mostrarDialogo, i);
                textoActual = Idiomas.keysJSON[textoJson];
                print(textoActual + "texto actual");
                //Si el texto empieza con * es un dialogo especial del pibe, asi que le cambiamos el color del fondo
                if (textoActual.StartsWith("*"))
                {
                    // The marker is removed before the text is typed and logged, so the
                    // comparisons in Update use the text without it.
                    textoActual = textoActual.Remove(0,1);

                      CambiarFondoBalloon(fondoDorado);
                }
                else
                {
                    CambiarFondoBalloon(fondoNormal);
                }

                StartCoroutine(TypeText(textoActual));
                textLog.Mensaje_Dialogo(textoActual);
            }
        }
    }

    IEnumerator TypeText(string texto)
    {
        // With a LayoutElement, the full text is laid out invisibly for one frame. Its height is
        // then fixed as minHeight, so the balloon does not grow while typing.
        var textLayout = this.textoAsistente.GetComponent<LayoutElement>();

        if (textLayout != null)
        {
            this.textoAsistente.text = texto;
            this.textoAsistente.alpha = 0.0f;

            textLayout.minHeight = 0;
            yield return null;   //adjust the height on the next frame
            float height = this.textoAsistente.rectTransform.sizeDelta.y;
            textLayout.minHeight = height;
            this.textoAsistente.alpha = 1.0f;
        }

        this.textoAsistente.text = "";

        foreach (char c in texto.ToCharArray())
        {
            textoAsistente.text += c;

            // One random click sound per character, at half volume.
            audioS.PlayOneShot(typeSound[Random.Range(0, typeSound.Length)], 0.5f);

            //velocidad de escritura, hacemos un randomrange entre min y max para que no suene tan feo
            float typingSpeed = Random.Range(0.025f, 0.035f);
            yield return new WaitForSeconds(typingSpeed);
        }
    }


    private void CerrarDialogo()
    {
        // Stops typing first, so nothing writes to the text after the close begins.
        StopAllCoroutines();
        StartCoroutine(CerrarCorrutina());
    }

    IEnumerator CerrarCorrutina()
    {
        //Animacion
        anim.Play("DialogoViejo_Salida");
        // The window stays visible for 0.7 s so the exit animation can play before it is hidden.
        yield return new WaitForSeconds(0.7f);

        dialogoActivado = false;

        Camara.movimientoCamara = true;
        Edificios.click = true;
        asistenteDialogo.SetActive(false);
        
        Debug.Log(GameController.tutorialProgreso.ToString()+ " Tutorial");

        //el objetivo se activa directamente despues de que termina el dialogo
       
       if(mostrarDialogo==0)
       {
        objetivosScript.ActivarObjetivo(3);
       }
       if(mostrarDialogo==1)
       {
        objetivosScript.ActivarObjetivo(4);
       }
       if(mostrarDialogo==2)
       {
        objetivosScript.ActivarObjetivo(5);
       }
       if(mostrarDialogo==3)
       {
        objetivosScript.ActivarObjetivo(6);
       }
       if(mostrarDialogo==4)
       {
        objetivosScript.ActivarObjetivo(7);
       }
       if(mostrarDialogo==5)
       {
        objetivosScript.ActivarObjetivo(8);
       }
       if(mostrarDialogo==6)
       {
        objetivosScript.ActivarObjetivo(10);
       }
       if (mostrarDialogo == 7)
       {
            if (GameController.SegmentoActual == 3)
            {
                objetivosScript.ActivarObjetivo(21);
                objetivosScript.TerminarObjetivoActivo(21, 0.05f);
            }
       }
       if(mostrarDialogo==8)
       {
        objetivosScript.ActivarObjetivo(11);
        objetivosScript.ActivarObjetivo(20);
        // Also sets the flag that guards the intro dialogue in Start, so that intro is not shown
        // afterwards.
        PlayerPrefs.SetInt("PrimerDialogo", 1);
       }

        if (UnityEngine.PlayerPrefs.GetInt("cambiosCiudad") == 1 && GameController.escenaActual.name != "Nivel2020")
        {
            canvas.AbrirCambiosCiudad_Ventana(1);
        }

        // Resource particles start only once the dialogue has closed, and only if they are flagged
        // as ready.
        if(turnosScript.particulasRecursosListas)
        {
            turnosScript.Corrutina_ActivarParticulas_Recursos = StartCoroutine(turnosScript.ActivarParticulas_Recursos());
        }

    }    

}
