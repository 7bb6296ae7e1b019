using UnityEngine;
using Xunit;

// El tutorial de Martín, jugado desde una partida nueva como en la consola.
public class TutorialTests
{
    static Dialogos Martin => Partida.Buscar<Dialogos>();
    static ObjetivosManager Objetivos => Partida.Buscar<ObjetivosManager>();
    static GameObject VentanaSaltar => Partida.Buscar<UI_Canvas>().ventanaSaltarTutorial;
    /// <summary>
    /// Leading '*' characters are stripped, so the localized text compares equal to what the
    /// dialogue shows.
    /// </summary>
    static string Texto(string clave) => ((string)Idiomas.keysJSON[clave]).TrimStart('*');
    /// <summary>
    /// GameObject.Find only returns active objects, so this reports whether the object is active in
    /// the scene.
    /// </summary>
    static bool Activo(string nombre) => GameObject.Find(nombre) != null;

    // Avanza el diálogo abierto hasta cerrarlo y espera a que terminen las partículas (mientras vuelan, el botón
    // de pasar turno las salta).
    static void TerminarDialogo(Jugador j, string orden = "raton")
    {
        // At most 20 rounds. The 4 s wait lets each part finish typing, so the click advances it
        // rather than only completing the text.
        for (int i = 0; i < 20 && Martin.asistenteDialogo.activeSelf; i++) { EngineLoop.Run(4f); j.Ejecutar(orden); }
        Assert.False(Martin.asistenteDialogo.activeSelf);
        EngineLoop.Run(12f);
    }

    // Abre el área (el primer toque puede cobrar lo producido), pulsa su botón y la cierra.
    static void Construir(Jugador j, string edificio, string boton, int veces = 1)
    {
        j.Ejecutar("tocar Area_" + edificio);
        // A second tap is needed when the first one only collected production and the window
        // stayed closed.
        if (!Activo("Ventana_" + edificio)) j.Ejecutar("tocar Area_" + edificio);
        // Ejecutar returns a message for a refused click; a non-empty reply means the button could
        // not be used.
        for (int i = 0; i < veces; i++) Assert.Equal("", j.Ejecutar("clic " + edificio + "_" + boton).Trim());
        j.Ejecutar("clic " + edificio + "_Cerrar");
    }

    [Fact]
    public void TutorialCompletoHastaContinuar()
    {
        var j = Partida.Iniciar("JuegoPrimeraVez");
        Assert.False(Martin.asistenteDialogo.activeSelf);
        EngineLoop.Run(2.5f);                                    // se abre a los 2 s y escribe desde los 3,2 s
        Assert.True(Martin.asistenteDialogo.activeSelf);
        string p1 = Texto("dialogo0p1");
        // Argument order: the shown text must be a prefix of the full line, and still shorter than
        // it while typing.
        Assert.StartsWith(Martin.textoAsistente.text, p1);
        Assert.True(Martin.textoAsistente.text.Length < p1.Length);
        j.Ejecutar("raton");
        Assert.Equal(p1, Martin.textoAsistente.text);            // un clic lo muestra entero
        j.Ejecutar("raton");
        EngineLoop.Run(0.5f);
        Assert.StartsWith(Martin.textoAsistente.text, Texto("dialogo0p2"));
        TerminarDialogo(j);
        Assert.True(Objetivos.checkActivo(3));

        // Con tooltips (por defecto), las tarjetas de ayuda acompañan el primer paso
        j.Ejecutar("clic Boton_Objetivos");
        j.Ejecutar("clic Objetivos_Cerrar");
        Assert.True(Activo("Tooltip_Granjas_1"));

        // Un paso sin hacer abre la ventana de saltar el tutorial en vez de pasar el turno
        j.Ejecutar("clic PasarTurno");
        Assert.True(VentanaSaltar.activeSelf);
        // The turn counter stays at 1 because the skip window opened instead of the turn passing.
        Assert.Equal(1, Partida.Buscar<Turnos>().contadorTurnos);
        j.Ejecutar("clic CerrarSaltarTutorial");
        Assert.False(VentanaSaltar.activeSelf);

        Construir(j, "Granja", "Agregar");
        Assert.True(Activo("Tooltip_Granjas_2"));
        // The first step adds nothing, since the farm above already fulfils objective 3.
        var pasos = new (System.Action hacer, int objetivo)[]
        {
            (() => { }, 3),
            (() => Construir(j, "Casas", "Agregar", 2), 4),
            (() => { Construir(j, "Granja", "Agregar"); Construir(j, "Potabilizadora", "Agregar"); }, 5),
            (() => Construir(j, "Fabrica", "Agregar"), 6),
            (() => Construir(j, "Fabrica", "Agregar", 2), 7),
        };
        foreach (var (hacer, objetivo) in pasos)
        {
            hacer();
            // The objective 7 step needs two extra factories plus one farm dismantled in the same
            // turn.
            if (objetivo == 7)
            {   // dos fábricas sin desmantelar una granja en el mismo turno no alcanzan
                j.Ejecutar("clic PasarTurno");
                Assert.True(VentanaSaltar.activeSelf);
                j.Ejecutar("clic CerrarSaltarTutorial");
                Construir(j, "Granja", "Destruir");
            }
            j.Ejecutar("clic PasarTurno");
            Assert.False(VentanaSaltar.activeSelf);
            Assert.False(Objetivos.checkActivo(objetivo));
            EngineLoop.Run(2f);
            Assert.True(Martin.asistenteDialogo.activeSelf);
            TerminarDialogo(j);
            Assert.True(Objetivos.checkActivo(objetivo + 1));
        }
        // Finishing the last step moves the game to segment 1 and records the tutorial as done.
        Assert.Equal(1, GameController.SegmentoActual);
        Assert.Equal(1, PlayerPrefs.GetInt("segmento"));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));

        // Los diálogos quedan en el registro
        j.Ejecutar("clic Boton_Log");
        var log = Partida.Buscar<TextLog>().textLog.text;
        foreach (var clave in new[] { "dialogo0p1", "dialogo1p2", "dialogo4p2", "dialogo5p3" }) Assert.Contains(Texto(clave), log);

        // Continuar: ni el diálogo de inicio ni los controles del tutorial
        j = Partida.Cargar("NivelJuego", 4f);
        Assert.False(Martin.asistenteDialogo.activeSelf);
        Assert.True(Objetivos.checkActivo(8));
        j.Ejecutar("clic PasarTurno");
        Assert.False(VentanaSaltar.activeSelf);
        Assert.Equal(1, GameController.SegmentoActual);
        Partida.SinExcepciones();
    }

    [Fact]
    public void SaltarTutorial_ConMandoYSinTooltips()
    {
        var j = Partida.Iniciar("JuegoPrimeraVez");
        j.Ejecutar("clic AbrirOpciones");
        j.Ejecutar("clic Opciones_Desplegar");
        j.Ejecutar("clic Tooltips");
        j.Ejecutar("clic Opciones_Cerrar");
        Assert.Equal("false", PlayerPrefs.GetString("tooltips"));

        Assert.True(Martin.asistenteDialogo.activeSelf);
        j.Ejecutar("mando a");                                   // antes de que empiece a escribir: no lo traba
        EngineLoop.Run(2f);
        TerminarDialogo(j, "mando a");                           // la A del mando avanza y cierra el diálogo
        Assert.True(Objetivos.checkActivo(3));
        j.Ejecutar("clic Boton_Objetivos");
        j.Ejecutar("clic Objetivos_Cerrar");
        Construir(j, "Granja", "Agregar");
        Assert.False(Activo("Tooltip_Granjas_1") || Activo("Tooltip_Granjas_2") || Activo("Tooltip_Granjas_3"));

        // Dismantling the only farm leaves step 3 undone, so passing the turn offers the skip
        // window.
        Construir(j, "Granja", "Destruir");
        j.Ejecutar("clic PasarTurno");
        Assert.True(VentanaSaltar.activeSelf);
        j.Ejecutar("clic SaltarTutorial");
        Assert.False(VentanaSaltar.activeSelf);
        // Skipping ends objective 3 and jumps straight to segment 1, the same state as finishing.
        Assert.False(Objetivos.checkActivo(3));
        Assert.Equal(1, GameController.SegmentoActual);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        EngineLoop.Run(2.3f);
        j.Ejecutar("mando a");                                   // el diálogo nuevo aún no escribe: ni el texto del anterior ni lo salta
        EngineLoop.Run(0.7f);
        Assert.StartsWith(Martin.textoAsistente.text, Texto("dialogo5p1"));
        TerminarDialogo(j, "mando a");
        Assert.True(Objetivos.checkActivo(8));
        Partida.SinExcepciones();
    }
}
