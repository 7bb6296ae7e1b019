/*
 * Tracks the game's story objectives: it builds their catalogue from saved PlayerPrefs flags and
 * localized text, shows each one as a completed, active or pending card, and moves objectives
 * between those states. Awake caches the StoreController before Start runs, so the reward step
 * that finishing an objective takes already has its target. Start optionally builds the catalogue
 * and cards, then runs scene checks that activate or finish objectives through delayed coroutines.
 * Activating moves a card from the pending to the active list; finishing moves it to the completed
 * panel. Both steps persist a flag, show an announcement and refresh the active counter, and
 * finishing can also award coins, chain another objective and advance the story segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Objectives window building; inherits the window object, the click flag and CerrarVentana from
/// Edificios.
/// </summary>
public class ObjetivosManager : Edificios

{
    /// <summary>
    /// Master catalogue, in ID order when filled by ListaDeObjetivos; its terminado flags are what
    /// checkTerminado reads.
    /// </summary>
    public List<Objetivo> objetivosList = new List<Objetivo>();
    /// <summary>
    /// Objectives that are neither finished nor in progress; ActivarCorrutina only picks IDs from
    /// here.
    /// </summary>
    public List<Objetivo> pendientesList = new List<Objetivo>();
    /// <summary>
    /// Objectives in progress, in the order they became active; checkActivo and
    /// TerminarObjetivoActivo search only this list.
    /// </summary>
    public List<Objetivo> activosList = new List<Objetivo>();

    /// <summary>
    /// Card prefabs for each state, plus the UI parents the cards are instantiated under.
    /// </summary>
    public GameObject objetoPendientes, objetoActivos, objetoCompletados, contenedorPendientes, contenedorActivos, contenedorTerminados;
    public GameObject anuncioObjetivo, ventanaActuales, ventanaPendientes;
    public Image imagenAnuncio;
    public Sprite nuevoObjImagen, terminadoObjImagen;
    public TextMeshProUGUI textoAnuncio;

    /// <summary>
    /// When false, Start skips building the catalogue and cards, and works with whatever the lists
    /// already hold.
    /// </summary>
    public bool iniciarListas;

    /// <summary>
    /// Label showing how many objectives are active; it is refreshed after each activation and
    /// completion.
    /// </summary>
    public TextMeshProUGUI contadorActivas;
    public GameObject objetoContadorActivas;
    
    StoreController storeController;


    void Start()
    {
        if (iniciarListas)
        {
            ListaDeObjetivos();
            InstanciarObjetos();
        }
        // Shows the counter from the start, so it is visible even with zero active objectives.
        objetoContadorActivas.SetActive(true);
        contadorActivas.text = activosList.Count.ToString();
        print("start Objetivos");
        // Both scene checks only start coroutines, so their activations land after Start returns;
        // WaitForSeconds yields at least one frame even at zero.
        CheckObjetivosStart_2020();
        CheckObjetivosStart_2050();
    }

    private void Awake()
    {
        // Done in Awake so storeController is set before any completion coroutine started from
        // Start can call AgregarMonedas.
        storeController = FindObjectOfType<StoreController>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Activates objective 13 after 2 seconds once neither 11 nor 20 is active; an objective that
    /// is still pending also counts as not active.
    /// </summary>
    void CheckObjetivo_11y20()
    {
        if (!checkActivo(20) && !checkActivo(11))
        {
            print("PASE PARTE 2");
            ActivarObjetivo(13, 2);
        }
    }

  

    /// <summary>
    /// Opens only when the window is closed and the inherited click flag is set. Clearing the flag
    /// makes repeated presses do nothing, and camera movement is frozen while the window is open.
    /// </summary>
    public void AbrirVentanaObjetivos()
    {
        if (!ventanaEdificio.activeInHierarchy && click)
        {
            click = false;
            ventanaEdificio.SetActive(true);
            Camara.movimientoCamara = false;
            SoundManager.AbrirVentana_Play();
        }
    }

    /// <summary>
    /// Tab buttons; each shows its own panel and hides the other, so only one list is visible at a
    /// time.
    /// </summary>
    public void Boton_Actuales()
    {
        ventanaActuales.SetActive(true);
        ventanaPendientes.SetActive(false);
        SoundManager.Ok_Play();
    }
    public void Boton_Pendientes()
    {
        ventanaPendientes.SetActive(true);
        ventanaActuales.SetActive(false);
        SoundManager.Ok_Play();
    }
    void CheckObjetivosStart_2020()
    {
        // Checkea los Objetivos cuando se carga la escena Nivel2020
        if (GameController.escenaActual.name == "Nivel2020")
        {

            // If objective 22 is still active when this scene loads, it is finished with no extra
            // delay.
            if (checkActivo(22))
            {
                // Saca objetivo View 2020
                TerminarObjetivoActivo(22, 0);
            }
        }

    }

    /// <summary>
    /// Only one of this check and CheckObjetivosStart_2020 acts per scene load, because they test
    /// opposite conditions on the scene name.
    /// </summary>
    void CheckObjetivosStart_2050()
    {
        // Checkea los Objetivos cuando se carga una escena distinta de Nivel2020
        if (GameController.escenaActual.name != "Nivel2020")
        {
            
            // These activations can safely run on every load: ActivarCorrutina ignores any ID that
            // is no longer pending, so an objective already active or finished is not duplicated.
            if (checkTerminado(12))
            {
                ActivarObjetivo(15, 1);
            }
            if (checkTerminado(23))
            {


                ActivarObjetivo(16, 1);
                print("Se activo 16 en checkObjetivosStart_2050");
            }
            // Objective 18 requires both 16 and 23 to be finished, for example when 23 finished
            // earlier and 16 in a later session.
            if(checkTerminado(16) && checkTerminado(23))
            {


                ActivarObjetivo(18,0);
                print("Se activo 18 en checkObjetivosStart_2050");
            }

            // Segment 3 is reached by finishing objectives flagged cambiaSegmento, such as 10 or
            // 13.
            if(GameController.SegmentoActual == 3)
            {
                ActivarObjetivo(21, 1);
               
            }

        }

    }

    /// <summary>
    /// Sorts each catalogue entry by state. Finished entries get a completed card, entries in
    /// progress go through AgregarActivo, and all others are added to pendientesList with a card
    /// showing their hint instead of their description. A finished flag wins over an in-progress
    /// flag.
    /// </summary>
    public void InstanciarObjetos()
    {
        

        foreach (Objetivo x in objetivosList)
        {
            if (x.terminado == true)
            {
                GameObject temp = Instantiate(objetoCompletados, new Vector3(0, 0, 0), Quaternion.identity, contenedorTerminados.transform);
                // Resets the anchored position so the container's layout decides where the card
                // sits, rather than the world position passed to Instantiate.
                temp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                // Keeps the card on the objective so it can be destroyed later when the objective
                // changes state.
                x.objeto = temp;
                TextMeshProUGUI temp_nombre = temp.transform.Find("Nombre").GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI temp_descripcion = temp.transform.Find("Descripcion").GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI temp_completado = temp.transform.Find("Completado").GetComponent<TextMeshProUGUI>();
                temp_nombre.text = x.nombre;
                temp_descripcion.text = x.descripcion;
                temp_completado.text = (string)Idiomas.keysJSON["completado"];
                TextMeshProUGUI temp_year = temp.transform.Find("Year").GetComponent<TextMeshProUGUI>();
                // Year label, for example escena "2050" gives the localized year word followed by
                // " 2050". Escena "2020" is shown as 2022, and an empty escena leaves the label
                // blank.
                if (x.escena == "")
                    temp_year.text = "";
                else
                {
                    temp_year.text = (string)Idiomas.keysJSON["año"] + " " + x.escena;
                    if(x.escena == "2020")
                    {
                        temp_year.text = (string)Idiomas.keysJSON["año"] + " 2022";
                    }
                }


            }
            else if (x.enProgreso == true)
            {
                // Entries in progress are not added to pendientesList, so ActivarObjetivo cannot
                // pick them again.
                AgregarActivo(x);
            }

            else
            {
                pendientesList.Add(x);
                GameObject temp = Instantiate(objetoPendientes, new Vector3(0, 0, 0), Quaternion.identity, contenedorPendientes.transform);
                temp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                x.objeto = temp;
                TextMeshProUGUI temp_nombre = temp.transform.Find("Nombre").GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI temp_descripcion = temp.transform.Find("Descripcion").GetComponent<TextMeshProUGUI>();
                temp_nombre.text = x.nombre;
                // Pending cards show the hint text, not the description, so the goal stays hidden
                // until the objective is activated.
                temp_descripcion.text = x.pista;
                TextMeshProUGUI temp_year = temp.transform.Find("Year").GetComponent<TextMeshProUGUI>();
                if (x.escena == "")
                    temp_year.text = "";
                else
                {
                    temp_year.text = (string)Idiomas.keysJSON["año"] + " " + x.escena;
                    if (x.escena == "2020")
                    {
                        temp_year.text = (string)Idiomas.keysJSON["año"] + " 2022";
                    }
                }
            }

        }
    }

    /// <summary>
    /// Adds the objective to the active list, marks it in progress and builds its card. Both
    /// InstanciarObjetivos and activation use this method, so the card layout stays the same
    /// whichever way the objective arrives.
    /// </summary>
    public void AgregarActivo(Objetivo x)
    {
        activosList.Add(x);
        GameObject temp = Instantiate(objetoActivos, objetoActivos.transform.position, Quaternion.identity, contenedorActivos.transform);
        // Clears any rotation inherited from the prefab's transform, so the card sits upright in
        // the container.
        temp.transform.localEulerAngles = Vector3.forward * 0;
        temp.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        x.objeto = temp;
        x.enProgreso = true;
        TextMeshProUGUI temp_nombre = temp.transform.Find("Nombre").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI temp_descripcion = temp.transform.Find("Descripcion").GetComponent<TextMeshProUGUI>();
        temp_nombre.text = x.nombre;
        temp_descripcion.text = x.descripcion;
        TextMeshProUGUI temp_year = temp.transform.Find("Year").GetComponent<TextMeshProUGUI>();
        if (x.escena == "")
            temp_year.text = "";
        else
        {
            temp_year.text = (string)Idiomas.keysJSON["año"] + " " + x.escena;
            if (x.escena == "2020")
            {
                temp_year.text = (string)Idiomas.keysJSON["año"] + " 2022";
            }
        }
        // Moves the new card to the first child slot, so the newest active objective is shown at
        // the top.
        temp.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// The delay is in seconds, and zero still defers the work by a frame. An ID that is not
    /// pending by the time the wait ends does nothing.
    /// </summary>
    public void ActivarObjetivo(int numeroID, float tiempo = 0)
    {
        StartCoroutine(ActivarCorrutina(numeroID, tiempo));
    }
    public IEnumerator ActivarCorrutina(int numeroID, float tiempo = 0)
    {
        yield return new WaitForSeconds(tiempo);

        foreach (Objetivo x in pendientesList)
        {
            // The enProgreso test excludes an entry that is already active even if it still sits
            // in the pending list.
            if (x.ID == numeroID && !x.enProgreso)
            {
                // The pending card is destroyed before AgregarActivo replaces x.objeto with the
                // new active card; in the other order the reference to the old card would be lost.
                Destroy(x.objeto);
                AgregarActivo(x);
                // Removing from the list being enumerated is only allowed because the loop breaks
                // right after; continuing would make the enumerator throw.
                pendientesList.Remove(x);
                Anuncio(1);
                // Saved by ID, for example "activo15", which ListaDeObjetivos and CrearObjetivo
                // read back on the next load.
                PlayerPrefs.SetInt("activo" + x.ID, 1);

                objetoContadorActivas.SetActive(true);
                contadorActivas.text = activosList.Count.ToString();

                // Listeners receive the objective that was just activated; the null-conditional
                // call makes having no subscribers harmless.
                EventoActivarObjetivo?.Invoke(x);

                break;
            }
        }
        
    }

    /// <summary>
    /// Raised once for each successful activation, after the card, the saved flag and the counter
    /// are updated.
    /// </summary>
    public System.Action<Objetivo> EventoActivarObjetivo;

    /// <summary>
    /// Finishes an active objective after the delay. An ID that is not in activosList at that
    /// moment is ignored.
    /// </summary>
    public void TerminarObjetivoActivo(int numeroID, float delay = 0)
    {
        StartCoroutine(TerminarObjetivoCorrutina(numeroID, delay));
    }
    IEnumerator TerminarObjetivoCorrutina(int numeroID, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        foreach (Objetivo x in activosList)
        {
            if (x.ID == numeroID && x.enProgreso)
            {
                Destroy(x.objeto);
                activosList.Remove(x);
                Anuncio(0);
                // Saved by ID, for example "terminado10", which is the key the loaders read to
                // mark the entry finished.
                PlayerPrefs.SetInt("terminado" + x.ID, 1);
                // For example, finishing objective 10 raises segment 1 to 2 and saves 2 under
                // "segmento", which ListaDeObjetivos restores on the next load.
                if (x.cambiaSegmento == true)
                {
                    GameController.SegmentoActual++;
                    print("Segmento Cambio a: " + GameController.SegmentoActual + " (Objetivo " + x.ID + ")");
                    PlayerPrefs.SetInt("segmento", GameController.SegmentoActual);
                }

                objetoContadorActivas.SetActive(true);
                // Refreshed after the Remove, so finishing the only active objective shows 0.
                contadorActivas.text = activosList.Count.ToString();


                // The completed card is not stored in x.objeto, and no later step in this class
                // destroys it.
                GameObject temp = Instantiate(objetoCompletados, objetoActivos.transform.position, Quaternion.identity, contenedorTerminados.transform);
                temp.transform.localEulerAngles = Vector3.forward * 0;
                TextMeshProUGUI temp_nombre = temp.transform.Find("Nombre").GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI temp_descripcion = temp.transform.Find("Descripcion").GetComponent<TextMeshProUGUI>();
                temp_nombre.text = x.nombre;
                temp_descripcion.text = x.descripcion;
                TextMeshProUGUI temp_year = temp.transform.Find("Year").GetComponent<TextMeshProUGUI>();
                if (x.escena == "")
                    temp_year.text = "";
                else
                {
                    temp_year.text = (string)Idiomas.keysJSON["año"] + " " + x.escena;
                    if (x.escena == "2020")
                    {
                        temp_year.text = (string)Idiomas.keysJSON["año"] + " 2022";
                    }
                }

                // Completion is written back to the master list by matching ID, because
                // checkTerminado reads objetivosList rather than activosList.
                foreach (Objetivo y in objetivosList)
                {
                    
                    if (y.ID == x.ID)
                        y.terminado = true;
                }

                // Every completed objective awards a fixed 50 coins through the store.
                storeController.AgregarMonedas(50);

                // Chaining: objective 15, whose activarOtroObjetivo is 23, activates 23 two
                // seconds after it finishes. Zero means no follow-up.
                if (x.activarOtroObjetivo != 0)
                {
                    ActivarObjetivo(x.activarOtroObjetivo, 2f);
                }

                // Stops after the first match, which also ends enumeration after the Remove above.
                break;
            }
        }
    }

    /// <summary>
    /// True only while the objective sits in activosList and is flagged in progress; a finished
    /// objective returns false.
    /// </summary>
    public bool checkActivo(int id)

    {
        foreach (Objetivo x in activosList)
        {
            if (x.ID == id && x.enProgreso)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Reads the terminado flag across the whole catalogue, so it returns true for objectives that
    /// were finished in earlier sessions as well as in this one.
    /// </summary>
    public bool checkTerminado(int id)
    {
        foreach (Objetivo x in objetivosList)
        {
            if (x.ID == id && x.terminado)
                return true;
        }
        return false;

    }

    /// <summary>
    /// Any estado other than 0 or 1 still shows the banner, with the previous sprite and text left
    /// unchanged.
    /// </summary>
    public void Anuncio(int estado)
    // Anuncio = 0 : Objetivo Terminado
    // Anuncio = 1 : Nuevo Objetivo activado
    {
        // Switching the banner off first means the final SetActive(true) re-enables it even if it
        // is already showing, so its components receive OnEnable again.
        ApagarAnuncio();
        if (estado == 0)
        {
            imagenAnuncio.sprite = terminadoObjImagen;
            textoAnuncio.text = (string)Idiomas.keysJSON["objetivoCompletado"];
            SoundManager.objetivoTerminado_Play();
        }
        if (estado == 1)
        {
            imagenAnuncio.sprite = nuevoObjImagen;
            textoAnuncio.text = (string)Idiomas.keysJSON["nuevoObjetivo"];
            SoundManager.nuevoobjetivo_Play();
        }
        anuncioObjetivo.SetActive(true);

    }

    public void ApagarAnuncio()
    {
        anuncioObjetivo.SetActive(false);
    }

    /// <summary>
    /// Keys are written by list position, for example "terminado5", which matches the ID-based keys
    /// only while the list holds IDs in order, as ListaDeObjetivos builds it.
    /// </summary>
    public void GuardarObjetivos()
    {
        
        int i = 0;
        foreach (Objetivo x in objetivosList)
        {
            if (x.enProgreso)

                PlayerPrefs.SetInt("progreso" + i, 1);
            else
                PlayerPrefs.SetInt("progreso" + i, 0);
            if (x.terminado)

                PlayerPrefs.SetInt("terminado" + i, 1);
            else
                PlayerPrefs.SetInt("terminado" + i, 0);
            i++;
        }

    }

    /// <summary>
    /// Each block indexes objetivosList by a fixed position, so the list must be empty when this
    /// runs and the entries must be added in ID order. Each objective reads "activo"+ID and
    /// "terminado"+ID, with anything other than 1 meaning false.
    /// </summary>
    void ListaDeObjetivos()
    {

        //ID 0 - EXTRA
        objetivosList.Add(new Objetivo());
        // Objective 0 reads only its finished flag; its in-progress flag is never loaded here.
        if (PlayerPrefs.GetInt("terminado0") == 1)
            objetivosList[0].terminado = true;
        else
            objetivosList[0].terminado = false;
        objetivosList[0].ID = 0;
        objetivosList[0].escena = "";
        objetivosList[0].nombre = "Secret";
        objetivosList[0].descripcion = Idiomas.objetivo0_Descripcion;
        objetivosList[0].pista = "Advance in the story";

        //ID 1 - EXTRA
        objetivosList.Add(new Objetivo());
        if (PlayerPrefs.GetInt("activo1") == 1)

            objetivosList[1].enProgreso = true;
        else
            objetivosList[1].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado1") == 1)
            objetivosList[1].terminado = true;
        else
            objetivosList[1].terminado = false;
        objetivosList[1].ID = 1;
        objetivosList[1].escena = "";
        objetivosList[1].nombre = "Secret 2";
        objetivosList[1].descripcion = Idiomas.objetivo1_Descripcion;
        objetivosList[1].pista = "Advance in the story";


        //ID 2 - EXTRA
        objetivosList.Add(new Objetivo());
        objetivosList[2].enProgreso = false;
        if (PlayerPrefs.GetInt("activo2") == 1)
            objetivosList[2].enProgreso = true;
        else
            objetivosList[2].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado2") == 1)
            objetivosList[2].terminado = true;
        else
            objetivosList[2].terminado = false;
        objetivosList[2].ID = 2;
        objetivosList[2].escena = "";
        objetivosList[2].nombre = "Sign";
        objetivosList[2].descripcion = "Bien echo!";
        objetivosList[2].pista = "...";




        //ID 3
        objetivosList.Add(new Objetivo());
        // This default is always replaced by the saved flag just below, so a fresh save with no
        // key starts the objective as pending.
        objetivosList[3].enProgreso = true;
        if (PlayerPrefs.GetInt("activo3") == 1)

            objetivosList[3].enProgreso = true;
        else
            objetivosList[3].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado3") == 1)

            objetivosList[3].terminado = true;
        else
            objetivosList[3].terminado = false;
        objetivosList[3].ID = 3;
        objetivosList[3].escena = "2050";
        objetivosList[3].nombre = (string)Idiomas.keysJSON["objetivo3Titulo"];
        objetivosList[3].descripcion = (string)Idiomas.keysJSON["objetivo3Desc"];
        objetivosList[3].pista = (string)Idiomas.keysJSON["pistaTutorial"];


        //ID 4
        objetivosList.Add(new Objetivo());
        objetivosList[4].enProgreso = true;
        if (PlayerPrefs.GetInt("activo4") == 1)

            objetivosList[4].enProgreso = true;
        else
            objetivosList[4].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado4") == 1)

            objetivosList[4].terminado = true;
        else
            objetivosList[4].terminado = false;
        objetivosList[4].ID = 4;
        objetivosList[4].escena = "2050";
        objetivosList[4].nombre = (string)Idiomas.keysJSON["objetivo4Titulo"];
        objetivosList[4].descripcion = (string)Idiomas.keysJSON["objetivo4Desc"];
        objetivosList[4].pista = (string)Idiomas.keysJSON["pistaTutorial"];


        //ID 5
        objetivosList.Add(new Objetivo());
        objetivosList[5].enProgreso = true;
        if (PlayerPrefs.GetInt("activo5") == 1)

            objetivosList[5].enProgreso = true;
        else
            objetivosList[5].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado5") == 1)

            objetivosList[5].terminado = true;
        else
            objetivosList[5].terminado = false;
        objetivosList[5].ID = 5;
        objetivosList[5].escena = "2050";
        objetivosList[5].nombre = (string)Idiomas.keysJSON["objetivo5Titulo"];
        objetivosList[5].descripcion = (string)Idiomas.keysJSON["objetivo5Desc"];
        objetivosList[5].pista = (string)Idiomas.keysJSON["pistaTutorial"];


        //ID 6
        objetivosList.Add(new Objetivo());
        objetivosList[6].enProgreso = true;
        if (PlayerPrefs.GetInt("activo6") == 1)

            objetivosList[6].enProgreso = true;
        else
            objetivosList[6].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado6") == 1)

            objetivosList[6].terminado = true;
        else
            objetivosList[6].terminado = false;
        objetivosList[6].ID = 6;
        objetivosList[6].escena = "2050";
        objetivosList[6].nombre = (string)Idiomas.keysJSON["objetivo6Titulo"];
        objetivosList[6].descripcion = (string)Idiomas.keysJSON["objetivo6Desc"];
        objetivosList[6].pista = (string)Idiomas.keysJSON["pistaTutorial"];


        //ID 7
        objetivosList.Add(new Objetivo());
        objetivosList[7].enProgreso = true;
        if (PlayerPrefs.GetInt("activo7") == 1)

            objetivosList[7].enProgreso = true;
        else
            objetivosList[7].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado7") == 1)

            objetivosList[7].terminado = true;
        else
            objetivosList[7].terminado = false;
        objetivosList[7].ID = 7;
        objetivosList[7].escena = "2050";
        objetivosList[7].nombre = (string)Idiomas.keysJSON["objetivo7Titulo"];
        objetivosList[7].descripcion = (string)Idiomas.keysJSON["objetivo7Desc"];
        objetivosList[7].pista = (string)Idiomas.keysJSON["pistaTutorial"];

        //ID 8
        objetivosList.Add(new Objetivo());
        objetivosList[8].enProgreso = true;
        if (PlayerPrefs.GetInt("activo8") == 1)

            objetivosList[8].enProgreso = true;
        else
            objetivosList[8].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado8") == 1)

            objetivosList[8].terminado = true;
        else
            objetivosList[8].terminado = false;
        objetivosList[8].ID = 8;
        objetivosList[8].escena = "2050";
        objetivosList[8].nombre = (string)Idiomas.keysJSON["objetivo8Titulo"];
        objetivosList[8].descripcion = (string)Idiomas.keysJSON["objetivo8Desc"];
        objetivosList[8].pista = (string)Idiomas.keysJSON["pistaHistoria"];


        //ID 9
        objetivosList.Add(new Objetivo());
        objetivosList[9].enProgreso = true;
        if (PlayerPrefs.GetInt("activo9") == 1)

            objetivosList[9].enProgreso = true;
        else
            objetivosList[9].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado9") == 1)

            objetivosList[9].terminado = true;
        else
            objetivosList[9].terminado = false;
        objetivosList[9].ID = 9;
        objetivosList[9].escena = "2050";
        objetivosList[9].nombre = (string)Idiomas.keysJSON["objetivo9Titulo"];
        objetivosList[9].descripcion = (string)Idiomas.keysJSON["objetivo9Desc"];
        objetivosList[9].pista = (string)Idiomas.keysJSON["pistaHistoria"];


        //ID 10
        objetivosList.Add(new Objetivo());
        objetivosList[10].enProgreso = true;
        if (PlayerPrefs.GetInt("activo10") == 1)

            objetivosList[10].enProgreso = true;
        else
            objetivosList[10].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado10") == 1)

            objetivosList[10].terminado = true;
        else
            objetivosList[10].terminado = false;
        objetivosList[10].ID = 10;
        objetivosList[10].escena = "2050";
        objetivosList[10].nombre = (string)Idiomas.keysJSON["objetivo10Titulo"];
        objetivosList[10].descripcion = (string)Idiomas.keysJSON["objetivo10Desc"];
        objetivosList[10].pista = (string)Idiomas.keysJSON["pistaHistoria"];
        // Finishing objective 10 advances the story segment.
        objetivosList[10].cambiaSegmento = true;

        //ID 11
        objetivosList.Add(new Objetivo());
        objetivosList[11].enProgreso = true;
        if (PlayerPrefs.GetInt("activo11") == 1)

            objetivosList[11].enProgreso = true;
        else
            objetivosList[11].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado11") == 1)

            objetivosList[11].terminado = true;
        else
            objetivosList[11].terminado = false;
        objetivosList[11].ID = 11;
        objetivosList[11].escena = "2023";
        objetivosList[11].nombre = (string)Idiomas.keysJSON["objetivo11Titulo"];
        objetivosList[11].descripcion = (string)Idiomas.keysJSON["objetivo11Desc"];
        objetivosList[11].pista = (string)Idiomas.keysJSON["pistaHistoria"];


        //ID 12
        objetivosList.Add(new Objetivo());
        objetivosList[12].enProgreso = true;
        if (PlayerPrefs.GetInt("activo12") == 1)

            objetivosList[12].enProgreso = true;
        else
            objetivosList[12].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado12") == 1)

            objetivosList[12].terminado = true;
        else
            objetivosList[12].terminado = false;
        objetivosList[12].ID = 12;
        objetivosList[12].escena = "2023";
        objetivosList[12].nombre = (string)Idiomas.keysJSON["objetivo12Titulo"];
        objetivosList[12].descripcion = (string)Idiomas.keysJSON["objetivo12Desc"];
        objetivosList[12].pista = (string)Idiomas.keysJSON["pistaHistoria"];

        //ID 13
        objetivosList.Add(new Objetivo());
        objetivosList[13].enProgreso = true;
        if (PlayerPrefs.GetInt("activo13") == 1)

            objetivosList[13].enProgreso = true;
        else
            objetivosList[13].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado13") == 1)

            objetivosList[13].terminado = true;
        else
            objetivosList[13].terminado = false;
        objetivosList[13].ID = 13;
        objetivosList[13].escena = "2023";
        objetivosList[13].nombre = (string)Idiomas.keysJSON["objetivo13Titulo"];
        objetivosList[13].descripcion = (string)Idiomas.keysJSON["objetivo13Desc"];
        objetivosList[13].pista = (string)Idiomas.keysJSON["pistaHistoria"];
        // Finishing objective 13 advances the story segment.
        objetivosList[13].cambiaSegmento = true;

        //ID 14
        CrearObjetivo(14, "", 0, "pistaHistoria", false); // parte2nivel2020
        //ID 15
        CrearObjetivo(15, "2050", 23, "", true); // parte2nivel2050
        //ID 16
        CrearObjetivo(16, "2050", 18, "pistaHistoria", false); // parte3nivel2050
        //Id 17
        CrearObjetivo(17, "2023", 0, "pistaHistoria", false); //panel solar
        //Id 18
        CrearObjetivo(18, "2050", 0, "pistaHistoria", false); //bomba aire
        //Id 19
        CrearObjetivo(19, "2023", 0, "pistaHistoria", false); //generador de hidrogeno
        //Id 20
        CrearObjetivo(20, "2023", 0, "pistaHistoria", false); //semillas y growhouse
        //ID 21
        CrearObjetivo(21, "2050", 12, "", true); // grafeno estalla
        //ID 22
        CrearObjetivo(22, "", 12, "pistaHistoria", false); // escena nivel2020
        //ID 23
        CrearObjetivo(23, "2023", 0, "pistaHistoria", false); //Biomateriales
        //ID 24
        CrearObjetivo(24, "2050", 0, "pistaHistoria", false); //sensores

        // A saved segment of 0 or below, which includes a missing key, starts from segment 0.
        if (PlayerPrefs.GetInt("segmento") > 0)
        {
            GameController.SegmentoActual = PlayerPrefs.GetInt("segmento");
            print("Cargar Segmento Empieza Actual es : " + GameController.SegmentoActual);
        }
        else
        {
            GameController.SegmentoActual = 0;
            print("Segmento Empieza Actual es : " + GameController.SegmentoActual);
        }

    }

    /// <summary>
    /// Builds one catalogue entry from its ID. The localized keys are derived from the ID, for
    /// example 16 gives "objetivo16Titulo" and "objetivo16Desc". The saved activo and terminado
    /// flags are read under the same ID.
    /// </summary>
    void CrearObjetivo(int id, string escena = "", int activarOtroObjetivo = 0, string pistaKey = "pistaHistoria", bool cambiaSegmento = false)
    {
        Objetivo temp = new Objetivo();
        objetivosList.Add(temp);
        // IndexOf finds the entry that was just added, which is always the last one.
        int index = objetivosList.IndexOf(temp);
        objetivosList[index].enProgreso = true;
        if (PlayerPrefs.GetInt("activo" + id) == 1)

            objetivosList[index].enProgreso = true;
        else
            objetivosList[index].enProgreso = false;
        if (PlayerPrefs.GetInt("terminado" + id) == 1)

            objetivosList[index].terminado = true;
        else
            objetivosList[index].terminado = false;
        string keyTitulo = "objetivo" + id + "Titulo";
        string keyDesc = "objetivo" + id + "Desc";
        // An empty hint key falls back to "pistaHistoria", so objectives 15 and 21 end up with the
        // same hint as the others.
        if (pistaKey == "")
        {
            pistaKey = "pistaHistoria";
        }
        objetivosList[index].ID = id;
        objetivosList[index].escena = escena;
        objetivosList[index].nombre = (string)Idiomas.keysJSON[keyTitulo];
        objetivosList[index].descripcion = (string)Idiomas.keysJSON[keyDesc];
        objetivosList[index].pista = (string)Idiomas.keysJSON[pistaKey];
        // This ID is activated two seconds after this objective finishes, for example 16 chains to
        // 18. Zero means no chain.
        objetivosList[index].activarOtroObjetivo = activarOtroObjetivo;
        objetivosList[index].cambiaSegmento = cambiaSegmento;
    }


    /// <summary>
    /// The base close runs first; the tooltip is then shown only if the TutorialTooltipController
    /// singleton exists, because of the null-conditional.
    /// </summary>
    public override void CerrarVentana() // Mostrar tutorial de botones de edificios
    {
        base.CerrarVentana();
        SingletonController<TutorialTooltipController>.Instance?.Show("Granjas_1", 0); // Muestra explicación de cómo instalar edificio
    }

   
}
