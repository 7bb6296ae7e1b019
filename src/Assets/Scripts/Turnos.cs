/*
 * Runs the end-of-turn step of the city simulation. PasarTurnoCalculo first has SumasTurno gather
 * each building's projected output into the shared Recursos projections. It then checks the
 * tutorial objectives, and stops the turn when an active one is unmet. After that it moves the
 * projections into current stocks, commits queued buildings, applies social and population
 * changes, and tests objectives, warnings and defeat. The building scripts are found by tag in
 * Start, so the public methods rely on Start having run. Resource particles play through a stored
 * coroutine that Detener_ActivarParticulas can cancel and SkipRecursos can finish at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
public class Turnos : MonoBehaviour
{
    #region Scripts
    /// <summary>
    /// Shared resource store: SumasTurno writes projected values into it and PasarTurnoCalculo
    /// folds them into the current stocks.
    /// </summary>
    Recursos recursosScript;
    UI_Canvas canvasScript;

    [HideInInspector]
    public Fabrica fabricasScript;
    [HideInInspector]
    public Casas casasScript;
    [HideInInspector]
    public Potabilizadora potabScript;
    [HideInInspector]
    public Granja granjaScript;
    [HideInInspector]
    public Asentaminetos asentaminetosScript;
    [HideInInspector]
    public Laboratorio labScript;
    [HideInInspector]
    public Dialogos dialgosScript;
    [HideInInspector]
    public Clima climaScript;
    EventosControlador eventosConScript;

    ObjetivosManager objetivosScript;

    SoundManager soundManager;

    TextLog textLog;

    private EdificioIxlelix edificioIxlelix;
    InfoBarco infoBarco;
    #endregion
    /// <summary>
    /// Number of the turn in progress. It starts at 1 and rises once in PasarTurnoCalculo before
    /// events run, so the resource log for the finished turn uses contadorTurnos - 1.
    /// </summary>
    public int contadorTurnos = 1;

    Turnos2020 turnos2020Script;


    private void Start()
    {
        #region GetComponent
        // Each lookup needs an object with that tag carrying the component. If the tag is missing,
        // FindGameObjectWithTag returns null, GetComponent throws, and the rest of Start does not
        // run.
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
        canvasScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        eventosConScript = GameObject.FindGameObjectWithTag("EventosControlador").GetComponent<EventosControlador>();

        fabricasScript = GameObject.FindGameObjectWithTag("Fabrica").GetComponent<Fabrica>();
        casasScript = GameObject.FindGameObjectWithTag("Casas").GetComponent<Casas>();
        potabScript = GameObject.FindGameObjectWithTag("Potabilizadora").GetComponent<Potabilizadora>();
        granjaScript = GameObject.FindGameObjectWithTag("Granja").GetComponent<Granja>();
        asentaminetosScript = GameObject.FindGameObjectWithTag("Asentamientos").GetComponent<Asentaminetos>();
        labScript = GameObject.FindGameObjectWithTag("Laboratorio").GetComponent<Laboratorio>();
        objetivosScript = GameObject.FindGameObjectWithTag("Objetivos").GetComponent<ObjetivosManager>();
        dialgosScript = GameObject.FindGameObjectWithTag("Dialogos").GetComponent<Dialogos>();
        soundManager = FindObjectOfType<SoundManager>();
        climaScript = FindObjectOfType<Clima>();
        textLog = FindObjectOfType<TextLog>();

        #endregion

        #region RecursosXColor
        // Seeds projected money and water from the factories alone, so there are values before
        // SumasTurno recalculates them from every building.
        recursosScript.dineroSiguienteTurno = fabricasScript.dineroSiguienteTurnoFabrica;
        recursosScript.aguaSiguienteTurno = fabricasScript.aguaSiguienteTurnoFabrica;
        #endregion

        edificioIxlelix = FindObjectOfType<EdificioIxlelix>();

        // Only one of the two optional helpers is looked up per scene: turnos2020Script in
        // Nivel2020 and infoBarco everywhere else. PasarTurnoCalculo uses each one only under the
        // same scene test.
        if (GameController.escenaActual.name == "Nivel2020")
        {
            turnos2020Script = FindObjectOfType<Turnos2020>();
        }
        if (GameController.escenaActual.name != "Nivel2020")
        {
            infoBarco = FindObjectOfType<InfoBarco>();
        }
    }

    void Awake()
    {

    }
    void Update()
    {

    }
    /// <summary>
    /// Projected change in working population: the sum of the queued worker changes of factories,
    /// farms and water plants. PasarTurnoCalculo adds the stored value without recomputing it.
    /// </summary>
    public void CalculoTrabajadores()
    {
        recursosScript.poblacionTrabajadoraSiguienteTurno = (fabricasScript.trabajadoresSiguienteTurno + granjaScript.trabajadoresSiguienteTurno + potabScript.trabajadoresSiguienteTurno);
    }

    #region CalculosTurno
    /// <summary>
    /// Projected potable-water change. It is production per plant times (existing plus queued
    /// plants) times the multiplier, plus house use per house times (existing plus queued houses),
    /// plus the one-off extra. Example: 10 per plant, 2+1 plants, multiplier 1, gastoCasa -4, 5
    /// houses and extra 0 give 30 - 20 = 10.
    /// </summary>
    public float PotabCambios_Total()
    {
        return (potabScript.producePotab_AguaPotable * (potabScript.potabActuales + potabScript.potabSiguienteTurno) * recursosScript.multiplicadorPotable)
            + (casasScript.gastoCasa_AguaPotable * (casasScript.casasActuales + casasScript.casasSiguienteTurno)) +
            recursosScript.aguaPotableExtraSiguienteTurno;
    }
    /// <summary>
    /// Every building's CalculoProduccion must run first, because the sums below read the values
    /// those calls set.
    /// </summary>
    public void SumasTurno()
    {
        //-------CALCULOS-------------------//
        fabricasScript.CalculoProduccion();
        potabScript.CalculoProduccion();
        granjaScript.CalculoProduccion();
        casasScript.CalculoProduccion();
        asentaminetosScript.CalculoProduccion();
        labScript.CalculoProduccion();

        recursosScript.dineroSiguienteTurno = fabricasScript.dineroSiguienteTurnoFabrica + potabScript.dineroSiguienteTurnoPotab + labScript.dineroSiguienteTurno;
        // Only the water plants' potable output is scaled by multiplicadorPotable; the house
        // output and the extra are added as they are.
        recursosScript.aguaPotableSiguienteTurno = (potabScript.aguaPotableSiguienteTurnoPotab * recursosScript.multiplicadorPotable) + casasScript.aguaPotabSiguienteTurnoCasa + recursosScript.aguaPotableExtraSiguienteTurno;
        recursosScript.aguaSiguienteTurno = fabricasScript.aguaSiguienteTurnoFabrica + granjaScript.aguaSiguienteTurnoGranja + potabScript.aguaLimpiaSiguienteTurnoPotab + asentaminetosScript.limpiaSiguienteTurno;
        recursosScript.aguaContaminadaSiguienteTurno = fabricasScript.aguaContaminadaSiguienteTurno + granjaScript.aguaContaminadaSiguienteTurno + casasScript.aguaContaminadaSiguienteTurno + asentaminetosScript.contaminadaSiguienteTunro;
        recursosScript.comidaSiguienteTurno = granjaScript.comidaSiguienteTurnoGranja + casasScript.comidaSiguienteTurnoCasa;
        recursosScript.piSiguienteTurno = labScript.puntosSiguienteTurno;
        recursosScript.temporitaSiguienteTurno = labScript.temporitaSiguienteTurno;

        #region Condiciones
        // If money would end negative, water plants give no potable water this turn. Their share
        // is taken out of the total and zeroed, so the accumulation later adds nothing. Example:
        // 100 in hand and -300 projected give -200, so the cut applies.
        if (recursosScript.dineroSiguienteTurno + recursosScript.dineroActual < 0)
        {
            recursosScript.aguaPotableSiguienteTurno -= potabScript.aguaPotableSiguienteTurnoPotab;
            potabScript.aguaPotableSiguienteTurnoPotab = 0;
        }
        // If water would end negative, factory income is cancelled in the same way. This runs
        // after the money check, which still counted that income.
        if (recursosScript.aguaSiguienteTurno + recursosScript.aguaActual < 0)
        {
            recursosScript.dineroSiguienteTurno -= fabricasScript.dineroSiguienteTurnoFabrica;
            fabricasScript.dineroSiguienteTurnoFabrica = 0;
        }       
        #endregion
       
    }
    #endregion

    #region Turnos

    /// <summary>
    /// Resolves one turn. SumasTurno fills the projections, and the tutorial checks may end the
    /// call early. Resources are then claimed and accumulated and buildings commit their queued
    /// changes. Objectives, warnings and defeat are evaluated before the weather advances.
    /// </summary>
    public void PasarTurnoCalculo()
    {
        SumasTurno();
        // Value passed as the timer argument to the objective and assistant calls below.
        float timerAsitenteTutorial = 2;
        #region Condiciones Tutorial

        if (GameController.tutorialProgreso == 5)
        {
            GameController.tutorialProgreso++;
        }

        // Tutorial objectives 3 to 7 follow one pattern. If the objective is active and its
        // building condition holds, it is finished and the tutorial advances. If it is active and
        // unmet, the skip-tutorial window opens and the method returns, so nothing else in the
        // turn happens.
        if (granjaScript.granjaSiguienteTurno > 0 && objetivosScript.checkActivo(3))
        {
            objetivosScript.TerminarObjetivoActivo(3, 0);
            objetivosScript.ActivarObjetivo(4, timerAsitenteTutorial);
            GameController.tutorialProgreso++;
            dialgosScript.ActivarAsistente(1, timerAsitenteTutorial);
        }
        else if (objetivosScript.checkActivo(3))
        {
            print("NO SE COMPLETA LA GRANJA TUTO");
            canvasScript.ActivarVentanaSaltarTutorial();
            return;
        }
        if (casasScript.casasSiguienteTurno >= 2 && objetivosScript.checkActivo(4))
        {
            objetivosScript.TerminarObjetivoActivo(4, 0);
            GameController.tutorialProgreso++;
            dialgosScript.ActivarAsistente(2, timerAsitenteTutorial);
        }
        else if(objetivosScript.checkActivo(4))
        {
            print("NO SE COMPLETA LA CASAS TUTO");
            canvasScript.ActivarVentanaSaltarTutorial();
            return;
        }
        if (granjaScript.granjaSiguienteTurno >= 1 && potabScript.potabSiguienteTurno >= 1 && objetivosScript.checkActivo(5))
        {
            objetivosScript.TerminarObjetivoActivo(5, 0);
            GameController.tutorialProgreso++;
            dialgosScript.ActivarAsistente(3, timerAsitenteTutorial);
        }
        else if(objetivosScript.checkActivo(5))
        {
            print("NO SE COMPLETA LA GRAnja y potab TUTO");
            canvasScript.ActivarVentanaSaltarTutorial();
            return;
        }
        if (fabricasScript.fabricasSiguienteTurno == 1 && objetivosScript.checkActivo(6))
        {
            objetivosScript.TerminarObjetivoActivo(6, 0);
            GameController.tutorialProgreso++;
            dialgosScript.ActivarAsistente(4, timerAsitenteTutorial);
        }
        else if(objetivosScript.checkActivo(6))
        {
            print("NO SE COMPLETA LA Fabrica TUTO");
            canvasScript.ActivarVentanaSaltarTutorial();
            return;
        }
        // Objective 7 needs exactly two queued factories and a net farm change of -1. Finishing it
        // ends the tutorial: segment 0 becomes 1, and the segment and tutorial flag are saved in
        // PlayerPrefs.
        if (fabricasScript.fabricasSiguienteTurno == 2 && granjaScript.granjaSiguienteTurno == -1 && objetivosScript.checkActivo(7))
        {
            objetivosScript.TerminarObjetivoActivo(7, 0);
            GameController.tutorialProgreso++;
            dialgosScript.ActivarAsistente(5, timerAsitenteTutorial);
            if (GameController.SegmentoActual == 0)
                GameController.SegmentoActual = 1;
            Debug.Log("Segmento Cambio a: " + GameController.SegmentoActual);
            PlayerPrefs.SetInt("segmento", GameController.SegmentoActual);
            GameController.tutorial = false;
            PlayerPrefs.SetInt("tutorial", 1);
        }
        else if(objetivosScript.checkActivo(7))
        {
            print("NO SE COMPLETA LA Fabrica granja TUTO");
            canvasScript.ActivarVentanaSaltarTutorial();
            return;
        }
        // In Nivel2020, objective 11 completes once at least one lab is queued; objective 13 is
        // then activated unless objective 20 is active.
        if (GameController.escenaActual.name == "Nivel2020" && objetivosScript.checkActivo(11))
        {
            if (labScript.labSiguienteTurno >= 1)
            {
                objetivosScript.TerminarObjetivoActivo(11, 0);
                if (!objetivosScript.checkActivo(20))
                {
                    objetivosScript.ActivarObjetivo(13, 2);
                }
            }
        }
        #endregion


        // Claims particles still pending from the previous turn before this turn's amounts are
        // added.
        ReclamarTodosLosRecursos();
        contadorTurnos++;
        // Events run with the counter already pointing at the new turn.
        eventosConScript.PasarTurno_Eventos();

        #region Datos
        // Adds the worker change last stored by CalculoTrabajadores.
        recursosScript.poblacionTrabajadora += recursosScript.poblacionTrabajadoraSiguienteTurno;

        fabricasScript.trabajadores_Actuales_Text.text = "<b><color=orange>" + fabricasScript.trabajadoresActuales.ToString() + "</color></b>";

        #region Mejoras

        // Upgrade bonuses are fractions of this turn's contaminated-water projection, truncated
        // toward zero by the int cast. Example: 1000 contaminated units with upgrade 4 give 200
        // extra clean water.
        int aguaExtraContaminacion = 0;
        if (recursosScript.mejoraComprada[4]) //Mejora de agua Limpia
        {
            aguaExtraContaminacion = (int)(recursosScript.aguaContaminadaSiguienteTurno * 0.2f);
        }
        int aguaExtraPotable = 0;
        int dineroExtraPotabilizacion = 0;
        // Upgrade 7 moves 15% of the contaminated projection to clean water and adds 500 money.
        // Upgrade 9 below moves 20% and adds 300.
        if (recursosScript.mejoraComprada[7]) //Mejora de agua potabilizada
        {
            aguaExtraPotable = (int)(recursosScript.aguaContaminadaSiguienteTurno * 0.15f);
            dineroExtraPotabilizacion = 500;
        }
        int aguaExtraFabricas = 0;
        int dineroExtraFabricas = 0;
        if (recursosScript.mejoraComprada[9]) //Mejora de agua contaminadas
        {
            aguaExtraFabricas = (int)(recursosScript.aguaContaminadaSiguienteTurno * 0.2f);
            dineroExtraFabricas = 300;
        }
        int dineroExtraGranja = 0;
        if (recursosScript.mejoraComprada[11]) //Granja Puntos ONU
        {
            dineroExtraGranja = 500;
        }
        int aguaDescontarCasas = 0;
        if (recursosScript.mejoraComprada[12]) //Agua contaminante casas
        {
            aguaDescontarCasas = (int)(recursosScript.aguaContaminadaSiguienteTurno * 0.2f);
        }
        int aguaDescontarAsentamientos = 0;
        int comidaPlus = 0;
        // Upgrade 13 removes 10% of contaminated water and adds 25% of the food projection, for
        // example 20 extra food from 80.
        if (recursosScript.mejoraComprada[13]) //Tecnologia Hidroponica
        {
            aguaDescontarAsentamientos = (int)(recursosScript.aguaContaminadaSiguienteTurno * 0.1f);
            comidaPlus = (int)(recursosScript.comidaSiguienteTurno * 0.25f);
        }
        #endregion


        // House food, lab and water-plant money, and house potable water go straight into the
        // totals. Farm food, factory money and water-plant potable water go into the buildings'
        // own accumulators instead.
        recursosScript.comidaActual += casasScript.comidaSiguienteTurnoCasa + comidaPlus;
        granjaScript.comidaAcumulada += granjaScript.comidaSiguienteTurnoGranja;

        recursosScript.dineroActual += potabScript.dineroSiguienteTurnoPotab + labScript.dineroSiguienteTurno + dineroExtraPotabilizacion + dineroExtraFabricas + dineroExtraGranja;
        fabricasScript.dineroAcumulado += fabricasScript.dineroSiguienteTurnoFabrica;

        recursosScript.aguaPotableActual += casasScript.aguaPotabSiguienteTurnoCasa + recursosScript.aguaPotableExtraSiguienteTurno;
        potabScript.aguaPotabAcumulada += potabScript.aguaPotableSiguienteTurnoPotab * recursosScript.multiplicadorPotable;

        // Clean water gains the projection plus four upgrade amounts. Contaminated water loses
        // three of those plus the settlements' share.
        recursosScript.aguaActual += recursosScript.aguaSiguienteTurno + aguaExtraContaminacion + aguaExtraPotable + aguaExtraFabricas + aguaDescontarCasas;
        recursosScript.aguaContaminadaActual += recursosScript.aguaContaminadaSiguienteTurno - aguaExtraPotable - aguaExtraFabricas - aguaDescontarCasas - aguaDescontarAsentamientos;

        #endregion


        // Handle stored so Detener_ActivarParticulas can stop the playback; the coroutine clears
        // it when it finishes.
        Corrutina_ActivarParticulas_Recursos = StartCoroutine(ActivarParticulas_Recursos());

        // Logs the finished turn. Its clean-water figure includes the upgrade 4 bonus but not the
        // other upgrade amounts.
        textLog.Mensaje_Recursos(contadorTurnos - 1, recursosScript.aguaPotableSiguienteTurno, recursosScript.aguaSiguienteTurno + aguaExtraContaminacion, recursosScript.aguaContaminadaSiguienteTurno, recursosScript.dineroSiguienteTurno, recursosScript.comidaSiguienteTurno, recursosScript.temporitaSiguienteTurno);


        // Lab output accrues as points in Nivel2020 and as temporita in every other scene.
        if (GameController.escenaActual.name == "Nivel2020")
        {
            labScript.puntosAcumulado += labScript.puntosSiguienteTurno;
        }
        else
        {
            labScript.temporitaAcumulado += labScript.temporitaSiguienteTurno;
        }


        // The one-turn bonus is used up here, so it must be set again to count next turn.
        recursosScript.aguaPotableExtraSiguienteTurno = 0;

        #region LimitesRecursos
        //LIMITES DE RECURSOS
        if (recursosScript.aguaPotableActual < 0)
        {
            // Stocks are floored at zero after all additions, so the defeat test below sees 0
            // rather than a negative amount.
            recursosScript.aguaPotableActual = 0;
        }
        if (recursosScript.aguaActual < 0)
        {
            recursosScript.aguaActual = 0;
        }
        if (recursosScript.aguaContaminadaActual < 0)
        {
            recursosScript.aguaContaminadaActual = 0;
        }
        if (recursosScript.dineroActual < 0)
        {
            recursosScript.dineroActual = 0;
        }
        if (recursosScript.comidaActual < 0)
        {
            recursosScript.comidaActual = 0;
        }
        #endregion

        // Clears the upgrade-in-progress flag and resets the potable multiplier to 1, so a raised
        // multiplier lasts one turn.
        recursosScript.mejoraEnProceso = false;

        recursosScript.multiplicadorPotable = 1;

        #region Pasar de turno edificios
        //Casas

        casasScript.casasActuales = casasScript.casasActuales + casasScript.casasSiguienteTurno;

        // Queued houses were committed just above before the counters are zeroed, so the label
        // shows only the new current count.
        casasScript.sinHogarSiguienteTurno = 0;
        casasScript.casasSiguienteTurno = 0;
        casasScript.siguienteTurnoCasa_Text.text = "x" + (casasScript.casasActuales + casasScript.casasSiguienteTurno).ToString();

        casasScript.contruccionIcono.SetActive(false);
        casasScript.PasarDeTurno();
        // Capacity is recomputed from the committed houses, for example 5 houses of 4 give 20.
        recursosScript.poblacionMaxima = casasScript.poblacionMaximaAumentada_Casas * casasScript.casasActuales;

        //Asentamientos
        asentaminetosScript.limpiaSiguienteTurno = 0;
        // Settlement projections are zeroed before CalculoProduccion recomputes them for the
        // coming turn.
        asentaminetosScript.contaminadaSiguienteTunro = 0;
        asentaminetosScript.activosCambio = 0;
        casasScript.cambiosAsentamientosGameObject.SetActive(false);

        asentaminetosScript.CalculoProduccion();
        asentaminetosScript.PasarDeTurno();

        //Fabricas
        fabricasScript.trabajadoresSiguienteTurno = 0;

        // Same commit pattern as the houses: add the queued count to the current one, zero the
        // queue, then redraw the label.
        fabricasScript.fabricasActuales = fabricasScript.fabricasActuales + fabricasScript.fabricasSiguienteTurno;
        fabricasScript.fabricasSiguienteTurno = 0;

        fabricasScript.siguienteTurnoFabricas_Text.text = fabricasScript.siguienteTurnoFabricas_Text.text = "x" + (fabricasScript.fabricasActuales + fabricasScript.fabricasSiguienteTurno).ToString();

        fabricasScript.contruccionIcono.SetActive(false);

        fabricasScript.PasarDeTurno();
        //Potab

        potabScript.trabajadoresActuales = potabScript.trabajadoresActuales + potabScript.trabajadoresSiguienteTurno;
        potabScript.trabajadores_Actuales_Text.text = (potabScript.trabajadoresActuales).ToString();
        potabScript.trabajadoresSiguienteTurno = 0;

        potabScript.potabActuales = potabScript.potabActuales + potabScript.potabSiguienteTurno;
        potabScript.potabSiguienteTurno = 0;

        potabScript.siguienteTurnoPotab_Text.text = "x" + (potabScript.potabActuales + potabScript.potabSiguienteTurno).ToString();

        potabScript.contruccionIcono.SetActive(false);

        potabScript.trabajadores_Actuales_Text.text = "<b><color=orange>" + potabScript.trabajadoresActuales.ToString() + "</color></b>";

        potabScript.PasarDeTurno();
        //Granja

        granjaScript.trabajadoresActuales = granjaScript.trabajadoresActuales + granjaScript.trabajadoresSiguienteTurno;
        granjaScript.trabajadores_Actuales_Text.text = (granjaScript.trabajadoresActuales).ToString();

        granjaScript.trabajadoresSiguienteTurno = 0;

        granjaScript.granjaActuales = granjaScript.granjaActuales + granjaScript.granjaSiguienteTurno;
        granjaScript.granjaSiguienteTurno = 0;

        granjaScript.siguienteTurnoGranja_Text.text = "x" + (granjaScript.granjaActuales + granjaScript.granjaSiguienteTurno).ToString();

        granjaScript.contruccionIcono.SetActive(false);

        granjaScript.PasarDeTurno();
        //Lab
        labScript.trabajadoresSiguienteTurno = 0;

        labScript.labActuales = labScript.labActuales + labScript.labSiguienteTurno;
        labScript.labSiguienteTurno = 0;

        labScript.siguienteTurnoLab_Text.text = "x" + (labScript.labActuales + labScript.labSiguienteTurno).ToString();

        labScript.contruccionIcono.SetActive(false);

        // The lab worker label shows workers needed per lab times labs, not a stored worker count.
        labScript.trabajadores_Actuales_Text.text = "<b><color=orange>" + (labScript.trabajadoresNecesarias * labScript.labActuales).ToString() + "</color></b>";

        labScript.PasarDeTurno();


        //Pasar de turno


        casasScript.dineroSiguienteTurno = 0;
        casasScript.contruccionIcono.SetActive(false);

        //LAS CONCIENCIAS
        float neutralCasas = casasScript.casasActuales * casasScript.aumentoSocial;
        float neutralAsentamientos = asentaminetosScript.asentaminetosActivos * asentaminetosScript.aumentoSocial;

        // Settlement social change is active settlements times aumentoSocial. Upgrade 8 scales it
        // by 0.85 and upgrade 10 by 0.5, both floored; when both are owned, the later upgrade 10
        // line wins. Example: 10 × 3 = 30 gives 25 with upgrade 8 and 15 with upgrade 10.
        if (recursosScript.mejoraComprada[8]) // ONGS
        { //Neutral Asentamientos * 0.85
            neutralAsentamientos = asentaminetosScript.asentaminetosActivos * asentaminetosScript.aumentoSocial * 0.85f;
            neutralAsentamientos = Mathf.FloorToInt(neutralAsentamientos);
        }
        if (recursosScript.mejoraComprada[10]) //Control
        {
            neutralAsentamientos = asentaminetosScript.asentaminetosActivos * asentaminetosScript.aumentoSocial * 0.5f;
            neutralAsentamientos = Mathf.FloorToInt(neutralAsentamientos);
        }
        // Settlement social goes to Recursos at once, while house social only accumulates on the
        // house script.
        if (asentaminetosScript.edificioActivo)
        {
            recursosScript.AumentarSocial(neutralAsentamientos, false);
            print("Social Asentamientos" + neutralAsentamientos);
        }

        if (casasScript.edificioActivo)
        {
            casasScript.socialAcumulado += neutralCasas;
        }

        //GENTE OPINION
        if (recursosScript.poblacionOpinion <= 33)
        {
            // Opinion bands: 33 or less loses 5 people, above 33 and below 67 gains 3, and 67 or
            // more gains 5. The tests do not overlap, so exactly one applies.
            recursosScript.poblacionActual += -5;
        }
        if (recursosScript.poblacionOpinion > 33 && recursosScript.poblacionOpinion < 67)
        {
            recursosScript.poblacionActual += 3;
        }
        if (recursosScript.poblacionOpinion >= 67)
        {
            recursosScript.poblacionActual += 5;
        }

        // The label is written before the ecological-city override below, so in that mode it still
        // shows the capacity from the houses.
        casasScript.conHogarActuales_Text.text = "<color=orange>" + recursosScript.poblacionMaxima.ToString() + " / " + recursosScript.poblacionActual.ToString() + "</color>";
        // Excess is the population above capacity, for example 25 people with capacity 20 give 5;
        // otherwise it is zero.
        if (recursosScript.poblacionActual > recursosScript.poblacionMaxima)
        {
            recursosScript.poblacionExceso = recursosScript.poblacionActual - recursosScript.poblacionMaxima;
        }
        else
        {
            recursosScript.poblacionExceso = 0;
        }

        // In the ecological city, capacity follows the population so no excess arises, and
        // settlements are switched off.
        if (GameController.ciudadEcologica)
        {
            recursosScript.poblacionMaxima = recursosScript.poblacionActual;
            recursosScript.poblacionExceso = 0;
            asentaminetosScript.asentaminetosActivos = 0;
            asentaminetosScript.edificioActivo = false;
        }

        // Settlement output is recomputed after the ecological block, so it uses the updated
        // settlement state.
        asentaminetosScript.CalculoProduccion();

        canvasScript.ActualizarRecursosText();
        canvasScript.ActualizarInformacionExtra();

        asentaminetosScript.CalculoProduccion();

        //EDIFICIOS IXLELIX

        if (asentaminetosScript.asentaminetosActivos <= 0 && objetivosScript.checkActivo(18))
        {
            // Counts consecutive turns with no active settlements while objective 18 is active;
            // any other turn resets it to zero.
            recursosScript.contadorTurnos_SinAsentamientos++;
        }
        else { recursosScript.contadorTurnos_SinAsentamientos = 0; }
        #endregion
        #region Condiciones 

        #region Tutorial
        // Objective 0 finishes whenever three or more water plants stand.
        if (potabScript.potabActuales >= 3)
        {
            objetivosScript.TerminarObjetivoActivo(0, 0);
        }
        #endregion
        #region Condiciones viaje temporal

        if (objetivosScript.checkActivo(9))
        {
            // Objective 9 finishes once temporita reaches 50.
            if (recursosScript.temporitaActual >= 50)
            {
                objetivosScript.TerminarObjetivoActivo(9, 0);
                dialgosScript.ActivarAsistente(6, timerAsitenteTutorial);
            }
        }
        #endregion

        #region EdificiosIxlelix
        if (!objetivosScript.checkActivo(16))
        {
            // The green-meter counter is zeroed while objective 16 is inactive, so the count
            // toward its threshold of 5 starts fresh when it becomes active.
            recursosScript.contadorTurnosMedidorSocial_EnVerde = 0;
        }

        if (objetivosScript.checkActivo(16))
        {
            if (recursosScript.contadorTurnosMedidorSocial_EnVerde >= 5)
            {
                objetivosScript.TerminarObjetivoActivo(16, 0);
            }
        }
        if (objetivosScript.checkActivo(18))
        {
            // Three turns without settlements finish objective 18. This switches the game to the
            // ecological city, changes the assistant image and activates objective 24.
            if (recursosScript.contadorTurnos_SinAsentamientos >= 3)
            {
                objetivosScript.TerminarObjetivoActivo(18, 0);
                GameController.CambiarCiudadEcologica_True();
                casasScript.Activar_CiudadEcologica();
                dialgosScript.CambiarImagenMartin_Marinero();
                dialgosScript.ActivarAsistente(11, 1.5f);
                objetivosScript.ActivarObjetivo(24, 1.3f);
            }
        }
        #endregion

        #endregion

        #region Alerta Victoria
        // Warnings open at 3000 water or less and at 20 opinion or less; they do not stop the
        // turn.
        if (recursosScript.aguaActual <= 3000)
        {
            canvasScript.Abrir_PerderAlerta(0);
        }
        if (recursosScript.poblacionOpinion <= 20)
        {
            canvasScript.Abrir_PerderAlerta(1);
        }
        #endregion


        #region DerrotaVictoria

        // Defeat checks run after the clamps. Either one starts Perder and returns, which skips
        // the time-travel step, the weather and IniciarSiguienteTurno. Water is tested first, so
        // it wins when both fail.
        if (recursosScript.aguaActual <= 0)
        {
            StartCoroutine(Perder("Agua"));
            return;
        }
        if (recursosScript.poblacionOpinion <= 0)
        {
            StartCoroutine(Perder("Social"));
            return;
        }

        #endregion
        #region ViajeTemporal
        // In these scenes time travel is cleared. The ecological-city setup runs again while the
        // ecologiaPrimeraVez key reads 0, which GetInt also returns for a missing key.
        if (GameController.escenaActual.name == "NivelJuego" || GameController.escenaActual.name == "JuegoPrimeraVez")
        {
            GameController.viajeTemporal = false;
            if (GameController.ciudadEcologica && PlayerPrefs.GetInt("ecologiaPrimeraVez") == 0)
            {
                casasScript.Activar_CiudadEcologica();
            }
            if (GameController.ciudadEcologica)
            {
                infoBarco.CheckRecursos();
            }
        }
        else if (GameController.escenaActual.name == "Nivel2020")
        {
            // Nivel2020 spends one of its limited turns, checks the building's conciencia and
            // saves crisisActual under the conciencia key.
            turnos2020Script.RestarTurno();
            edificioIxlelix.CheckConciencia();
            PlayerPrefs.SetFloat("conciencia",recursosScript.crisisActual);
        }



        #endregion

        // The weather advances after all resource changes, with contadorTurnos already pointing at
        // the new turn.
        Avanzar_Clima();

        IniciarSiguienteTurno();
    }
    void IniciarSiguienteTurno()
    {
        #region Tutorial
        if (GameController.escenaActual.name == "NivelJuego" || GameController.escenaActual.name == "JuegoPrimeraVez")
        {
            if (objetivosScript.checkActivo(15))
            {
                // Objective 15 finishes once the week string no longer starts with 1.
                if (!climaScript.semanaActual_Numero.StartsWith("1"))
                {
                    objetivosScript.TerminarObjetivoActivo(15, 0f);
                    dialgosScript.ActivarAsistente(10, 0f);
                }
            }
        }
        #endregion
    }

    #region Clima
    /// <summary>
    /// The week is a digit string. Its first digit is dropped and a random digit 0, 1 or 2 is
    /// appended, since Random.Range with int bounds excludes 3, so the length stays the same.
    /// Example: 1202 becomes 202 plus a drawn 1, giving 2021. An empty string would make
    /// Substring(1) throw.
    /// </summary>
    void Avanzar_Clima()
    {
        climaScript.semanaActual_Numero = climaScript.semanaActual_Numero.Substring(1);
        int nuevoNumero = Random.Range(0, 3);
        climaScript.semanaActual_Numero += nuevoNumero;
        climaScript.CheckNumero_Iconos();
        climaScript.ActivarDiaActual();
        print(climaScript.semanaActual_Numero);

        // A nonzero leading digit is logged with the weather's water gain and loss; a zero digit
        // logs nothing.
        if (climaScript.semanaActual_Numero[0] != '0')
        {
            textLog.Mensaje_Clima(contadorTurnos, climaScript.semanaActual_Numero[0], climaScript.aguaGanada, climaScript.aguaPerdida);
        }

        // The string is saved under a separate key per era, so each level keeps its own week.
        if (GameController.escenaActual.name == "Nivel2020")
        {
            PlayerPrefs.SetString("semanaNumero2020", climaScript.semanaActual_Numero);
        }
        else { PlayerPrefs.SetString("semanaNumero2050", climaScript.semanaActual_Numero); }
        canvasScript.ActualizarRecursosText();
        canvasScript.ActualizarInformacionExtra();
    }
    #endregion
    #endregion

    #region ActivarParticulas && Recursos
    /// <summary>
    /// Handle of the running particle coroutine, or null when none is running.
    /// </summary>
    public Coroutine Corrutina_ActivarParticulas_Recursos;
    /// <summary>
    /// True from the start of playback until the particles are launched; it stays true when a
    /// waiting dialogue blocks them.
    /// </summary>
    public bool particulasRecursosListas;

    /// <summary>
    /// Stops the playback if it is running. Turnos2020 calls it before SkipRecursos on the last
    /// 2020 turn.
    /// </summary>
    public void Detener_ActivarParticulas()
    {
        if (Corrutina_ActivarParticulas_Recursos != null)
        {
            StopCoroutine(Corrutina_ActivarParticulas_Recursos);
            Corrutina_ActivarParticulas_Recursos = null;
        }
    }

    /// <summary>
    /// After a 0.1 s pause, launches each building's particles with delays staggered from 0.2 to 10
    /// s. If a dialogue is waiting, it only stops the skip button instead.
    /// </summary>
    public IEnumerator ActivarParticulas_Recursos()
    {
        particulasRecursosListas = true;

        yield return new WaitForSeconds(0.1f);

        if (!dialgosScript.dialogoEnEspera)
        {
            fabricasScript.ActivarParticulasRecursos_Turno(0.2f);
            granjaScript.ActivarParticulasRecursos_Turno(2f);
            potabScript.ActivarParticulasRecursos_Turno(4f);
            casasScript.ActivarParticulasRecursos_Turno(6f);

            // Settlements get no particles in the ecological city, where they are switched off.
            if (!GameController.ciudadEcologica)
            {
                asentaminetosScript.ActivarParticulasRecursos_Turno(8f);
            }

            labScript.ActivarParticulasRecursos_Turno(10f);
            particulasRecursosListas = false;

            canvasScript.Activar_Boton_Skip();

            // Tooltips follow the active objectives; the null-conditional skips them when no
            // TutorialTooltipController is found.
            if (objetivosScript.checkActivo(4))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Apagada");
            }
            if (objetivosScript.checkActivo(5))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Potabilizadoras");
            }
            if (objetivosScript.checkActivo(6))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Fabricas");
            }
            if (objetivosScript.checkActivo(7))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Granjas");
            }
            if (objetivosScript.checkActivo(8))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Indicador_Agua");
                SingletonController<TutorialTooltipController>.Instance?.Show("Indicador_Desarrollo_Social");
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Ruinas");
                SingletonController<TutorialTooltipController>.Instance?.Show("Area_Alcaldia");
            }
            if (objetivosScript.checkActivo(12))
            {
                SingletonController<TutorialTooltipController>.Instance?.Show("Arbol_Tecnologia");
                SingletonController<TutorialTooltipController>.Instance?.Show("Regreso_2050");
            }
        }
        else
        {
            canvasScript.DetenerSkip();
        }

        // Clears the handle on completion, so Detener_ActivarParticulas does not try to stop a
        // finished coroutine.
        if (Corrutina_ActivarParticulas_Recursos != null)
        {
            Corrutina_ActivarParticulas_Recursos = null;
        }
    }

    /// <summary>
    /// Claims any resource particle still waiting to be collected on these buildings.
    /// </summary>
    private void ReclamarTodosLosRecursos()
    {
        if (fabricasScript.particulaInteractuable)
        {
            fabricasScript.ReclamarRecurso();
        }
        if (casasScript.particulaInteractuable)
        {
            casasScript.ReclamarRecurso();
        }
        if (granjaScript.particulaInteractuable)
        {
            granjaScript.ReclamarRecurso();
        }
        if (potabScript.particulaInteractuable)
        {
            potabScript.ReclamarRecurso();
        }
        if (labScript.particulaInteractuable)
        {
            labScript.ReclamarRecurso();
        }
    }

    /// <summary>
    /// Finishes all six buildings' particle animations at once, then refreshes the resource text
    /// and the social meter.
    /// </summary>
    public void SkipRecursos()
    {
        fabricasScript.Skip_ParticulaRecurso();
        granjaScript.Skip_ParticulaRecurso();
        potabScript.Skip_ParticulaRecurso();
        casasScript.Skip_ParticulaRecurso();
        asentaminetosScript.Skip_ParticulaRecurso();
        labScript.Skip_ParticulaRecurso();
        canvasScript.ActualizarRecursosText();
        recursosScript.MedidorSocialActualizar();
    }

    #endregion
    /// <summary>
    /// Shows the defeat screen for razon Agua or Social and switches the music layer. After 0.16 s
    /// it stops every coroutine on the six building scripts, so their particles halt. Any other
    /// razon still plays the animation but sets no text or image.
    /// </summary>
    IEnumerator Perder(string razon)
    {
        // A zero-second wait defers the rest past the current frame.
        yield return new WaitForSeconds(0);
        if (razon == "Agua")
        {
            print("PERDISTES Por AGUA");
            canvasScript.textoPerder.text = (string)Idiomas.keysJSON["perderTextoAgua"];
            canvasScript.imagenPerder.sprite = canvasScript.spriteAguaPerder;
        }
        if (razon == "Social")
        {
            print("PERDISTES Por Social");
            canvasScript.textoPerder.text = (string)Idiomas.keysJSON["perderTextoSocial"];
            canvasScript.imagenPerder.sprite = canvasScript.spriteSocialPerder;
        }
        canvasScript.ActivarAnimacion_Perder();

        SoundManager.musicaCapa1 = false;
        SoundManager.musicaCapa2 = true;
        yield return new WaitForSeconds(0.16f);

        fabricasScript.StopAllCoroutines();
        granjaScript.StopAllCoroutines();
        potabScript.StopAllCoroutines();
        casasScript.StopAllCoroutines();
        asentaminetosScript.StopAllCoroutines();
        labScript.StopAllCoroutines();


    }
}
