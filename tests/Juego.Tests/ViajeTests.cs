/*
 * Tests the trip from 2050 to 2020 and back, the 2020 level's laboratory and awareness milestone,
 * the ecological city and the ending. Partida2050 writes a saved 2050 game into PlayerPrefs and
 * loads NivelJuego. Each test then drives a Jugador with text commands such as "tocar" and "clic",
 * and moves time forward with EngineLoop.Run. It checks the active scene, PlayerPrefs and fields
 * of the scene's components.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// El viaje a 2020, el nivel 2020, la ciudad ecológica y el final.
public class ViajeTests
{
    /// <summary>
    /// Read on every access, so after each load it names the scene that is active at that moment.
    /// </summary>
    static string Escena => SceneManager.GetActiveScene().name;
    static string Texto(string clave) => (string)Idiomas.keysJSON[clave];
    /// <summary>
    /// GameObject.Find only returns active objects, so SoundManager must be active for this lookup
    /// to work.
    /// </summary>
    static AudioSource Sonido(string fuente) => GameObject.Find("SoundManager").transform.Find(fuente).GetComponent<AudioSource>();

    // Una partida de 2050 guardada como la escribe SaveData.Guardar (tutorial hecho, laboratorio construido).
    static Jugador Partida2050(params (string clave, float valor)[] cambios)
    {
        // The game starts fresh before the keys are written, so the load below reads only these
        // values.
        Partida.Iniciar();
        var datos = new (string, float)[]
        {
            ("dataGuardada", 1), ("tutorial", 1), ("PrimerDialogo", 1), ("segmento", 1), ("contadorTurnos", 1),
            ("comidaActual", 3000), ("dineroActual", 5000), ("aguaPotableActual", 5000), ("aguaActual", 12000),
            ("aguaContaminadaActual", 1000), ("poblacionActual", 100), ("poblacionMaxima", 150), ("poblacionTrabajadora", 40),
            ("poblacionOpinion", 50), ("casasActuales", 5), ("fabricasActuales", 1), ("granjaActuales", 1),
            ("potabActuales", 1), ("labConstruido", 1), ("labActuales", 1),
        };
        // The changes come after the defaults, so a repeated key wins. For example,
        // ("dineroActual", 1234) replaces 5000. Every value, flags included, is stored as a float.
        foreach (var (clave, valor) in datos.Concat(cambios)) PlayerPrefs.SetFloat(clave, valor);
        return Partida.Cargar("NivelJuego", 2f);
    }

    // Pasar el turno desde el HUD y saltar las partículas (el mismo botón hace de skip mientras vuelan).
    static void PasarTurno(Jugador j)
    {
        j.Ejecutar("clic PasarTurno");
        // The second click happens only when the first one left the button in skip mode, that is,
        // while the particles are flying.
        if (Partida.Buscar<UI_Canvas>().botonPasarTurno_Skip) j.Ejecutar("clic PasarTurno");
    }

    static void CerrarDialogo(Jugador j)
    {
        // The wait lets the dialogue open. Then up to ten clicks, one second apart, stop as soon
        // as the window closes; nothing asserts that it closed.
        EngineLoop.Run(4f);
        var ventana = Partida.Buscar<Dialogos>().asistenteDialogo;
        for (int i = 0; i < 10 && ventana.activeSelf; i++) { j.Ejecutar("raton"); EngineLoop.Run(1f); }
    }

    [Fact]
    public void ViajeA2020DiezTurnosYRegreso()
    {
        // With 60 temporita, the first trip costs 50 and leaves the 10 checked below.
        var j = Partida2050(("temporitaActual", 60), ("dineroActual", 1234));
        j.Ejecutar("tocar Area_Laboratorio");
        var ida = Sonido("viajeTiempo_Source");
        j.Ejecutar("clic Laboratorio_ViajeTemporal");
        Assert.True(ida.isPlaying);
        EngineLoop.Run(1f);
        Assert.Equal("Nivel2020", Escena);
        Assert.Equal(10, PlayerPrefs.GetFloat("temporitaActual"));
        Assert.Equal(1, PlayerPrefs.GetInt("viajesActual"));
        var restantes = GameObject.Find("TurnosRestantes").GetComponent<TMPro.TextMeshProUGUI>();
        Assert.Equal("10", restantes.text);

        // Nine turns take the counter from 10 to 1. The tenth click, below, starts the return
        // instead of a normal turn.
        for (int turno = 1; turno < 10; turno++) PasarTurno(j);
        Assert.Equal("1", restantes.text);
        Assert.Equal("Nivel2020", Escena);
        var regreso = Sonido("viajeTiempoIn_Source");
        j.Ejecutar("clic PasarTurno");
        Assert.True(regreso.isPlaying);
        // Six seconds cover the return sound and the load of NivelJuego.
        EngineLoop.Run(6f);

        Assert.Equal("NivelJuego", Escena);
        Assert.Equal(Texto("dialogo7p1"), Partida.Buscar<Dialogos>().textoAsistente.text);
        // Cada año con su guardado: 2050 vuelve como se fue, 2020 queda aparte.
        Assert.Equal(1234, Partida.Buscar<Recursos>().dineroActual);
        Assert.Equal(1, PlayerPrefs.GetInt("dataGuardada2020"));
        // The 2020 save played its own turns, so its money moved past 1234 while 2050's value
        // stayed as it was.
        Assert.True(PlayerPrefs.GetFloat("dineroActual2020") > 1234);
        Partida.SinExcepciones();
    }

    [Fact]
    public void ElViajeEsperaLaTemporitaYElSiguienteCuestaMas()
    {
        // With one trip made, the next one costs 70, as the "60 / 70" label shows. The 60 saved is
        // short, so the button cannot be pressed and nothing is spent.
        var j = Partida2050(("temporitaActual", 60), ("viajesActual", 1));
        j.Ejecutar("tocar Area_Laboratorio");
        Assert.Equal("60 / 70", Partida.Buscar<Laboratorio>().numeroViajeTemporal_Text.text);
        Assert.Contains("no se puede pulsar", j.Ejecutar("clic Laboratorio_ViajeTemporal"));
        EngineLoop.Run(1f);
        Assert.Equal("NivelJuego", Escena);
        Assert.Equal(60, PlayerPrefs.GetFloat("temporitaActual"));
    }

    [Fact]
    public void Nivel2020LaboratorioYConciencia()
    {
        var j = Partida2050();
        // 2020 loads directly, without the trip; only the prefs written by Partida2050 carry over.
        j = Partida.Cargar("Nivel2020");
        CerrarDialogo(j);
        var objetivos = Partida.Buscar<ObjetivosManager>();
        Assert.True(objetivos.checkActivo(11) && objetivos.checkActivo(20));

        // Un científico: un laboratorio, no dos.
        var lab = Partida.Buscar<Laboratorio>();
        j.Ejecutar("tocar Area_Laboratorio");
        j.Ejecutar("clic Laboratorio_Agregar");
        j.Ejecutar("clic Laboratorio_Agregar");
        // Two clicks still give one lab for next turn, because there is a single scientist.
        Assert.Equal(1, lab.labSiguienteTurno);
        j.Ejecutar("clic Laboratorio_Cerrar");

        // Los eventos suben la conciencia; a 25, el primer hito (antes de pasar turnos: los lugares están libres).
        var recursos = Partida.Buscar<Recursos>();
        float agua = recursos.aguaActual;
        // Together, two Crisis events answered with option 1 raise crisisActual to 40 and add 1000
        // water. Passing 25 triggers the first milestone, which brings a second scientist and the
        // upgrades button.
        for (int i = 0; i < 2; i++)
        {
            Partida.Buscar<EventosControlador>().ForzarEvento("Crisis");
            // Picks the event place that received the forced Crisis, whichever it is.
            var lugar = Object.FindObjectsOfType<LugarEvento>().First(l => l.EventoActivo() && l.EventoActual.key == "Crisis");
            j.Ejecutar("tocar " + lugar.name);
            j.Ejecutar("clic Evento_Opcion1");
            EngineLoop.Run(4f);
        }
        Assert.Equal(40, recursos.crisisActual);
        Assert.Equal(agua + 1000, recursos.aguaActual);
        Assert.Equal(2, recursos.poblacionCientifica);
        Assert.True(GameObject.Find("MejorasLabs") != null);
        Assert.Equal(Texto("Ixlelix_Milestone_Wefftec_title"), GameObject.Find("CambiosCiudad_Titulo").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.False(objetivos.checkActivo(20));
        j.Ejecutar("clic CambiosCiudad_Aceptar");

        // El laboratorio se construye al pasar el turno y da sus puntos el siguiente.
        PasarTurno(j);
        Assert.False(objetivos.checkActivo(11));
        PasarTurno(j);
        j.Ejecutar("tocar Area_Laboratorio");
        EngineLoop.Run(1f);
        Assert.Equal(Balance.LabPuntos, recursos.piActuales);

        // Otra carga de 2020: el hito sigue hecho y no se paga dos veces.
        float aguaGuardada = PlayerPrefs.GetFloat("aguaActual2020");
        Partida.Cargar("Nivel2020", 2f);
        Assert.True(Partida.Buscar<EdificioIxlelix>().etapasCompletadas[1]);
        Assert.Equal(aguaGuardada, Partida.Buscar<Recursos>().aguaActual);
        Assert.True(GameObject.Find("MejorasLabs") != null);
        Partida.SinExcepciones();
    }

    [Fact]
    public void CiudadEcologicaBarcoYFinal()
    {
        var j = Partida2050(("terminado16", 1), ("terminado23", 1));
        // With objectives 16 and 23 already done, three turns make the city ecological, and houses
        // then use no drinking water.
        for (int turno = 0; turno < 3; turno++) PasarTurno(j);
        Assert.True(GameController.ciudadEcologica);
        Assert.Equal(0, Partida.Buscar<Casas>().gastoCasa_AguaPotable);
        j.Ejecutar("clic Barco_TerminarJuego");
        EngineLoop.Run(1f);

        Assert.Equal("Final", Escena);
        EngineLoop.Run(5f);
        // After five seconds, the comic has scrolled past its start.
        Assert.True(Partida.Buscar<FinalComicScroll>().scrollR.horizontalNormalizedPosition > 0);
        Assert.Equal(Texto("finalTexto_9"), Partida.Buscar<FinalButtons>().texto_9.text);
        Assert.Equal(1, PlayerPrefs.GetInt("juegoTerminado"));
        j.Ejecutar("clic TerminarJuego_MenuPrincipal");
        EngineLoop.Run(1f);
        Assert.Equal("MenuPrincipal", Escena);
        j.Ejecutar("clic NuevaPartida_Boton");
        // Once juegoTerminado is 1, the hard difficulty button can be pressed.
        Assert.DoesNotContain("no se puede pulsar", j.Ejecutar("clic Dificultad_Dificil"));
        Partida.SinExcepciones();
    }

    [Fact]
    public void LaCiudadEcologicaSeCargaYElBarcoEsperaLasProvisiones()
    {
        // Más gente que casas: en la ciudad ecológica no hay asentamientos; sin dinero para el barco, su botón no aparece.
        var j = Partida2050(("ciudadEcologica", 1), ("ecologiaPrimeraVez", 1), ("casasActuales", 2), ("dineroActual", 1000));
        // One turn is enough to evaluate settlements with only two houses for 100 people. The
        // ecological city keeps that count at 0, and the 1000 money does not show the boat button.
        PasarTurno(j);
        Assert.Equal(0, Partida.Buscar<Asentaminetos>().asentaminetosActivos);
        Assert.Equal(0, Partida.Buscar<Casas>().gastoCasa_Comida);
        Assert.False(Partida.Buscar<InfoBarco>().botonBarco.activeSelf);
        Assert.Contains("No hay", j.Ejecutar("clic Barco_TerminarJuego"));
        Assert.Equal("NivelJuego", Escena);
        Partida.SinExcepciones();
    }
}
