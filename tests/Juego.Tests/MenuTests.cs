/*
 * Plays the main menu through console commands to check its texts, the choice of difficulty,
 * continuing a saved game, audio options, language and credits. Reiniciar mimics a program
 * restart: it resets the engine but keeps the same preferences file, resets the three mixer groups
 * to 0 dB, registers the scenes again and loads the menu. Because of that reset, any other mixer
 * value seen later must come from the saved preferences. Mezcla reads a group's value back in
 * decibels. Each test begins with Partida.Iniciar, which uses a new temporary preferences file, so
 * settings from one test do not reach another.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// El menú principal, jugado como en la consola.
public class MenuTests
{
    /// <summary>
    /// Searched again on each access, so it returns the menu from the latest load.
    /// </summary>
    static MenuPrincipal Menu => Partida.Buscar<MenuPrincipal>();

    // El programa otra vez, con las preferencias guardadas y un mezclador nuevo.
    static Jugador Reiniciar()
    {
        // The path is kept across EngineLoop.Reset and put back, so the restarted program reads
        // the preferences the test saved.
        var archivo = PlayerPrefs.FilePath;
        EngineLoop.Reset();
        PlayerPrefs.FilePath = archivo;
        // Resets the mixer to 0 dB by hand, so the values seen after loading show only what the
        // game restores from preferences.
        foreach (var grupo in new[] { "MasterVol", "MusicaVol", "EfectosVol" }) EscenaMenu.Mezclador.SetFloat(grupo, 0f);
        Escenas.Registrar();
        return Partida.Cargar("MenuPrincipal");
    }

    /// <summary>
    /// Returns the group's decibel value; the success result of GetFloat is ignored.
    /// </summary>
    static float Mezcla(string grupo) { EscenaMenu.Mezclador.GetFloat(grupo, out var v); return v; }

    [Fact]
    public void TextosYContinuar()
    {
        Partida.Iniciar();
        Assert.Equal("New game", Menu.nuevaText.text);
        Assert.Equal("Options", Menu.opcionesTituloText.text);
        // Without the saved-data flag the continue button stays hidden; setting the flag and
        // restarting makes it appear.
        Assert.False(Menu.botonContinuar.activeInHierarchy);

        PlayerPrefs.SetInt("dataGuardada", 1);
        Reiniciar();
        Assert.True(Menu.botonContinuar.activeInHierarchy);
        Partida.SinExcepciones();
    }

    [Fact]
    public void NuevaPartidaConDificultadHastaEl2050()
    {
        var jugador = Partida.Iniciar();
        PlayerPrefs.SetInt("dataGuardada", 1);
        // Old saved data that starting a new game must delete.
        PlayerPrefs.SetFloat("dineroActual", 99);
        jugador.Ejecutar("deslizar MasterSlider 0.1");
        jugador.Ejecutar("clic AbrirVentanaIdiomas");
        jugador.Ejecutar("clic Boton_CambiarIdioma_es");

        jugador.Ejecutar("clic NuevaPartida_Boton");
        // Hard stays locked until the game has been finished, so its button refuses the click.
        Assert.Contains("no se puede pulsar", jugador.Ejecutar("clic Dificultad_Dificil"));
        jugador.Ejecutar("clic Dificultad_Facil");
        jugador.Ejecutar("clic NuevaPartida");
        // One second reaches the intro scene, and seven more lead to the first-time game scene.
        EngineLoop.Run(1f);

        Assert.Equal("IntroComic", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PlayerPrefs.GetInt("dificultad"));
        Assert.False(PlayerPrefs.HasKey("dineroActual"));
        Assert.Equal("es", PlayerPrefs.GetString("codigoIdioma"));

        EngineLoop.Run(7f);
        Assert.Equal("JuegoPrimeraVez", SceneManager.GetActiveScene().name);
        // Easy difficulty (0) multiplies the farm and factory water costs by the difficulty-0
        // multiplier.
        Assert.Equal(Balance.GranjaAgua * GameController.multiplicador_Dificultad_0, Partida.Buscar<Granja>().gastoGranja_Agua);
        Assert.Equal(Balance.FabricaAgua * GameController.multiplicador_Dificultad_0, Partida.Buscar<Fabrica>().gastoFabricas_Agua);
        Assert.Equal(0.1f, Partida.Buscar<Opciones>().masterSlider.value);   // el volumen elegido sigue
        Partida.SinExcepciones();
    }

    [Fact]
    public void Dificil_DesbloqueadoAlTerminarElJuego()
    {
        Partida.Iniciar();
        // The finished flag is set before the restart, so the reloaded menu sees it.
        PlayerPrefs.SetInt("juegoTerminado", 1);
        var jugador = Reiniciar();
        Assert.True(Menu.botonDificil.interactable);
        Assert.Equal("Buildings use more resources.", Menu.dificultad3_Texto.text);
        jugador.Ejecutar("clic NuevaPartida_Boton");
        Assert.True(Menu.Marca_Seleccinado.gameObject.activeSelf);   // la marca sobre "Normal", la elegida al abrir
        jugador.Ejecutar("clic Volver_Dificultad");
        Assert.False(Menu.ventanaDificultad.activeSelf);

        jugador.Ejecutar("clic NuevaPartida_Boton");
        jugador.Ejecutar("clic Dificultad_Dificil");
        jugador.Ejecutar("clic NuevaPartida");
        Assert.Equal(2, PlayerPrefs.GetInt("dificultad"));
        // A new game keeps the finished flag, while other saved values such as money are deleted.
        Assert.Equal(1, PlayerPrefs.GetInt("juegoTerminado"));
        Partida.SinExcepciones();
    }

    [Fact]
    public void ContinuarCargaLaPartidaGuardada()
    {
        Partida.Iniciar("NivelJuego", 2f);
        Partida.Buscar<Recursos>().dineroActual = 1234;
        Partida.Buscar<Fabrica>().fabricasActuales = 3;
        // Saves money and factory count from the level; the restart then loads them through the
        // continue button.
        Partida.Buscar<SaveData>().Guardar();

        var jugador = Reiniciar();
        jugador.Ejecutar("clic Continuar_Boton");
        EngineLoop.Run(2f);

        Assert.Equal("NivelJuego", SceneManager.GetActiveScene().name);
        Assert.Equal(1234, Partida.Buscar<Recursos>().dineroActual);
        Assert.Equal(3, Partida.Buscar<Fabrica>().fabricasActuales);
        Partida.SinExcepciones();
    }

    [Fact]
    public void OpcionesSeGuardan()
    {
        var jugador = Partida.Iniciar();
        jugador.Ejecutar("clic Opciones_Boton");
        // Opening the options sets the animator's Anim bool, and closing clears it.
        Assert.True(Menu.animVentana.GetBool("Anim"));
        jugador.Ejecutar("esperar 0.5");   // el botón no responde mientras la ventana se despliega
        jugador.Ejecutar("clic FondoCerrarOpcion");
        Assert.False(Menu.animVentana.GetBool("Anim"));

        jugador.Ejecutar("deslizar MusicaSlider 0.5");
        jugador.Ejecutar("clic MuteToggle");
        jugador.Ejecutar("clic MuteToggle");   // solo la música cambió: el volumen general vuelve entero
        Assert.Equal((0f, 1f), (Mezcla("MasterVol"), Partida.Buscar<Opciones>().masterSlider.value));

        jugador.Ejecutar("deslizar MasterSlider 0.1");
        jugador.Ejecutar("deslizar MusicaSlider 0.01");
        // The slider value v maps to 20·log10(v) dB: 1 gives 0 dB, 0.1 gives -20 dB and 0.01 gives
        // -40 dB.
        Assert.Equal(-20f, Mezcla("MasterVol"), 3);
        Assert.Equal(-40f, Mezcla("MusicaVol"), 3);

        jugador.Ejecutar("clic MuteToggle");
        // Muting forces the master group to -80 dB and locks the master slider; unmuting restores
        // -20 dB from the slider.
        Assert.Equal(-80f, Mezcla("MasterVol"));
        Assert.Contains("no se puede mover", jugador.Ejecutar("deslizar MasterSlider 0.5"));
        jugador.Ejecutar("clic MuteToggle");
        Assert.Equal(-20f, Mezcla("MasterVol"), 3);
        Assert.True(Partida.Buscar<Opciones>().masterSlider.interactable);

        // Muted again before the restart, so the restart must restore the mute state along with
        // both slider values.
        jugador.Ejecutar("clic MuteToggle");
        Reiniciar();
        var opciones = Partida.Buscar<Opciones>();
        Assert.Equal(0.1f, opciones.masterSlider.value);
        Assert.Equal(0.01f, opciones.musicaSlider.value);
        Assert.Equal(-40f, Mezcla("MusicaVol"), 3);
        Assert.True(opciones.muteToggle.isOn);
        Assert.Equal(-80f, Mezcla("MasterVol"));
        Partida.SinExcepciones();
    }

    [Fact]
    public void OpcionesEnLaPartida()
    {
        Partida.Iniciar();
        // These flags skip the first dialogues in both eras, so Escape can open the options menu.
        PlayerPrefs.SetInt("PrimerDialogo", 1);   // Martín ya habló: mientras habla, Esc no abre nada
        PlayerPrefs.SetInt("PrimerDialogo2020", 1);
        var jugador = Partida.Cargar("NivelJuego", 2f);
        var opciones = Partida.Buscar<Opciones>();
        // Each Escape press toggles the options menu in the level.
        jugador.Ejecutar("tecla Escape");
        Assert.True(opciones.menuOpciones.activeSelf);
        jugador.Ejecutar("tecla Escape");
        Assert.False(opciones.menuOpciones.activeSelf);

        foreach (var (boton, escena) in new[] { ("Opciones_ir2020", "Nivel2020"), ("Opciones_ir2050", "NivelJuego"), ("Opciones_MenuPrincipal", "MenuPrincipal") })
        {
            // Escape reopens the options menu before each button, because each button loads a new
            // scene.
            jugador.Ejecutar("tecla Escape");
            jugador.Ejecutar("clic " + boton);
            EngineLoop.Run(2f);
            Assert.Equal(escena, SceneManager.GetActiveScene().name);
        }
        Partida.SinExcepciones();
    }

    [Fact]
    public void Idioma()
    {
        var jugador = Partida.Iniciar();
        jugador.Ejecutar("clic AbrirVentanaIdiomas");
        jugador.Ejecutar("clic Boton_CambiarIdioma_es");
        // Choosing Spanish translates the menu and credits texts at once.
        Assert.Equal("Nueva partida", Menu.nuevaText.text);
        Assert.Equal("Silencio", Menu.mute_Text.text);
        var creditos = Menu.ventanaCreditos.GetComponent<Creditos>();
        Assert.Equal(("Una producción de", "¡Gracias por jugar!"), (creditos.texto1.text, creditos.bloque2.text));
        // Two sets of buttons change the language: those in the language window and those on the
        // menu, used after the restart.
        jugador.Ejecutar("clic Ingles_Boton");
        Assert.Equal("New game", Menu.nuevaText.text);
        Assert.Equal("A production by", creditos.texto1.text);
        jugador.Ejecutar("clic Español_Boton");
        Assert.Equal("Opciones", Menu.opcionesText.text);

        // The chosen language survives the restart.
        jugador = Reiniciar();
        Assert.Equal("Nueva partida", Menu.nuevaText.text);
        jugador.Ejecutar("clic Boton__EN");
        Assert.Equal("New game", Menu.nuevaText.text);
        jugador.Ejecutar("clic Boton_ES");
        Assert.Equal("Créditos", Menu.creditosText.text);
        Partida.SinExcepciones();
    }

    [Fact]
    public void CreditosEnlacesYSalir()
    {
        var jugador = Partida.Iniciar();
        jugador.Ejecutar("clic Creditos_Boton");
        var creditos = Partida.Buscar<Creditos>();
        Assert.Contains("Direction", creditos.bloque1.text);
        Assert.Equal("Main menu", creditos.botonTexto.text);
        float y = creditos.contenidoObject.position.y;
        // Over one second the credits content moves upward.
        EngineLoop.Run(1f);
        Assert.True(creditos.contenidoObject.position.y > y);
        jugador.Ejecutar("clic Creditos_Cerrar");
        Assert.False(Menu.ventanaCreditos.activeSelf);

        // The command output reports each OpenURL call with its address.
        Assert.Contains("OpenURL: https://www.instagram.com/sample.studio/", jugador.Ejecutar("clic TotemBoton_URL"));
        Assert.Contains("OpenURL: https://studio.example/privacy", jugador.Ejecutar("clic PrivacyPolicy"));
        jugador.Ejecutar("clic Cerrar_Boton");
        // The close button asks the application to quit, which the test engine records in a flag.
        Assert.True(Application.quitRequested);
        Partida.SinExcepciones();
    }
}
