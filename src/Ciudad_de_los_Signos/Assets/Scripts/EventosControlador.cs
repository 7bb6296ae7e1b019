/*
 * Runs the game's random event system. It merges event definitions from two assets and, each turn,
 * picks an eligible event with a set probability. It places that event at a free location whose
 * type fits it, then applies the resource changes of whichever option the player or a random
 * choice selects. The event history, the on/off flags and the global parameters live here and are
 * shared with every EventoData and with EventosControladorSavegame. That savegame object restores
 * them at startup and writes them after each turn and each chosen option. Forced events take the
 * same activation path, with a key override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class EventosControlador : MonoBehaviour
{
    /// <summary>
    /// Both definition assets are optional. Local events are added to _eventos before spreadsheet
    /// ones, so when keys repeat, GetEvento and forced lookups find the local entry.
    /// FormerlySerializedAs keeps Inspector values stored under the names definicionEventos and
    /// eventosCustom.
    /// </summary>
    [FormerlySerializedAs("definicionEventos")] [FormerlySerializedAs("eventosCustom")] [SerializeField] DefinicionEventos eventosLocales;
    [SerializeField] DefinicionEventos eventosSpreadsheet;
    [SerializeField] EventoVentana ventanaEvento;
    /// <summary>
    /// Merged list from both assets, filled once in Inicializar; the rest of the class and the
    /// savegame address events by key through it.
    /// </summary>
    List<EventoData> _eventos = new List<EventoData>();
    /// <summary>
    /// Keys of events already triggered; the random picker skips them until the list is cleared, so
    /// events rotate before any repeats.
    /// </summary>
    List<string> _eventosAnteriores = new List<string>();
    /// <summary>
    /// One list instance handed by reference to every EventoData; the savegame clears and refills
    /// it in place so those references stay valid.
    /// </summary>
    List<ParametroEventoData> _parametrosGlobales = new List<ParametroEventoData>();
    LugarEvento[] lugarEventos;

    // CONFIGURACIÓN DE EVENTOS
    [Header("Si es = false NO se activan eventos")]
    public bool eventosActivos = true;
    /// <summary>
    /// Compared against a roll of 1 to 100: with 30, an event starts when the roll is 1 to 30, 0
    /// never triggers one, and 100 or more always does.
    /// </summary>
    [Header("Probabilidad de activar un evento al iniciar turno (porcentaje)")]
    public int probabilidadEventos;

    private UI_Canvas _uiScript;
    private Recursos _recursosScript;
    [SerializeField] SpriteList sprites;

    private EventosControladorSavegame _savegame;

    public LugarEvento[] LugarEventos => lugarEventos;
    public List<EventoData> Eventos => _eventos;
    public List<string> EventosAnteriores => _eventosAnteriores;
    public List<ParametroEventoData> ParametrosGlobales => _parametrosGlobales;

    private void Awake()
    {
        Inicializar();
    }

    /// <summary>
    /// Order matters: events must be merged and places initialized before _savegame.Load, because
    /// loading finds events by key and reactivates a place with its saved event. The tag lookups
    /// need objects tagged UI_Canvas and Recursos in the scene when Awake runs.
    /// </summary>
    private void Inicializar()
    {
        _savegame = new EventosControladorSavegame(this);
        lugarEventos = gameObject.GetComponentsInChildren<LugarEvento>();

        _uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        _recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();

        if (eventosLocales != null)
        {
            _eventos.AddRange(eventosLocales.eventos);
        }

        if (eventosSpreadsheet != null)
        {
            _eventos.AddRange(eventosSpreadsheet.eventos);
        }

        foreach (var evento in _eventos)
        {
            // Assigns the shared list itself, so a parameter set through one event is visible to
            // all of them.
            evento.parametrosGlobales = _parametrosGlobales;
        }

        foreach (var lugar in lugarEventos)
        {
            lugar.Inicializar(this);
        }

        _savegame.Load();

        // This is the reference CheckRecursos_Opcion reads; the rest of the class uses
        // _recursosScript from the tagged object.
        recursos = FindObjectOfType<Recursos>(); 
    }

    /// <summary>
    /// Called once per turn. Active places advance first, so ExisteEventoActivo inside
    /// ActivarEventos sees their state after this turn's step; then a new event may start, and the
    /// whole state is saved.
    /// </summary>
    public void PasarTurno_Eventos()
    {
        if (lugarEventos == null)
        {
            return;
        }

        foreach (LugarEvento lugarEvento in lugarEventos)
        {
            if (lugarEvento.EventoActivo())
            {
                lugarEvento.PasarTurno();
            }
        }

        ActivarEventos();

        _savegame.Save();
    }

    void Update()
    {
    }

    /// <summary>
    /// Acts only once SegmentoActual is above 0. testEvento is set for this call alone: it lets
    /// ActivarEventos bypass the probability roll and the tutorial block and choose the event with
    /// this key, while forzar skips the one-active-event check. Clearing it afterwards returns
    /// normal turns to random selection.
    /// </summary>
    public void ForzarEvento(string keyEvento)
    {
        if (GameController.SegmentoActual > 0)
        {
            testEvento = keyEvento;
            ActivarEventos(true);
            testEvento = null;
            
        }
    }

    public void ForzarEvento_Lluvia()
    {
        // Forces rain on at most one call in four: a forcing call sets the counter to 3, the next
        // three calls count it down 3→2→1→0, and the fifth call forces again.
        if (lluviaForzada_Contador <= 0)
        {
            ForzarEvento("Lluvias");
            lluviaForzada_Contador = 3;
        }
        else
        {
            lluviaForzada_Contador--;
        }
    }
    public void ForzarEvento_Terremoto()
    {
       ForzarEvento("Emergencia");
    }
    public void ForzarEvento_Arena()
    {
        ForzarEvento("Riesgo");
    }
    public void ForzarEvento_Smog()
    {
        ForzarEvento("Aire");
    }
    public void ForzarEvento_Nieve()
    {
        ForzarEvento("Polar");
    }

    public void ForzarEvento_Soleado()
    {
        // Random.Range with int bounds excludes 5, so r is 0 to 4, each of the five keys has equal
        // chance and every case is reachable.
        int r = UnityEngine.Random.Range(0, 5);
        print("Forzar Soleado numero" + r);
        switch (r)
        {
            case 0:
                ForzarEvento("Descompesados");
                break;

            case 1:
                ForzarEvento("Fruta");
                break;

            case 2:
                ForzarEvento("Cianobac");
                break;

            case 3:
                ForzarEvento("Derechos");
                break;

            case 4:
                ForzarEvento("Crisis");
                break;
        }
           
    }
    
    /// <summary>
    /// Marks the option unaffordable when any cost would drive food, money, clean water or potable
    /// water below zero: with valor -50 and dineroActual 30 the sum is -20, so recursosSuficientes
    /// becomes false. Numeric zeros are skipped, population, crisis and development never fail, and
    /// unlisted types are not checked. The flag starts true on every call, so it reflects only the
    /// current resources.
    /// </summary>
    public void CheckRecursos_Opcion(OpcionEventoData _opcion)
    {
        _opcion.recursosSuficientes = true;
        for (int i = 0; i < _opcion.variables.Count; i++)
        {
            var variable = _opcion.variables[i];
            if (variable.valor == 0 && variable.valorTipo == ValorTipo.Numerico)
            {
                continue;
            }
            switch (variable.tipo)
            {
                case VariableTipo.Alimento:
                    
                        if (variable.valor + recursos.comidaActual < 0)
                        {
                            _opcion.recursosSuficientes = false;
                        }
                        break;

                

                case VariableTipo.Dinero:

                        if (variable.valor + recursos.dineroActual < 0)
                        {
                            _opcion.recursosSuficientes = false;
                        }
                        break;

                

                case VariableTipo.Limpia:

                        if (variable.valor + recursos.aguaActual < 0)
                        {
                            _opcion.recursosSuficientes = false;
                        }
                        break;
                case VariableTipo.Potable:

                        if (variable.valor + recursos.aguaPotableActual < 0)
                        {
                            _opcion.recursosSuficientes = false;
                        }
                        break;
                case VariableTipo.Poblacion:
                case VariableTipo.Crisis:
                case VariableTipo.Desarrollo:
                    

                    break;
            }

        }
    }

    /// <summary>
    /// Gates, in order: events enabled, places and list present, no event already running unless
    /// forced, and outside the tutorial unless a key is being forced.
    /// </summary>
    void ActivarEventos(bool forzar = false)
    {
        if (!eventosActivos)
            return;

        if (lugarEventos == null)
        {
            return;
        }

        if (_eventos == null)
        {
            return;
        }

        if (!forzar && ExisteEventoActivo())
        {
            return;
        }

        if (GameController.tutorial && string.IsNullOrEmpty(testEvento))
            return;

        // The upper bound is excluded for ints, so the roll is 1 to 100 inclusive.
        var rndProbabilidadInt = UnityEngine.Random.Range(1, 101);

        if (rndProbabilidadInt <= probabilidadEventos || !string.IsNullOrEmpty(testEvento))
        {

            // The random pick runs even when forcing, so its history clearing still happens. A
            // forced key then overrides it, and if no event has that key the random pick is kept.
            // A forced event ignores desactivado and its conditions.
            var eventoData = ObtenerEventoDisponibleRandom();

            if (!string.IsNullOrEmpty(testEvento))
            {              
                foreach (var evento in _eventos)
                {
                    if (evento.key == testEvento)
                    {
                        eventoData = evento;
                        break;
                    }
                }
            }

            if (eventoData == null)
            {
                return;
            }

            // Null means no free place fits the event; the event is then dropped without entering
            // the history.
            var lugarEvento = ObtenerLugarRandom(eventoData);

            if (lugarEvento == null)
            {
                return;
            }

            lugarEvento.ActivarEvento(eventoData);
            eventoData.ComenzarEvento();
            // Recorded so ObtenerEventoDisponibleRandom does not offer it again until the history
            // resets.
            _eventosAnteriores.Add(eventoData.key);
        }
    }

    /// <summary>
    /// True while any place holds an event; in the non-forced path this stops a new random event
    /// from starting while another runs.
    /// </summary>
    bool ExisteEventoActivo()
    {
        foreach (LugarEvento lugarEvento in lugarEventos)
        {
            if (lugarEvento.EventoActivo())
            {
                return true;
            }
        }

        return false;
    }

    public void DesactivarEventosActivos()
    {
        foreach(LugarEvento lugarEvento in lugarEventos)
        {
            if(lugarEvento.EventoActivo())
            {
                lugarEvento.DesactivarEvento();
            }
        }
    }

    /// <summary>
    /// Starts at a random index and wraps, so each place is tried once and none is favoured: with 4
    /// places and rndIndex 2, the order is 2, 3, 0, 1. A place qualifies when it is free and its
    /// lugar flag is set in the event's condicion.lugar; the result is null if none qualifies.
    /// </summary>
    LugarEvento ObtenerLugarRandom(EventoData eventoData)
    {
        var rndIndex = UnityEngine.Random.Range(0, lugarEventos.Length);

        for (int i = 0; i < lugarEventos.Length; i++)
        {
            var lugar = lugarEventos[(rndIndex + i) % lugarEventos.Length];

            if (!lugar.EventoActivo() && eventoData.condicion.lugar.HasFlag(lugar.lugar))
            {
                return lugar;
            }
        }

        return null;
    }

    /// <summary>
    /// Walks all events from a random start and returns the first one that is not in the history,
    /// not desactivado, and passes its segment, year and activator conditions. If none qualifies
    /// and the history is non-empty, it clears the history and retries. The retry runs with an
    /// empty history, so it cannot recurse again and returns null when nothing fits.
    /// </summary>
    EventoData ObtenerEventoDisponibleRandom()
    {
        // Once as many keys have been played as events exist, the history is reset before picking
        // so a new cycle can begin.
        if (_eventosAnteriores.Count >= _eventos.Count)
        {
            _eventosAnteriores.Clear();
        }

        var rndIndex = UnityEngine.Random.Range(0, _eventos.Count);

        for (int i = 0; i < _eventos.Count; i++)
        {
            var evento = _eventos[(rndIndex + i) % _eventos.Count];

            if (!_eventosAnteriores.Contains(evento.key) && !evento.desactivado)
            {
                //Check Segmento
                var check = true;
                // A segmentoValor of 0 or less means no segment condition; with Mayor and value 2,
                // the event needs SegmentoActual 3 or more.
                if (evento.condicion.segmentoValor > 0)
                {
                    switch (evento.condicion.segmentoComparador)
                    {
                        case ComparadorTipo.Igual:
                            check = evento.condicion.segmentoValor == GameController.SegmentoActual;
                            break;

                        case ComparadorTipo.Mayor:
                            check = GameController.SegmentoActual > evento.condicion.segmentoValor;
                            break;

                        case ComparadorTipo.Menor:
                            check = GameController.SegmentoActual < evento.condicion.segmentoValor;
                            break;
                    }
                }

                if (!check)
                {
                    continue;
                }

                //Chequeo de año
                if (evento.condicion.anio != 0 && !evento.condicion.anio.HasFlag(GameController.AnioActual))
                {
                    // Skipped when anio is non-zero and lacks the current year's flag; a zero anio
                    // accepts every year.
                    continue;
                }

                //Check activadores
                if (evento.condicion.activadores != null)
                {
                    // Every activator must pass. valorActual stays null for a variable type with
                    // no mapped resource, which logs a warning and rejects the event rather than
                    // ignoring the condition.
                    bool pass = true;
                    foreach (var activador in evento.condicion.activadores)
                    {
                        float? valorActual = null;
                        switch(activador.variable)
                        {
                            case VariableTipo.Alimento:
                                valorActual = _recursosScript.comidaActual;
                                break;

                            case VariableTipo.Contaminada:
                                valorActual = _recursosScript.aguaContaminadaActual;
                                break;
                            case VariableTipo.Desarrollo:
                                valorActual = _recursosScript.poblacionOpinion;
                                break;

                            case VariableTipo.Dinero:
                                valorActual = _recursosScript.dineroActual;
                                break;

                            case VariableTipo.Limpia:
                                valorActual = _recursosScript.aguaActual;
                                break;

                            case VariableTipo.Poblacion:
                                valorActual = _recursosScript.poblacionActual;
                                break;

                            case VariableTipo.Potable:
                                valorActual = _recursosScript.aguaPotableActual;
                                break;

                            case VariableTipo.Asentamientos:
                                valorActual = _recursosScript.poblacionExceso;
                                break;

                            case VariableTipo.Crisis:
                                valorActual = _recursosScript.crisisActual;
                                break;
                        }

                        if (!valorActual.HasValue)
                        {
                            Debug.LogWarning("Advertencia: activador de evento no reconocido = " + activador.variable);
                            pass = false;
                            break;
                        }

                        var chequeoValor = ChequearValor(activador.comparador, valorActual.Value, activador.valor);

                        if (!chequeoValor)
                        {
                            pass = false;
                            break;
                        }
                    }

                    if (!pass)
                    {
                        continue;
                    }
                }

                return evento;
            }
        }

        //Los eventos que se pueden dar ya se jugaron todos: se vacia el historial y se vuelve a buscar
        if (_eventosAnteriores.Count > 0)
        {
            _eventosAnteriores.Clear();
            return ObtenerEventoDisponibleRandom();
        }

        return null;
    }

    /// <summary>
    /// Igual floors the current value first, so 7.9 matches 7 and not 8. Menor and Mayor are strict
    /// comparisons with the raw float, and an unknown comparator fails.
    /// </summary>
    bool ChequearValor(ComparadorTipo comparador, float valorActual, int valor2)
    {
        switch (comparador)
        {
            case ComparadorTipo.Igual:
                return Mathf.FloorToInt(valorActual) == valor2; //8 podria ser 7,5

            case ComparadorTipo.Menor:
                return valorActual < valor2;

            case ComparadorTipo.Mayor:
                return valorActual > valor2;

            default:
                return false;
        }
    }

    /// <summary>
    /// Resolves the sprite from the imagen name on first display and caches it on the event.
    /// OnSeleccionarOpcion is handed to the window as the callback for the player's choice.
    /// </summary>
    public void MostrarEvento(EventoData evento)
    {
        if (evento.sprite == null)
        {
            evento.sprite = sprites.GetSprite(evento.imagen);
        }

        ventanaEvento.MostrarVentana(evento, OnSeleccionarOpcion);
    }

    /// <summary>
    /// Chooses an option without player input and expects at least one option. Affordability is
    /// recomputed for all options. If the random one is unaffordable, a uniform pick among the
    /// affordable ones replaces it; when none is affordable, the event's place is completed with no
    /// option applied.
    /// </summary>
    public void SeleccionarOpcionRandom(EventoData eventoData)
    {
        var rndIndex = UnityEngine.Random.Range(0, eventoData.opciones.Count);

        foreach (var item in eventoData.opciones)
        {
            CheckRecursos_Opcion(item);
        }

        
        if (eventoData.opciones[rndIndex].recursosSuficientes == false)
        {
            print("Recursos Insuficiente_ Opcion seleccionada");
            List<OpcionEventoData> _opcionesValidas = new List<OpcionEventoData>();
            foreach (OpcionEventoData opsGenet in eventoData.opciones)
            {
                if (opsGenet.recursosSuficientes == true)
                {
                    _opcionesValidas.Add(opsGenet);
                    print("Recursos Suficientes");
                }
                else
                {
                    print("Recursos Insuficientes");
                }
            }
            int _cantidadOpciones = _opcionesValidas.Count;
            print(_cantidadOpciones + "Cantidad de opcines Viables");

            if (_opcionesValidas.Count > 0)
            {
                int _rndIndex = UnityEngine.Random.Range(0, _opcionesValidas.Count);
                var _opcion = _opcionesValidas[_rndIndex];
                OnSeleccionarOpcion(eventoData, _opcion);
            }
            else
            {
                foreach (LugarEvento lugarEvento in lugarEventos)
                {
                    if (lugarEvento.EventoActivo() && lugarEvento.EventoActual == eventoData)
                    {
                        lugarEvento.CompletarEvento();
                        break;
                    }
                }
            }

        }
        else
        {
            OnSeleccionarOpcion(eventoData, eventoData.opciones[rndIndex]);
        }
    }

    /// <summary>
    /// Applies each variable of the chosen option to the resources. It then refreshes the UI, shows
    /// a balloon, completes the event at the place holding it, and saves. value starts as the fixed
    /// valor; a Parametro variable replaces it with the event parameter's int or, for text
    /// parameters, sets valueStr instead.
    /// </summary>
    private void OnSeleccionarOpcion(EventoData eventoData, OpcionEventoData opcion)
    {
        for (int i = 0; i < opcion.variables.Count; i++)
        {
            var variable = opcion.variables[i];
            float value = variable.valor;
            string valueStr = variable.valorStr;
            bool porcentaje = false;

            switch (variable.valorTipo)
            {
                case ValorTipo.Porcentaje:
                    porcentaje = true;
                    break;

                case ValorTipo.Parametro:
                    var parametro = eventoData.GetParametro(variable.parametro);
                    if (parametro.IsInt())
                    {
                        value = parametro.GetInt();
                    }
                    else
                    {
                        valueStr = parametro.GetString();
                    }
                    break;
            }

            switch (variable.tipo)
            {
                case VariableTipo.Alimento:
                    // Percentages scale the current amount: porcentaje -10 with comidaActual 200
                    // gives -20, leaving 180; the other resources follow the same pattern.
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.comidaActual / 100f;
                    }
                    _recursosScript.comidaActual += value;
                    break;

                case VariableTipo.Desarrollo:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.poblacionOpinion / 100f;
                    }
                    // Development goes through AumentarSocial instead of a direct add to
                    // poblacionOpinion.
                    _recursosScript.AumentarSocial(value);
                    break;

                case VariableTipo.Dinero:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.dineroActual / 100f;
                    }
                    _recursosScript.dineroActual += value;
                    break;

                case VariableTipo.Contaminada:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.aguaContaminadaActual / 100f;
                    }
                    _recursosScript.aguaContaminadaActual += value;
                    break;
                case VariableTipo.Limpia:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.aguaActual / 100f;
                    }
                    _recursosScript.aguaActual += value;
                    break;

                case VariableTipo.Potable:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.aguaPotableActual / 100f;
                    }
                    _recursosScript.aguaPotableActual += value;
                    break;

                case VariableTipo.Poblacion:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.poblacionActual / 100f;
                    }
                    _recursosScript.poblacionActual += value;
                    break;

                case VariableTipo.Crisis:
                    if (porcentaje)
                    {
                        value = variable.porcentaje * _recursosScript.crisisActual / 100f;
                    }
                    _recursosScript.crisisActual += value;
                    break;

                case VariableTipo.ActivarEvento:
                    // Sets another event's desactivado flag by the key in valueStr; unknown keys
                    // are ignored.
                    ActivarEvento(valueStr);
                    break;

                case VariableTipo.DesactivarEvento:
                    DesactivarEvento(valueStr);
                    break;
            }
        }

        _uiScript.ActualizarRecursosText();

        foreach (LugarEvento lugarEvento in lugarEventos)
        {
            // Only the first place whose current event is this one gets the balloon and is
            // completed.
            if (lugarEvento.EventoActivo() && lugarEvento.EventoActual == eventoData)
            {
                lugarEvento.InstanciarBalloonOpcion(balloonOpcion, opcion);
                lugarEvento.CompletarEvento();
                break;

            }


        }

        _savegame.Save();
    }

    /// <summary>
    /// Makes the event eligible for random selection again; an unknown key does nothing.
    /// </summary>
    void ActivarEvento(string eventoKey)
    {
        var evento = GetEvento(eventoKey);
        if (evento == null)
        {
            return;
        }

        evento.desactivado = false;
    }

    void DesactivarEvento(string eventoKey)
    {
        var evento = GetEvento(eventoKey);
        if (evento == null)
        {
            return;
        }

        evento.desactivado = true;
    }

    /// <summary>
    /// Linear search returning the first event with the key, or null.
    /// </summary>
    public EventoData GetEvento(string eventoKey)
    {
        foreach (var ev in _eventos)
        {
            if (ev.key == eventoKey)
            {
                return ev;
            }
        }

        return null;
    }

    int numero = 15;
    /// <summary>
    /// Prefab handed to the place to show which option was chosen.
    /// </summary>
    public GameObject balloonOpcion;
    /// <summary>
    /// Non-null only while ForzarEvento runs.
    /// </summary>
    string testEvento;
    int testNextNumber;
    Recursos recursos;
    /// <summary>
    /// Counts the ForzarEvento_Lluvia calls still to skip before rain can be forced again.
    /// </summary>
    private int lluviaForzada_Contador = 0;
}
