/*
 * Drives the NivelJuego scene through a Jugador with text commands ("tocar", "clic", "encima",
 * "tecla"), then checks the components that Partida.Buscar finds, the UI texts and PlayerPrefs.
 * Ciudad fixes difficulty, the opening dialogue and the week string before the scene loads, and a
 * test can add its own prefs in that same window. Turno passes a turn and waits long enough for
 * the particles, so anything claimable is ready. Each test ends with Partida.SinExcepciones, so an
 * exception logged during the run fails it even when every assert passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// La ciudad de 2050, jugada como en la consola.
public class CiudadTests
{
    /// <summary>
    /// R is a property, not a field, so each use runs a new lookup and nothing is held over from an
    /// earlier Partida.Cargar.
    /// </summary>
    static T B<T>() where T : Object => Partida.Buscar<T>();
    static Recursos R => B<Recursos>();
    /// <summary>
    /// Transform.Find returns null when the child name is missing, so a renamed child fails the
    /// test with a NullReferenceException rather than an assert.
    /// </summary>
    static string Texto(Transform ficha, string hijo) => ficha.Find(hijo).GetComponent<TMPro.TextMeshProUGUI>().text;

    // NivelJuego en dificultad normal, sin el diálogo de inicio (el tutorial no empieza ni salen eventos), con días normales.
    static Jugador Ciudad(System.Action prefs = null)
    {
        Partida.Iniciar("NivelJuego", 0f);
        // These prefs are written after Iniciar and before Cargar, so the scene reads them when it
        // loads. The prefs callback runs last, so it can override these values.
        PlayerPrefs.SetInt("dificultad", 1);
        PlayerPrefs.SetInt("PrimerDialogo", 1);
        PlayerPrefs.SetString("semanaNumero2050", "0000000000000");
        prefs?.Invoke();
        return Partida.Cargar("NivelJuego", 2f);
    }

    // Un turno, y el tiempo para que lleguen todas las partículas.
    static void Turno(Jugador j) { j.Ejecutar("clic PasarTurno"); EngineLoop.Run(12f); }

    [Fact]
    public void VentanasYBotonesDeLosEdificios()
    {
        var j = Ciudad();
        j.Ejecutar("tocar Area_Fabrica");
        j.Ejecutar("clic Fabrica_Agregar");
        // Adding one factory to the existing one shows "x2" for next turn and takes 40 workers.
        Assert.Equal("x2", B<Fabrica>().siguienteTurnoFabricas_Text.text);
        Assert.Equal(40, R.poblacionTrabajadora);
        // Escape closes the open building window, the same as its close button.
        j.Ejecutar("tecla Escape");
        Assert.False(B<Fabrica>().ventanaEdificio.activeSelf);

        j.Ejecutar("tocar Area_Granja");
        j.Ejecutar("clic Granja_Destruir");
        j.Ejecutar("clic Granja_Cerrar");
        Assert.Equal(-1, B<Granja>().granjaSiguienteTurno);
        // Hovering sets the farm animator's "H" bool. Hovering the dump clears it and swaps the
        // dump to its highlight sprite; "encima" with no target restores the normal sprite.
        j.Ejecutar("encima Area_Granja");
        Assert.True(B<Granja>().animator.GetBool("H"));
        j.Ejecutar("encima Area_Basurero");
        Assert.False(B<Granja>().animator.GetBool("H"));
        Assert.Equal(B<Basureros>().highlight, B<Basureros>().spriteRenderer.sprite);
        j.Ejecutar("encima");
        Assert.Equal(B<Basureros>().normal, B<Basureros>().spriteRenderer.sprite);
        j.Ejecutar("tocar Area_Basurero");
        j.Ejecutar("clic Basurero_Comprar");
        Assert.Equal(Balance.InicioDinero - Balance.BasureroCosto, R.dineroActual);
        j.Ejecutar("tocar Area_Laboratorio");
        j.Ejecutar("clic Laboratorio_Agregar");
        j.Ejecutar("clic Laboratorio_Cerrar");
        Assert.Equal(1, B<Laboratorio>().labSiguienteTurno);
        // Once the dump is bought, GameObject.Find no longer finds its area, and the Object's
        // implicit bool conversion is false.
        Assert.False(GameObject.Find("Area_Basurero"));
        j.Ejecutar("tocar Area_Potabilizadora");
        // Six of the seven clicks are accepted, so 6 plants are queued and the working population
        // reaches 100.
        for (int i = 0; i < 7; i++) j.Ejecutar("clic Potabilizadora_Agregar");   // la séptima: sin trabajadores libres
        Assert.Equal(6, B<Potabilizadora>().potabSiguienteTurno);
        Assert.Equal(100, R.poblacionTrabajadora);
        j.Ejecutar("clic Potabilizadora_Cerrar");

        j.Ejecutar("tocar Area_Casas");
        for (int i = 0; i < 5; i++) j.Ejecutar("clic Casas_Agregar");   // 40 sin hogar: cuatro casas
        Assert.Equal(4, B<Casas>().casasSiguienteTurno);
        j.Ejecutar("clic Casas_IrAsentamientos");
        Assert.Equal("x4", B<Asentaminetos>().activosVentana.text);
        j.Ejecutar("clic Asentamientos_Cerrar");
        Partida.SinExcepciones();
    }

    [Fact]
    public void PasarTurnoYSaltarLasParticulas()
    {
        var j = Ciudad();
        j.Ejecutar("tocar Area_Fabrica");
        j.Ejecutar("clic Fabrica_Agregar");
        j.Ejecutar("clic Fabrica_Cerrar");
        R.mejoraComprada[11] = true;   // granjas ONU: 500 de dinero por turno
        j.Ejecutar("clic PasarTurno");
        // Lo de este turno (la fábrica nueva produce desde el siguiente); dinero y comida esperan su reclamo.
        // Población +3 con la opinión entre 34 y 66; opinión -4 por los cuatro asentamientos.
        Assert.Equal(new[] { 2000 - 30 + 500, 1500 - 40, 2000 - 40, 8000 - 470, 1500 + 180, 103, 46f },
            new[] { R.dineroActual, R.comidaActual, R.aguaPotableActual, R.aguaActual, R.aguaContaminadaActual, R.poblacionActual, R.poblacionOpinion });
        Assert.Equal(2, B<Fabrica>().fabricasActuales);
        var ui = B<UI_Canvas>();
        Assert.Equal("7530", ui.agua_Text.text);
        Assert.Equal("<color=red>-620</color>", ui.aguaSiguiente_Text.text);

        Assert.True(ui.iconoSkip.activeSelf);
        Assert.False(B<Granja>().recursoParaReclamar);
        // While iconoSkip is shown, PasarTurno only skips the particles: claims become ready and
        // the turn counter stays at 2.
        j.Ejecutar("clic PasarTurno");   // skip: no es otro turno
        Assert.True(B<Granja>().recursoParaReclamar);
        Assert.False(ui.iconoSkip.activeSelf);
        Assert.Equal(2, B<Turnos>().contadorTurnos);
        EngineLoop.Run(2f);
        Assert.True(R.yellowOn_Barra.activeSelf);
        Partida.SinExcepciones();
    }

    [Fact]
    public void ReclamarLoProducidoGuarda()
    {
        var j = Ciudad();
        j.Ejecutar("tocar Area_Basurero");
        j.Ejecutar("clic Basurero_Comprar");
        j.Ejecutar("tocar Area_Laboratorio");
        j.Ejecutar("clic Laboratorio_Agregar");
        j.Ejecutar("clic Laboratorio_Cerrar");
        Turno(j);
        Turno(j);   // reclama solo lo del primer turno; el laboratorio produce en el segundo
        float[] Medir() => new[] { R.dineroActual, R.comidaActual, R.aguaPotableActual, R.poblacionOpinion, R.temporitaActual };
        var antes = Medir();
        // Touching an area that has something to claim claims it instead of opening its window.
        foreach (var area in new[] { "Fabrica", "Granja", "Potabilizadora", "Casas", "Laboratorio" }) j.Ejecutar("tocar Area_" + area);
        EngineLoop.Run(2f);
        // Claiming gives +150 money, +100 food, +100 clean water, +2 opinion, and temporita ends
        // at 25.
        Assert.Equal(new[] { antes[0] + 150, antes[1] + 100, antes[2] + 100, antes[3] + 2, 25 }, Medir());
        // Claiming saves the game, so the stored money matches the live value.
        Assert.Equal(R.dineroActual, PlayerPrefs.GetFloat("dineroActual"));
        Assert.Equal(25, PlayerPrefs.GetFloat("temporitaActual"));
        Assert.False(B<Fabrica>().ventanaEdificio.activeSelf);   // el clic reclamó en vez de abrir
        Partida.SinExcepciones();
    }

    [Fact]
    public void RegistroMasNuevoPrimero_YConLaAlcaldiaTrasReiniciar()
    {
        // Changing semanaNumero2050 makes Day 2's weather Rain, 400, which the log check below
        // relies on.
        var j = Ciudad(() => PlayerPrefs.SetString("semanaNumero2050", "0200000000000"));
        Turno(j);
        Turno(j);
        j.Ejecutar("clic Boton_Log");
        var texto = B<TextLog>().textLog.text;
        // The log lists the newest day first, so Day 2's entry comes before Day 1's.
        Assert.StartsWith("<color=grey>Day 2:</color>", texto);
        Assert.True(texto.IndexOf("Day 2. Today's weather:</color>  Rain, 400") < texto.IndexOf("Day 1:"));

        PlayerPrefs.SetInt("mejoraComprada3", 1);   // la partida se guardó al reclamar (el segundo turno reclama el primero)
        // Reloading must rebuild the same log text from what claiming saved.
        j = Partida.Cargar("NivelJuego", 2f);
        j.Ejecutar("clic Boton_Log");
        Assert.Equal(texto, B<TextLog>().textLog.text);
        j.Ejecutar("clic Log_Cerrar");
        Assert.False(B<TextLog>().textLog.gameObject.activeInHierarchy);

        // La pestaña de la alcaldía con sus mejoras compradas
        j.Ejecutar("tocar Area_Alcaldia");
        j.Ejecutar("clic Alcaldia_Pestana2");
        var placas = B<Alcaldia>().contentObject_Placas.transform;
        Assert.True(placas.gameObject.activeInHierarchy && !B<Alcaldia>().pestaña1.activeSelf);
        Assert.Equal(1, placas.childCount);
        // The single plaque comes from mejoraComprada3, and its title is the mejora3Titulo text in
        // the current language.
        Assert.Equal((string)Idiomas.keysJSON["mejora3Titulo"], Texto(placas.GetChild(0), "Text_NombreMejora"));
        j.Ejecutar("clic Alcaldia_Cerrar");
        Partida.SinExcepciones();
    }

    [Fact]
    public void ObjetivosYSusMonedas()
    {
        // Objective 8 starts active and objective 3 starts finished; these fill the first entries
        // of their lists.
        var j = Ciudad(() => { PlayerPrefs.SetInt("activo8", 1); PlayerPrefs.SetInt("terminado3", 1); });
        var obj = B<ObjetivosManager>();
        j.Ejecutar("clic Boton_Objetivos");
        Assert.Equal("The dump's land", Texto(obj.contenedorActivos.transform.GetChild(0), "Nombre"));
        Assert.Equal("Year 2050", Texto(obj.contenedorTerminados.transform.GetChild(0), "Year"));
        j.Ejecutar("clic Objetivos_Pendientes");
        Assert.True(obj.ventanaPendientes.activeSelf);
        Assert.Equal(23, obj.contenedorPendientes.transform.childCount);
        j.Ejecutar("clic Objetivos_Cerrar");

        j.Ejecutar("tocar Area_Basurero");
        j.Ejecutar("clic Basurero_Comprar");
        // Buying the dump completes the active objective: the announcement shows, 50 coins are
        // saved, and a second finished entry appears.
        Assert.Equal("Objective completed!", obj.textoAnuncio.text);
        Assert.Equal(50, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(2, obj.contenedorTerminados.transform.childCount);
        Assert.Equal("Completed", Texto(obj.contenedorTerminados.transform.GetChild(1), "Completado"));
        EngineLoop.Run(4f);
        // After 4 seconds objective 9 is active and the announcement has changed to the new
        // objective.
        Assert.True(obj.checkActivo(9));
        Assert.Equal("New objective!", obj.textoAnuncio.text);
        Partida.SinExcepciones();
    }

    [Fact]
    public void SinRecursos_EdificiosInactivosLimitesYAlertas()
    {
        var j = Ciudad();
        // Money 10 cannot pay for the water plant, food 10 runs out, and opinion 22 drops to 18
        // during the turn.
        R.dineroActual = 10; R.comidaActual = 10; R.aguaActual = 3200; R.poblacionOpinion = 22;
        j.Ejecutar("clic PasarTurno");
        // La potabilizadora, sin dinero para pagarla, ni produce ni gasta; la comida no baja de 0; con opinión 18 la gente se va.
        Assert.False(B<Potabilizadora>().edificioActivo);
        // Population falls from 100 to 95 because opinion is low; the inactive water plant adds no
        // clean water and charges no money.
        Assert.Equal(new[] { 0, 10, 0, 3200 - 370, 95f },
            new[] { B<Potabilizadora>().aguaPotabAcumulada, R.dineroActual, R.comidaActual, R.aguaActual, R.poblacionActual });
        var ui = B<UI_Canvas>();
        // Low water and low opinion raise their alerts, but the game is not lost yet.
        Assert.True(ui.alertaAgua.activeSelf && ui.alertaSocial.activeSelf && !ui.ventanaPerder.activeSelf);

        // With food at 0 for a full turn, the houses stop being active.
        R.comidaActual = 0;
        Turno(j);
        Assert.False(B<Casas>().edificioActivo);             // sin comida
        Partida.SinExcepciones();
    }

    [Fact]
    public void SinAguaOSinOpinion_SePierde()
    {
        // Each case builds a fresh city: low water loses on clean water, and opinion 3 loses on
        // the people. Both return to MenuPrincipal.
        foreach (var (agua, opinion, texto) in new[] { (400f, 50f, "clean water ran out"), (8000f, 3f, "people") })
        {
            var j = Ciudad();
            R.aguaActual = agua; R.poblacionOpinion = opinion;
            j.Ejecutar("clic PasarTurno");
            var ui = B<UI_Canvas>();
            Assert.True(ui.ventanaPerder.activeSelf);
            Assert.Contains(texto, ui.textoPerder.text);
            j.Ejecutar("clic Perder_VolverMenu");
            Assert.Equal("MenuPrincipal", SceneManager.GetActiveScene().name);
        }
        Partida.SinExcepciones();
    }
}
