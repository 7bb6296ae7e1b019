/*
 * Copies game state between the scene's manager components and PlayerPrefs, with two save slots:
 * an unsuffixed one (Guardar/Cargar) and one whose keys mostly end in "2020"
 * (Guardar2020/Cargar2020). Start must run before any save or load, since it locates every
 * component by tag and the other methods use those references without checks. Loading writes the
 * stored numbers back into the components first, then asks each building to spawn its pickup, play
 * its intro and refresh its window, followed by the shared production and UI refresh. Some keys,
 * such as "piActuales", "cientificos" and the "mejoraComprada" entries, carry no suffix, so both
 * slots read and write the same value.
 */
using UnityEngine;

public class SaveData : MonoBehaviour
{
    Recursos recursos;
    Turnos turnos;
    Casas casas;
    UI_Canvas canvas;
    Fabrica fabrica;
    Granja granja;
    Potabilizadora potabilizadora;
    Laboratorio laboratorio;
    Asentaminetos asentamientos;
    ObjetivosManager objetivosManager;
    GameController gameController;

    // Start is called before the first frame update
    void Start()
    {
        // FindGameObjectWithTag returns null when no object carries the tag, so every tagged
        // object must exist in the scene when Start runs or its line throws.
        recursos = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        turnos = GameObject.FindGameObjectWithTag("Turnos").GetComponent<Turnos>();
        canvas = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();

        casas = GameObject.FindGameObjectWithTag("Casas").GetComponent<Casas>();
        fabrica = GameObject.FindGameObjectWithTag("Fabrica").GetComponent<Fabrica>();
        granja = GameObject.FindGameObjectWithTag("Granja").GetComponent<Granja>();
        potabilizadora = GameObject.FindGameObjectWithTag("Potabilizadora").GetComponent<Potabilizadora>();
        laboratorio = GameObject.FindGameObjectWithTag("Laboratorio").GetComponent<Laboratorio>();

        asentamientos = GameObject.FindGameObjectWithTag("Asentamientos").GetComponent<Asentaminetos>();

        objetivosManager = GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>();

        gameController = FindObjectOfType<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #region Guardar 2030
    /// <summary>
    /// Writes the unsuffixed slot; dataGuardada marks that it has been written, though Cargar reads
    /// its keys without looking at this flag.
    /// </summary>
    public void Guardar()
    {
        PlayerPrefs.SetInt("dataGuardada", 1);

        PlayerPrefs.SetFloat("comidaActual", recursos.comidaActual);
        PlayerPrefs.SetFloat("dineroActual", recursos.dineroActual);
        PlayerPrefs.SetFloat("aguaPotableActual", recursos.aguaPotableActual);
        PlayerPrefs.SetFloat("aguaActual", recursos.aguaActual);
        PlayerPrefs.SetFloat("aguaContaminadaActual", recursos.aguaContaminadaActual);

        PlayerPrefs.SetFloat("poblacionActual", recursos.poblacionActual);
        PlayerPrefs.SetFloat("poblacionMaxima", recursos.poblacionMaxima);
        PlayerPrefs.SetFloat("poblacionExceso", recursos.poblacionExceso);
        PlayerPrefs.SetFloat("poblacionTrabajadora", recursos.poblacionTrabajadora);
        PlayerPrefs.SetFloat("poblacionOpinion", recursos.poblacionOpinion);

        PlayerPrefs.SetFloat("piActuales", recursos.piActuales);
        PlayerPrefs.SetFloat("temporitaActual", recursos.temporitaActual);

        PlayerPrefs.SetInt("contadorTurnos", turnos.contadorTurnos);
        PlayerPrefs.SetInt("viajesActual", recursos.viajesActual);

        PlayerPrefs.SetFloat("casasActuales", casas.casasActuales);
        PlayerPrefs.SetFloat("socialAcumulado", casas.socialAcumulado);

        PlayerPrefs.SetFloat("fabricasActuales", fabrica.fabricasActuales);
        PlayerPrefs.SetFloat("dineroAcumulado", fabrica.dineroAcumulado);

        PlayerPrefs.SetFloat("granjaActuales", granja.granjaActuales);
        PlayerPrefs.SetFloat("comidaAcumulada", granja.comidaAcumulada);

        PlayerPrefs.SetFloat("potabActuales", potabilizadora.potabActuales);
        PlayerPrefs.SetFloat("aguaPotabAcumulada", potabilizadora.aguaPotabAcumulada);

        // labConstruido is only ever set to 1 here, never to 0, so nothing in this class clears it
        // except BorrarTodo; when the lab is not built, temporitaAcumulado is not written at all.
        if (laboratorio.labConstruido)
        {
            PlayerPrefs.SetInt("labConstruido", 1);
            PlayerPrefs.SetFloat("temporitaAcumulado", laboratorio.temporitaAcumulado);
        }
        // labActuales is saved whether or not the lab is built, but Cargar restores it only when
        // labConstruido reads 1.
        PlayerPrefs.SetFloat("labActuales", laboratorio.labActuales);
        PlayerPrefs.SetFloat("cientificos", recursos.poblacionCientifica);

        #region Mejoras compradas
        // i tracks the position in mejoraComprada so each bought upgrade gets its own key; e.g.
        // [false, true, true] writes mejoraComprada1 and mejoraComprada2. False entries write
        // nothing, so a key set to 1 earlier stays 1.
        int i = 0;
        foreach (bool item in recursos.mejoraComprada)
        {
            if (item)
            {

                PlayerPrefs.SetInt("mejoraComprada" + i, 1);
            }
            i++;
        }
        #endregion

        // tutorialProgreso is static on GameController, so it is saved through the class, not
        // through a found instance.
        PlayerPrefs.SetInt("tutorialProgreso", GameController.tutorialProgreso);

        print("Guardado");
    }
    #endregion

    #region Guardar 2020
    /// <summary>
    /// Writes the 2020 slot: piActuales, cientificos and the upgrade keys have no suffix and
    /// overwrite the values the other slot uses, conciencia has no counterpart in Guardar, and
    /// temporitaActual, viajesActual and tutorialProgreso are not written here.
    /// </summary>
    public void Guardar2020()
    {
        PlayerPrefs.SetInt("dataGuardada2020", 1);

        PlayerPrefs.SetFloat("comidaActual2020", recursos.comidaActual);
        PlayerPrefs.SetFloat("dineroActual2020", recursos.dineroActual);
        PlayerPrefs.SetFloat("aguaPotableActual2020", recursos.aguaPotableActual);
        PlayerPrefs.SetFloat("aguaActual2020", recursos.aguaActual);
        PlayerPrefs.SetFloat("aguaContaminadaActual2020", recursos.aguaContaminadaActual);

        PlayerPrefs.SetFloat("poblacionActual2020", recursos.poblacionActual);
        PlayerPrefs.SetFloat("poblacionMaxima2020", recursos.poblacionMaxima);
        PlayerPrefs.SetFloat("poblacionExceso2020", recursos.poblacionExceso);
        PlayerPrefs.SetFloat("poblacionTrabajadora2020", recursos.poblacionTrabajadora);
        PlayerPrefs.SetFloat("poblacionOpinion2020", recursos.poblacionOpinion);
        
        PlayerPrefs.SetFloat("piActuales", recursos.piActuales);
        PlayerPrefs.SetInt("contadorTurnos2020", turnos.contadorTurnos);
        // crisisActual is stored under the key conciencia, and Cargar2020 reads it back from that
        // same key.
        PlayerPrefs.SetFloat("conciencia", recursos.crisisActual);

        PlayerPrefs.SetFloat("casasActuales2020", casas.casasActuales);
        PlayerPrefs.SetFloat("socialAcumulado2020", casas.socialAcumulado);

        PlayerPrefs.SetFloat("fabricasActuales2020", fabrica.fabricasActuales);
        PlayerPrefs.SetFloat("dineroAcumulado2020", fabrica.dineroAcumulado);

        PlayerPrefs.SetFloat("granjaActuales2020", granja.granjaActuales);
        PlayerPrefs.SetFloat("comidaAcumulada2020", granja.comidaAcumulada);

        PlayerPrefs.SetFloat("potabActuales2020", potabilizadora.potabActuales);
        PlayerPrefs.SetFloat("aguaPotabAcumulada2020", potabilizadora.aguaPotabAcumulada);

        // This slot saves the lab's puntosAcumulado instead of temporitaAcumulado, and also saves
        // the number of working scientists.
        if (laboratorio.labConstruido)
        {
            PlayerPrefs.SetInt("labConstruido2020", 1);
            PlayerPrefs.SetFloat("puntosAcumulado", laboratorio.puntosAcumulado);
        }
        PlayerPrefs.SetFloat("labActuales2020", laboratorio.labActuales);    
        PlayerPrefs.SetFloat("cientificos", recursos.poblacionCientifica);
        PlayerPrefs.SetFloat("cientificosTrabajando", laboratorio.cientificosActuales);

        #region Mejoras compradas
        int i = 0;
        foreach (bool item in recursos.mejoraComprada)
        {
            if (item)
            {

                PlayerPrefs.SetInt("mejoraComprada" + i, 1);
            }
            i++;
        }
        #endregion
        
        print("Guardado 2020");
    }
    #endregion


    #region Cargar 2030
    /// <summary>
    /// Restores the unsuffixed slot without checking dataGuardada, so any absent key reads as 0
    /// (the GetFloat and GetInt default) and overwrites the current value with zero.
    /// </summary>
    public void Cargar()
    {
        #region Recursos
        recursos.comidaActual = PlayerPrefs.GetFloat("comidaActual");
        recursos.dineroActual = PlayerPrefs.GetFloat("dineroActual");
        recursos.aguaPotableActual = PlayerPrefs.GetFloat("aguaPotableActual");
        recursos.aguaActual = PlayerPrefs.GetFloat("aguaActual");
        recursos.aguaContaminadaActual = PlayerPrefs.GetFloat("aguaContaminadaActual");

        recursos.poblacionActual = PlayerPrefs.GetFloat("poblacionActual");
        recursos.poblacionMaxima = PlayerPrefs.GetFloat("poblacionMaxima");
        recursos.poblacionExceso = PlayerPrefs.GetFloat("poblacionExceso");
        recursos.poblacionTrabajadora = PlayerPrefs.GetFloat("poblacionTrabajadora");
        recursos.poblacionCientifica = PlayerPrefs.GetFloat("cientificos");
        recursos.poblacionOpinion = PlayerPrefs.GetFloat("poblacionOpinion");

        recursos.piActuales = PlayerPrefs.GetFloat("piActuales");
        recursos.temporitaActual = PlayerPrefs.GetFloat("temporitaActual");

        turnos.contadorTurnos = PlayerPrefs.GetInt("contadorTurnos");
        recursos.viajesActual = PlayerPrefs.GetInt("viajesActual");
        #endregion

        #region Asentamientos
        #region Casas
        // Pattern for each building: restore the count and pending output, spawn a collectable
        // only when output is pending (socialAcumulado 0 spawns nothing, 12.5 spawns one), then
        // play the intro.
        casas.casasActuales = PlayerPrefs.GetFloat("casasActuales");
        casas.socialAcumulado = PlayerPrefs.GetFloat("socialAcumulado");
        if (casas.socialAcumulado > 0)
        {
            casas.InstanciarRecursoInteractuable();
        }

        casas.PlayIntro();
        #endregion

        #region Fabrica
        fabrica.fabricasActuales = PlayerPrefs.GetFloat("fabricasActuales");
        fabrica.dineroAcumulado = PlayerPrefs.GetFloat("dineroAcumulado");
        if (fabrica.dineroAcumulado > 0)
        {
            fabrica.InstanciarRecursoInteractuable();
        }
        fabrica.PlayIntro();
        #endregion

        #region Granja
        granja.granjaActuales = PlayerPrefs.GetFloat("granjaActuales");
        granja.comidaAcumulada = PlayerPrefs.GetFloat("comidaAcumulada");
        if (granja.comidaAcumulada > 0)
        {
            granja.InstanciarRecursoInteractuable();
        }

        granja.PlayIntro();
        #endregion

        #region Potabilizadora
        potabilizadora.potabActuales = PlayerPrefs.GetFloat("potabActuales");
        potabilizadora.aguaPotabAcumulada = PlayerPrefs.GetFloat("aguaPotabAcumulada");
        if (potabilizadora.aguaPotabAcumulada > 0)
        {
            potabilizadora.InstanciarRecursoInteractuable();
        }
        potabilizadora.PlayIntro();
        #endregion

        #region Laboratorio
        // The lab is touched only when the saved flag is 1; otherwise it keeps its current scene
        // values and plays no intro.
        if (PlayerPrefs.GetInt("labConstruido") == 1)
        {
            laboratorio.labConstruido = true;
            laboratorio.labActuales = PlayerPrefs.GetFloat("labActuales");
            laboratorio.temporitaAcumulado = PlayerPrefs.GetFloat("temporitaAcumulado");
            if (laboratorio.temporitaAcumulado > 0)
            {
                laboratorio.InstanciarRecursoInteractuable();
            }

            laboratorio.PlayIntro();
        }
        #endregion

        #endregion

        // Called after every building value is assigned, so whatever it reads from the buildings
        // is already the loaded state.
        asentamientos.CalculoProduccion();
        asentamientos.PlayIntro();

        #region Cargar mejoras
        // Only sets flags to true: an upgrade already marked as bought stays bought even when the
        // save lacks its key. The loop runs to the current list's Count, so saved keys beyond it
        // are ignored.
        for (int i = 0; i < recursos.mejoraComprada.Count; i++)
        {
            if (PlayerPrefs.GetInt("mejoraComprada" + i) == 1)
            {
                recursos.mejoraComprada[i] = true;
            }
        }
        #endregion

        GameController.tutorialProgreso = PlayerPrefs.GetInt("tutorialProgreso");
        // UI refreshes run last, after every value, including the upgrades and tutorial progress,
        // is in place.
        canvas.ActualizarRecursosText();
        recursos.MedidorSocialActualizar();
        casas.ActualizarVentana();
        fabrica.ActualizarVentana();
        granja.ActualizarVentana();
        potabilizadora.ActualizarVentana();
        laboratorio.ActualizarVentana();

        print("Cargado");
    }
    #endregion

    #region Cargar 2020
    /// <summary>
    /// Restores the 2020 slot only when dataGuardada2020 is 1; otherwise it loads just the values
    /// kept under shared keys.
    /// </summary>
    public void Cargar2020()
    {
        if (PlayerPrefs.GetInt("dataGuardada2020") == 1)
        {
            #region Recursos
            recursos.comidaActual = PlayerPrefs.GetFloat("comidaActual2020");
            recursos.dineroActual = PlayerPrefs.GetFloat("dineroActual2020");
            recursos.aguaPotableActual = PlayerPrefs.GetFloat("aguaPotableActual2020");
            recursos.aguaActual = PlayerPrefs.GetFloat("aguaActual2020");
            recursos.aguaContaminadaActual = PlayerPrefs.GetFloat("aguaContaminadaActual2020");

            recursos.poblacionActual = PlayerPrefs.GetFloat("poblacionActual2020");
            recursos.poblacionMaxima = PlayerPrefs.GetFloat("poblacionMaxima2020");
            recursos.poblacionExceso = PlayerPrefs.GetFloat("poblacionExceso2020");
            recursos.poblacionTrabajadora = PlayerPrefs.GetFloat("poblacionTrabajadora2020");
            recursos.poblacionCientifica = PlayerPrefs.GetFloat("cientificos");
            recursos.poblacionOpinion = PlayerPrefs.GetFloat("poblacionOpinion2020");
            
            // piActuales is shared by both slots, while temporitaActual and viajesActual are
            // written only by Guardar, so these lines read whatever was last saved under those
            // keys.
            recursos.piActuales = PlayerPrefs.GetFloat("piActuales");
            recursos.temporitaActual = PlayerPrefs.GetFloat("temporitaActual");

            turnos.contadorTurnos = PlayerPrefs.GetInt("contadorTurnos2020");
            recursos.crisisActual = PlayerPrefs.GetFloat("conciencia");
            recursos.viajesActual = PlayerPrefs.GetInt("viajesActual");
            #endregion

            #region Asentamientos
            #region Casas
            casas.casasActuales = PlayerPrefs.GetFloat("casasActuales2020");
            casas.socialAcumulado = PlayerPrefs.GetFloat("socialAcumulado2020");
            if (casas.socialAcumulado > 0)
            {
                casas.InstanciarRecursoInteractuable();
            }

            casas.PlayIntro();
            #endregion

            #region Fabrica
            fabrica.fabricasActuales = PlayerPrefs.GetFloat("fabricasActuales2020");
            fabrica.dineroAcumulado = PlayerPrefs.GetFloat("dineroAcumulado2020");
            if (fabrica.dineroAcumulado > 0)
            {
                fabrica.InstanciarRecursoInteractuable();
            }
            fabrica.PlayIntro();
            #endregion

            #region Granja
            granja.granjaActuales = PlayerPrefs.GetFloat("granjaActuales2020");
            granja.comidaAcumulada = PlayerPrefs.GetFloat("comidaAcumulada2020");
            if (granja.comidaAcumulada > 0)
            {
                granja.InstanciarRecursoInteractuable();
            }

            granja.PlayIntro();
            #endregion

            #region Potabilizadora
            potabilizadora.potabActuales = PlayerPrefs.GetFloat("potabActuales2020");
            potabilizadora.aguaPotabAcumulada = PlayerPrefs.GetFloat("aguaPotabAcumulada2020");
            if (potabilizadora.aguaPotabAcumulada > 0)
            {
                potabilizadora.InstanciarRecursoInteractuable();
            }

            potabilizadora.PlayIntro();
            #endregion

            #region Laboratorio
            
            // Unlike Cargar, the lab flag and fields are always assigned here, so a save without a
            // built lab sets labConstruido to false and the lab still plays its intro.
            laboratorio.labConstruido = PlayerPrefs.GetInt("labConstruido2020") == 1;
            laboratorio.labActuales = PlayerPrefs.GetFloat("labActuales2020");
            laboratorio.puntosAcumulado = PlayerPrefs.GetFloat("puntosAcumulado");
            laboratorio.cientificosActuales = PlayerPrefs.GetFloat("cientificosTrabajando");
            if (laboratorio.puntosAcumulado > 0)
            {
                laboratorio.InstanciarRecursoInteractuable();
            }

            laboratorio.PlayIntro();
            
            #endregion
            #endregion

            asentamientos.CalculoProduccion();
            asentamientos.PlayIntro();

            #region Cargar mejoras
            for (int i = 0; i < recursos.mejoraComprada.Count; i++)
            {
                if (PlayerPrefs.GetInt("mejoraComprada" + i) == 1)
                {
                    recursos.mejoraComprada[i] = true;
                }
            }
            #endregion

            canvas.ActualizarRecursosText();
            recursos.MedidorSocialActualizar();
            casas.ActualizarVentana();
            fabrica.ActualizarVentana();
            granja.ActualizarVentana();
            potabilizadora.ActualizarVentana();
            laboratorio.ActualizarVentana();

            print("Cargado 2020");
        }
        else
        {

            #region Recursos            
            // With no 2020 save, only the values under unsuffixed keys and the upgrade flags are
            // carried over, after which the resource text is refreshed.
            recursos.temporitaActual = PlayerPrefs.GetFloat("temporitaActual");
            recursos.viajesActual = PlayerPrefs.GetInt("viajesActual");
            #endregion
                        
            #region Cargar mejoras
            for (int i = 0; i < recursos.mejoraComprada.Count; i++)
            {
                if (PlayerPrefs.GetInt("mejoraComprada" + i) == 1)
                {
                    recursos.mejoraComprada[i] = true;
                }
            }
            #endregion

            canvas.ActualizarRecursosText();            
        }

        
    }
    #endregion

    #region Reset todo
    /// <summary>
    /// Erases every PlayerPrefs key, not just this class's: both slots, their flags, and the
    /// nivelRio value that RioController reads.
    /// </summary>
    public void BorrarTodo()
    {
        PlayerPrefs.DeleteAll();
    }
    #endregion
}
