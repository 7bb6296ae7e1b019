using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Partida guardada, cámara y cursor, sonido y efectos de escena.
public class PartidaGuardadaEfectosTests : System.IDisposable
{
    // Cada prueba es un programa recién empezado (y deja los estáticos del juego como al empezar, para las demás).
    public PartidaGuardadaEfectosTests() => Estaticos();
    public void Dispose() => Estaticos();
    /// <summary>
    /// Only these statics are reset here, not every one as in Partida.Iniciar.
    /// </summary>
    static void Estaticos()
    {
        (Edificios.click, Camara.movimientoCamara, GameController.viajeTemporal) = (true, true, false);
        (GameController.tutorialProgreso, GameController.SegmentoActual) = (0, 0);
    }

    // El programa otra vez con el mismo archivo de preferencias, en el menú.
    static Jugador Reiniciar() { var f = PlayerPrefs.FilePath; EngineLoop.Reset(); Estaticos(); PlayerPrefs.FilePath = f; Escenas.Registrar(); return Partida.Cargar("MenuPrincipal"); }

    // Desde el menú (donde vive el cursor), una partida de 2050 ya empezada: sin el tutorial ni el primer diálogo.
    static Jugador Ciudad() { Partida.Iniciar(); foreach (var k in new[] { "PrimerDialogo", "tutorial", "segmento" }) PlayerPrefs.SetInt(k, 1); return Partida.Cargar("NivelJuego", 2f); }

    /// <summary>
    /// Sources are children of the SoundManager object, found by name.
    /// </summary>
    static AudioSource Fuente(string campo) => GameObject.Find("SoundManager").transform.Find(campo).GetComponent<AudioSource>();
    /// <summary>
    /// Layers are mixer groups named MusicaCapa plus the number: 0 plays, -80 is silent.
    /// </summary>
    static float Capa(int n) { EscenaMenu.Mezclador.GetFloat("MusicaCapa" + n, out var v); return v; }

    // El viejo evento "agua para todos": su primera opción baja la opinión 30 puntos (de 50 a 20).
    static void BajarOpinion(Jugador j) { Partida.Buscar<Eventos>().idEvento = 2; j.Ejecutar("tocar Eventos"); j.Ejecutar("clic Eventos_Opcion1"); }

    [Fact]
    public void ReclamarGuardaYAlReiniciarContinua()
    {
        var j = Partida.Iniciar("JuegoPrimeraVez");
        var martin = Partida.Buscar<Dialogos>();
        // At least two reads, then more while the dialogue is open, up to 20 rounds of 4 seconds.
        void Leer() { for (int i = 0; i < 20 && (i < 2 || martin.asistenteDialogo.activeSelf); i++) { EngineLoop.Run(4f); j.Ejecutar("raton"); } }
        Leer();
        j.Ejecutar("clic PasarTurno"); j.Ejecutar("clic SaltarTutorial");
        Leer();
        // At 100 an event is sure to appear, and Estado needs exactly one.
        Partida.Buscar<EventosControlador>().probabilidadEventos = 100;
        j.Ejecutar("clic PasarTurno");
        EngineLoop.Run(15f);
        // Set before the save, so the save must carry upgrade state.
        Partida.Buscar<Recursos>().mejoraComprada[2] = true;   // una mejora comprada
        // Claiming at the factory saves, as the returned message shows.
        Assert.Contains("Guardado", j.Ejecutar("tocar Area_Fabrica"));
        string Estado()
        {
            var (rc, lugar) = (Partida.Buscar<Recursos>(), Partida.Buscar<EventosControlador>().LugarEventos.Single(l => l.EventoActual != null));
            return string.Join(";", rc.dineroActual, rc.aguaActual, rc.poblacionOpinion, rc.mejoraComprada[2], Partida.Buscar<Turnos>().contadorTurnos,
                Partida.Buscar<Fabrica>().fabricasActuales, Partida.Buscar<Potabilizadora>().aguaPotabAcumulada, Partida.Buscar<ObjetivosManager>().checkTerminado(3),
                GameController.SegmentoActual, GameController.tutorialProgreso, Partida.Buscar<Clima>().semanaActual_Numero,
                lugar.lugar, lugar.EventoActual.key, lugar.ContadorTurnos, Partida.Buscar<TextLog>().listaMensajesLog.Count);
        }
        var guardado = Estado();
        Assert.Contains(";True;2;1;100;True;1;1;", guardado);   // mejora, turno, fábricas, acumulado, objetivo, segmento, tutorial

        Reiniciar().Ejecutar("clic Continuar_Boton");
        EngineLoop.Run(3f);
        Assert.Equal("NivelJuego", SceneManager.GetActiveScene().name);
        Assert.Equal(guardado, Estado());
        Assert.NotNull(Partida.Buscar<Potabilizadora>().particulaInteractuable);   // lo acumulado espera otra vez su clic
        Partida.SinExcepciones();
    }

    [Fact]
    public void CamaraCursorYMando()
    {
        var j = Ciudad();
        var cam = Partida.Buscar<Camara>();
        j.Ejecutar("tecla RightArrow");
        // One press moves one frame's worth of speed.
        Assert.Equal(cam.velocidad * Time.deltaTime, cam.transform.position.x, 3);
        Input.Hold(KeyCode.RightArrow); EngineLoop.Run(5f); Input.Release(KeyCode.RightArrow);
        // Held for 5 seconds, the camera stops at its right limit.
        Assert.Equal(cam.limiteDerecho, cam.transform.position.x);
        // El borde izquierdo: Unity le manda OnMouseOver cada frame mientras el ratón está encima.
        var borde = GameObject.Find("BordeCamara_Izquierda");
        // Each message is followed by a frame, so the edge keeps moving the camera left.
        for (int i = 0; i < 10; i++) { borde.SendMessage("OnMouseOver"); EngineLoop.Frame(); }
        float x = cam.transform.position.x;
        Assert.True(x < cam.limiteDerecho);
        j.Ejecutar("tocar Area_Fabrica");
        j.Ejecutar("tecla LeftArrow");
        Assert.Equal(x, cam.transform.position.x);   // con una ventana abierta no se mueve

        Input.Hold(KeyCode.Mouse0); EngineLoop.Run(0.2f);
        // The click cursor shows only while the button is held.
        Assert.Equal("cursor_Click", Cursor.texture.name);
        Input.Release(KeyCode.Mouse0); EngineLoop.Run(0.2f);
        Assert.Equal("cursor_Normal", Cursor.texture.name);

        j.Ejecutar("mando a");
        var cursor = Partida.Buscar<CursorPointerGamepad>();
        // The gamepad hides the system cursor and shows its own.
        Assert.False(Cursor.visible);
        var antes = ((RectTransform)cursor.transform).anchoredPosition;
        InputState.Change(Gamepad.current.leftStick, new Vector2(1, 0));
        EngineLoop.Run(0.2f);
        Assert.True(((RectTransform)cursor.transform).anchoredPosition.x > antes.x);
        Gamepad.current.aButton.Pulsar(); EngineLoop.Frame();
        Assert.True(Mouse.current.leftButton.isPressed);   // A es el clic del ratón virtual
        Assert.Equal("cursor_Click", cursor.GetComponent<Image>().sprite.name);
        j = Partida.Cargar("NivelJuego", 1f);
        Assert.Single(Object.FindObjectsOfType<CursorManager>());   // vive desde el menú y no se repite con cada carga
        j.Ejecutar("mando palanca 0 1");                         // el cursor del mando sigue tras cambiar de escena
        var nuevo = (RectTransform)Partida.Buscar<CursorPointerGamepad>().transform;
        antes = nuevo.anchoredPosition;
        EngineLoop.Run(0.2f);
        Assert.True(nuevo.anchoredPosition.y > antes.y);
        Partida.SinExcepciones();
    }

    [Fact]
    public void CapasDeMusicaBuclesYSonidosSueltos()
    {
        var menu = Partida.Iniciar();
        Assert.Contains("OVER", menu.Ejecutar("encima NuevaPartida_Boton"));
        menu.Ejecutar("clic Creditos_Boton");
        // The credits button plays the OK click as a one-shot on the menu's source.
        Assert.Equal(Partida.Buscar<MenuPrincipal>().okClick, Partida.Buscar<MenuPrincipal>().aS.lastOneShot);

        var j = Ciudad();
        j.Ejecutar("encima Area_Granja");
        Assert.True(Fuente("overGlowArea_Source").isPlaying);
        // Enough time for the music layers to settle before reading the mixer.
        EngineLoop.Run(8f);
        // At opinion 50, layer 2 plays and layer 3 is silent.
        Assert.Equal((0f, -80f), (Capa(2), Capa(3)));
        BajarOpinion(j);
        EngineLoop.Run(8f);
        Assert.Equal((-80f, 0f), (Capa(2), Capa(3)));   // la opinión baja trae la capa 3

        float musica = Fuente("musicaFondo_Source").volume;
        j.Ejecutar("tocar Area_Fabrica");
        Assert.True(Fuente("loopFabrica_Source").isPlaying && Fuente("abrirVentana_Source").isPlaying);
        // An open window drops the music to 1/2.5 of its level, for example 0.5 to 0.2.
        Assert.Equal(musica / 2.5f, Fuente("musicaFondo_Source").volume, 3);
        j.Ejecutar("clic Fabrica_Agregar");
        Assert.Equal("botonMas", Fuente("oneShot_Source").lastOneShot.name);
        j.Ejecutar("clic Fabrica_Cerrar");
        Assert.False(Fuente("loopFabrica_Source").isPlaying);
        // Closing restores the music and plays the first construction clip.
        Assert.Equal(("contruccionClip0", musica), (Fuente("oneShot_Source").lastOneShot.name, Fuente("musicaFondo_Source").volume));

        // 15 seconds let the turn's particles finish before the food is claimed.
        j.Ejecutar("clic PasarTurno"); EngineLoop.Run(15f);
        j.Ejecutar("tocar Area_Granja");
        Assert.Equal("claimComida", Fuente("oneShot_Source").lastOneShot.name);
        Partida.SinExcepciones();
    }

    [Fact]
    public void EfectosDeLaCiudad()
    {
        var j = Ciudad();
        var heli = Partida.Buscar<Recursos>().helicoptero;
        Assert.False(heli.activeSelf);
        BajarOpinion(j);
        // Low opinion brings the helicopter in.
        Assert.Equal("heliIntro", Fuente("oneShot_Source").lastOneShot.name);
        EngineLoop.Run(10f);
        Assert.Equal(heli.GetComponent<HeliMovement>().posicionDentro, heli.transform.position);
        Assert.StartsWith("helicoperoClips", Fuente("oneShot_Source").lastOneShot.name);
        // Opinion from 20 to 60 sends it away.
        Partida.Buscar<Recursos>().AumentarSocial(40);
        EngineLoop.Run(10f);
        Assert.False(heli.activeSelf);

        var basura = Partida.Buscar<BasuraRio>();
        // The active river object's animator drives the car animation on the "MovimientoObjetoRio"
        // state.
        Assert.Equal((basura.objetosBasuras.Single(b => b.activeSelf).GetComponent<Animator>(), "MovimientoObjetoRio"), (basura.GetComponent<AutosAnimaciones>().anim, basura.anim.state));
        var noticia = Partida.Buscar<NoticiaTexto>().texto1;
        float x = noticia.anchoredPosition.x;
        EngineLoop.Run(1f);
        // The news ticker scrolls left.
        Assert.True(noticia.anchoredPosition.x < x);

        // AutoDesactivar: el aviso de agua se esconde con el siguiente clic; el globo de la opción, al acabar su animación.
        Partida.Buscar<Recursos>().aguaActual = 1000;
        j.Ejecutar("clic PasarTurno"); j.Ejecutar("raton");
        Assert.False(Partida.Buscar<UI_Canvas>().alertaAgua.activeSelf);
        EngineLoop.Run(15f);
        Partida.Buscar<EventosControlador>().ForzarEvento("Refugiados");
        j.Ejecutar("tocar " + Partida.Buscar<EventosControlador>().LugarEventos.First(l => l.EventoActual != null).name);
        Assert.True(Fuente("woopsSources1").isPlaying);   // PlaySoundOnEnable de la ventana
        j.Ejecutar("clic Evento_Opcion1"); EngineLoop.Run(3f);
        // FindObjectOfType skips inactive objects, so a hidden balloon is not found.
        Assert.Null(Partida.Buscar<AutoDesactivar>());

        j.Ejecutar("clic Boton_Log");
        var barra = GameObject.Find("BarraLog").GetComponent<Scrollbar>();
        barra.value = 0.7f;
        j.Ejecutar("clic Log_Cerrar"); j.Ejecutar("clic Boton_Log");
        // Reopening the log resets its scroll to the start.
        Assert.Equal(0f, barra.value);

        // La tienda: soltada a medio camino, la lista se ajusta al cartel más cercano y lo agranda.
        j.Ejecutar("clic Tienda_Abrir");
        var tienda = GameObject.Find("BarraTienda").GetComponent<Scrollbar>();
        tienda.value = 0.3f;
        Input.Hold(KeyCode.Mouse0); EngineLoop.Frame(); Input.Release(KeyCode.Mouse0); EngineLoop.Run(3f);
        // 0.3 lies between stops; the list settles on 0.25, the nearest one, and that card grows
        // to 1.36.
        Assert.Equal(0.25f, tienda.value, 2);
        Assert.Equal(1.36f, GameObject.Find("ListaCircular").transform.GetChild(2).localScale.x, 2);

        // ChanceDesactivar: la mitad de la basura de la orilla se esconde al azar (en 3 cargas, alguna sí y alguna no).
        var visibles = Enumerable.Range(0, 12).Select(n =>
        {
            // The scene reloads on every fourth index: three loads, each checking four pollution
            // levels.
            if (n % 4 == 0) Partida.Cargar("NivelJuego", 0.1f);
            return Partida.Buscar<RioController>().transform.Find("Contaminacion_Nivel" + (n % 4 + 1) + "/Basura").gameObject.activeSelf;
        }).Distinct();
        // Two distinct values means trash was both shown and hidden somewhere.
        Assert.Equal(2, visibles.Count());
        Partida.SinExcepciones();
    }

    [Fact]
    public void MarcaDeDificultadYFundidoDeLaMusica()
    {
        var j = Partida.Iniciar();
        var marca = Partida.Buscar<MenuPrincipal>().Marca_Seleccinado.transform;
        var musica = Partida.Buscar<FadeMusica>().musicaSource;
        EngineLoop.Run(1f);
        // The menu music has faded in to 0.5 by two seconds in.
        Assert.Equal(0.5f, musica.volume, 2);
        j.Ejecutar("clic NuevaPartida_Boton");
        j.Ejecutar("clic Dificultad_Facil");
        Assert.Equal(GameObject.Find("Dificultad_Facil").transform.position, marca.position);
        j.Ejecutar("clic Volver_Dificultad"); j.Ejecutar("clic NuevaPartida_Boton");
        // The marker moves onto the chosen difficulty.
        Assert.Equal(GameObject.Find("Dificultad_Facil").transform.position, marca.position);   // al abrir, sobre la elegida
        j.Ejecutar("clic NuevaPartida");
        // A new game fades the menu music out.
        Assert.True(musica.volume < 0.5f);
        Partida.SinExcepciones();
    }
}
