/*
 * Drives the 2050 city scene through the test engine to check city events and the weekly weather.
 * Ciudad resets the game, marks the tutorial as done, stores a week string and seeds the random
 * generator before loading the level. Each test then changes the EventosControlador, Recursos and
 * Clima it finds and sends console commands through the returned Jugador. Each test ends by
 * asserting that the engine logged no exceptions. The static properties search the scene again on
 * every access, so they follow scene reloads.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Los eventos de la ciudad y el clima, jugados como en la consola.
public class EventosClimaTests
{
    /// <summary>
    /// Each access searches the scene again, so after Partida.Cargar reloads the level these return
    /// the new instances.
    /// </summary>
    static EventosControlador Control => Partida.Buscar<EventosControlador>();
    static Recursos R => Partida.Buscar<Recursos>();
    /// <summary>
    /// Single throws when no place, or more than one place, holds an event with this key, so every
    /// use also asserts that the event sits in exactly one place.
    /// </summary>
    static LugarEvento Activo(string key) => Control.LugarEventos.Single(l => l.EventoActual?.key == key);
    static Transform Ventana => Partida.Buscar<EventoVentana>().transform;
    /// <summary>
    /// Reads a TextMeshPro UI text under the open event window; hijo is a path relative to the
    /// window, such as the reward inside option 1.
    /// </summary>
    static string Texto(string hijo) => Ventana.Find(hijo).GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Text of the balloon that shows the chosen option; it can only be found while an
    /// AutoDesactivar object is still alive.
    /// </summary>
    static string Globo => Partida.Buscar<AutoDesactivar>().transform.Find("Contenido_BalloonOpcion/TextoDescripcion").GetComponent<TextMeshPro>().text;

    // La ciudad de 2050 después del tutorial, con la semana de clima dada.
    static Jugador Ciudad(string semana = "0000000000000")
    {
        Partida.Iniciar();
        // These flags skip the tutorial and the first dialogue, so the level starts in normal
        // play.
        foreach (var clave in new[] { "tutorial", "segmento", "PrimerDialogo" }) PlayerPrefs.SetInt(clave, 1);
        // Each character is one day's weather code, and the first is today; the all-zero default
        // gives only normal days.
        PlayerPrefs.SetString("semanaNumero2050", semana);
        // A fixed seed makes the event draws and the parameters picked for them repeat from run to
        // run.
        Random.InitState(9);
        return Partida.Cargar("NivelJuego", 2f);
    }

    // El botón del HUD, y las partículas vuelan (tras 11 s el botón vuelve a pasar turno en vez de saltarlas).
    static void Turno(Jugador j) { j.Ejecutar("clic PasarTurno"); EngineLoop.Run(12f); }

    [Fact]
    public void EventoApareceSeAbreYSeElige()
    {
        var j = Ciudad();
        // Leaves only Refugiados enabled, and a chance of 100 means the next turn must place it.
        foreach (var e in Control.Eventos) e.desactivado = e.key != "Refugiados";
        Control.probabilidadEventos = 100;
        Turno(j);
        var lugar = Activo("Refugiados");
        // Too little drinking water for the first option, which costs 100, so its button must
        // refuse the click.
        R.aguaPotableActual = 60;
        j.Ejecutar("tocar " + lugar.name);
        // The families count is a parameter drawn when the event was placed; it is read back to
        // check the texts and the population change.
        var familias = lugar.EventoActual.GetParametro("#FAMILIAS#").GetInt();
        Assert.Equal("Wasteland refugees", Texto("Titulo"));
        Assert.StartsWith(familias + " people arrive", Texto("Descripcion"));
        Assert.Equal("evento_Refugiados", Ventana.Find("Imagen").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Contains("+" + familias, Texto("Opcion1/Evento_Opcion1/Recompensa"));
        Assert.Contains("no se puede pulsar", j.Ejecutar("clic Evento_Opcion1"));   // cuesta 100 de potable
        j.Ejecutar("clic Evento_Cerrar");

        // With 2000 drinking water the cost of 100 leaves 1900, and the population grows by the
        // families count.
        R.aguaPotableActual = 2000;
        var poblacion = R.poblacionActual;
        j.Ejecutar("tocar " + lugar.name);
        j.Ejecutar("clic Evento_Opcion1");
        Assert.Equal((poblacion + familias, 1900f), (R.poblacionActual, R.aguaPotableActual));
        // Welcoming them enables the follow-up Campamento event, and that flag is written as JSON
        // into the 2050 events preference.
        Assert.False(Control.GetEvento("Campamento").desactivado);
        // Buscar returns no object once the window is gone, so this is false only when both the
        // place and the window have disappeared.
        Assert.False(lugar.gameObject.activeSelf || Partida.Buscar<EventoVentana>());
        Assert.Equal("Welcome them", Globo);
        Assert.Contains("{\"key\":\"Campamento\",\"desactivado\":false}", PlayerPrefs.GetString("Eventos.Anio2050"));
        Partida.SinExcepciones();
    }

    [Fact]
    public void EventoViejoDeTresOpciones()
    {
        var j = Ciudad();
        var viejo = Partida.Buscar<Eventos>();
        // idEvento 3 selects the older three-option event; its third option takes 50 each of
        // money, drinking water and food.
        viejo.idEvento = 3;
        float dinero = R.dineroActual, potable = R.aguaPotableActual, comida = R.comidaActual;
        j.Ejecutar("tocar Eventos");
        Assert.Equal("Midnight fire!", viejo.tituloEvento.text);
        j.Ejecutar("clic Eventos_Opcion3");
        Assert.Equal((dinero - 50, potable - 50, comida - 50), (R.dineroActual, R.aguaPotableActual, R.comidaActual));
        Assert.False(viejo.gameObject.activeSelf || viejo.ventanaEventos.activeSelf);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Eventos_SoloConSuProbabilidadYCondiciones()
    {
        Ciudad();
        foreach (var e in Control.Eventos) e.desactivado = !new[] { "Refugiados", "FeriaAgua", "Congreso" }.Contains(e.key);
        // With a chance of zero, no event is placed even though some are enabled.
        Control.probabilidadEventos = 0;
        Control.PasarTurno_Eventos();
        Control.probabilidadEventos = 100;
        GameController.SegmentoActual = 2;   // FeriaAgua: solo en el segmento 1; Congreso: solo en 2020
        R.aguaActual = 3000;                 // Refugiados: con más de 3000 de agua limpia
        // With the tutorial flag cleared, the turn places nothing.
        PlayerPrefs.SetInt("tutorial", 0);
        Control.PasarTurno_Eventos();
        PlayerPrefs.SetInt("tutorial", 1);
        // With the tutorial back on, exactly 3000 clean water still does not satisfy Refugiados,
        // so no place becomes active.
        Control.PasarTurno_Eventos();
        Assert.DoesNotContain(Control.LugarEventos, l => l.EventoActivo());

        // One more unit passes the strict threshold, and Refugiados becomes the only event that
        // can be placed.
        R.aguaActual = 3001;
        Control.PasarTurno_Eventos();
        Assert.Equal("Refugiados", Control.LugarEventos.Single(l => l.EventoActivo()).EventoActual.key);
        Control.DesactivarEventosActivos();
        Control.PasarTurno_Eventos();   // el único que se puede dar ya salió: vuelve a salir
        Assert.Equal("Refugiados", Control.LugarEventos.Single(l => l.EventoActivo()).EventoActual.key);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Eventos_PorcentajesDesactivarYCaducidadATresTurnos()
    {
        var j = Ciudad();
        // Places the event at once without passing a turn.
        Control.ForzarEvento("Vertido");
        float dinero = R.dineroActual, limpia = R.aguaActual, contaminada = R.aguaContaminadaActual;
        j.Ejecutar("tocar " + Activo("Vertido").name);
        j.Ejecutar("clic Evento_Opcion2");
        // Option 2 of Vertido costs 200 money, adds 100 clean water and removes a quarter of the
        // contaminated water; for example, 400 becomes 300.
        Assert.Equal((dinero - 200, limpia + 100, contaminada * 0.75f), (R.dineroActual, R.aguaActual, R.aguaContaminadaActual));

        Control.ForzarEvento("Campamento");
        // Enabled explicitly, so the assertion shows that choosing option 1 is what disables it.
        Control.GetEvento("Campamento").desactivado = false;
        j.Ejecutar("tocar " + Activo("Campamento").name);
        j.Ejecutar("clic Evento_Opcion1");
        Assert.True(Control.GetEvento("Campamento").desactivado);
        EngineLoop.Run(4f);   // los globos se esconden

        // Sin respuesta, a los 3 turnos se elige al azar una opción que se pueda pagar (sin dinero: la segunda).
        Control.ForzarEvento("Lluvias");
        var lugar = Activo("Lluvias");
        // With negative money only an option with no money cost is affordable, so the random pick
        // on expiry is fixed.
        R.dineroActual = -500;
        contaminada = R.aguaContaminadaActual;
        Control.PasarTurno_Eventos();
        Control.PasarTurno_Eventos();
        // After two turns the event is still waiting; the third turn makes it expire.
        Assert.True(lugar.EventoActivo());
        Control.PasarTurno_Eventos();
        Assert.False(lugar.gameObject.activeSelf);
        // The option picked on expiry adds 150 contaminated water, and its balloon shows the
        // option text.
        Assert.Equal(contaminada + 150, R.aguaContaminadaActual);
        Assert.Equal("Let the water wash the trash into the river", Globo);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Eventos_SeGuardanYSeCargan()
    {
        // The second day of this week is rain, so the first turn makes it today.
        var j = Ciudad("0200000000000");
        Control.probabilidadEventos = 0;
        Turno(j);   // lluvia: fuerza el evento de las lluvias
        Control.GetEvento("Riesgo").desactivado = true;
        Turno(j);
        // After the second turn the event has waited two turns; the litres value is kept to check
        // that the reload restores it.
        var litros = Activo("Lluvias").EventoActual.GetParametro("#LITROS#").GetInt();

        PlayerPrefs.SetString("semanaNumero2050", "0000000000000");   // un día normal: la carga no fuerza otro
        j = Partida.Cargar("NivelJuego", 2f);
        var lugar = Activo("Lluvias");
        // The reload restores the turn counter and the disabled flags from preferences instead of
        // starting over.
        Assert.Equal(2, lugar.ContadorTurnos);
        Assert.True(Control.GetEvento("Riesgo").desactivado);
        j.Ejecutar("tocar " + lugar.name);
        Assert.Contains("collect " + litros + " liters", Texto("Descripcion"));
        j.Ejecutar("clic Evento_Cerrar");
        Partida.SinExcepciones();
    }

    [Fact]
    public void SemanaDelClimaIconosYDiaSoleado()
    {
        // Today is normal, tomorrow is sun and the day after is rain.
        var j = Ciudad("0120000000000");
        var clima = Partida.Buscar<Clima>();
        Assert.False(clima.iconosDias[0].enabled);                          // hoy, día normal
        Assert.Equal(clima.iconosSprites[0], clima.iconosDias[1].sprite);    // mañana, sol
        Assert.Equal(clima.iconosSprites[1], clima.iconosDias[2].sprite);    // pasado, lluvia

        var agua = R.aguaActual;
        Turno(j);
        // A turn drops the first character, so the stored week shifts one day left.
        Assert.StartsWith("120000000000", PlayerPrefs.GetString("semanaNumero2050"));
        Assert.Equal(clima.iconosSprites[2], clima.iconosDias[0].sprite);
        Assert.Equal("Sunny", clima.nombreClimaUI.text);
        // A sunny day takes 100 clean water on top of the usual per-turn gain.
        Assert.Equal(agua + R.aguaSiguienteTurno - 100, R.aguaActual);
        // A sunny day forces one of these events into a place.
        Assert.Contains(Control.LugarEventos, l => new[] { "Descompesados", "Fruta", "Cianobac", "Derechos", "Crisis" }.Contains(l.EventoActual?.key));
        // The log line records the day number, the weather and its water changes.
        Assert.Equal("<color=grey>Day 2. Today's weather:</color>  Sunny,  -100 <sprite=1> -300 <sprite=2>", Partida.Buscar<TextLog>().listaMensajesLog.Last().texto);

        Partida.Cargar("NivelJuego", 2f);   // la semana guardada no se vuelve a sortear
        Assert.Equal(PlayerPrefs.GetString("semanaNumero2050"), Partida.Buscar<Clima>().semanaActual_Numero);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Clima_MejorasYEventosForzados()
    {
        Ciudad();
        var clima = Partida.Buscar<Clima>();
        // Upgrades 2 and 3 change the water gained on rain and the water lost on sun.
        R.mejoraComprada[3] = R.mejoraComprada[2] = true;
        var agua = R.aguaActual;
        // Writes a week whose first character is the given code and applies today's weather
        // directly, without passing a turn.
        void Dia(char c) { clima.semanaActual_Numero = c + "000000"; clima.ActivarDiaActual(); }
        Dia('1');
        // The normal sunny loss of 100 is halved to 50.
        Assert.Equal(50, clima.aguaPerdida);   // aire acondicionado: la mitad
        Dia('2');
        Assert.Equal(900, clima.aguaGanada);   // zanjas: 500 más
        // Both days change clean water: 50 lost and 900 gained.
        Assert.Equal(agua - 50 + 900, R.aguaActual);

        // Each code from 3 to 6 forces its own event; active events are cleared first, so Activo
        // finds exactly one.
        foreach (var (c, evento) in new[] { ('3', "Polar"), ('4', "Riesgo"), ('5', "Aire"), ('6', "Emergencia") })
        {
            Control.DesactivarEventosActivos();
            Dia(c);
            Assert.NotNull(Activo(evento));
        }
        Control.DesactivarEventosActivos();
        Dia('2');   // la lluvia fuerza su evento una vez cada 4 días de lluvia
        Assert.DoesNotContain(Control.LugarEventos, l => l.EventoActivo());
        Partida.SinExcepciones();
    }
}
