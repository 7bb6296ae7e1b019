using System.Linq;
using AirFishLab.ScrollingList;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// La tienda (edificios especiales y paquetes con monedas) y las mejoras (puntos de investigación),
// con las placas de la alcaldía, la ventana de cambios de la ciudad y el río.
public class TiendaMejorasTests
{
    // Una partida nueva con esas preferencias ya guardadas antes de cargar la escena.
    static Jugador Empezar(string escena, params (string clave, int valor)[] prefs)
    {
        // Prefs are written after Iniciar and before Cargar, so the scene already finds them when
        // it loads.
        Partida.Iniciar();
        foreach (var (clave, valor) in prefs) PlayerPrefs.SetInt(clave, valor);
        return Partida.Cargar(escena, 2f);
    }

    static GameObject Especial(string nombre) => GameObject.Find("Edificios Especiales").transform.Find(nombre).gameObject;
    /// <summary>
    /// A box is matched by its shown title; First throws if no box carries that title, which fails
    /// the test rather than returning null.
    /// </summary>
    static Transform Cartel(string titulo) => Object.FindObjectsOfType<ListBox>()
        .First(b => b.transform.Find("Titulo/Nombre").GetComponent<TextMeshProUGUI>().text == titulo).transform;

    [Fact]
    public void TiendaVendeEdificiosYPaquetes()
    {
        var jugador = Empezar("NivelJuego", ("monedas", 1000));
        var recursos = Partida.Buscar<Recursos>();
        jugador.Ejecutar("clic Tienda_Abrir");
        Assert.Equal("1000", GameObject.Find("MonedasActuales").GetComponent<TextMeshProUGUI>().text);
        // Assert.Equal compares the sequences in order, so this also fixes the order in which the
        // boxes are found: the buildings first, then the packs from small to large.
        Assert.Equal(new[] { "Stadium", "Rocket", "Cemetery", "Statue", "Amusement park", "Observatory", "Small pack", "Medium pack", "Large pack" },
            Object.FindObjectsOfType<ListBox>().Select(b => b.transform.Find("Titulo/Nombre").GetComponent<TextMeshProUGUI>().text));

        // Los enlaces centran la lista en el contenido de su cartel (el cohete, el paquete mediano).
        var lista = Partida.Buscar<CircularScrollingList>();
        foreach (var (enlace, titulo) in new[] { ("Tienda_VerCohete", "Rocket"), ("Tienda_VerPaquetes", "Medium pack") })
        {
            // The content id is read from the box with that title before the click, because the
            // click moves the list.
            int id = Cartel(titulo).GetComponent<ListBox>().contentID;
            jugador.Ejecutar("clic " + enlace);
            // The centred box is the middle entry of _listBoxes; with 5 boxes, Count / 2 = 2.
            Assert.Equal(id, lista._listBoxes[lista._listBoxes.Count / 2].contentID);
        }

        // El primer cartel (el estadio): se paga, queda comprado y el edificio aparece al cerrar la tienda.
        jugador.Ejecutar("clic CartelEdificio(Clone)/Comprar");
        // The stadium costs 400: 1000 - 400 = 600.
        Assert.Equal(600, PlayerPrefs.GetInt("monedas"));
        Assert.True(Cartel("Stadium").Find("TickComprado").gameObject.activeSelf && !Cartel("Stadium").Find("Comprar").gameObject.activeSelf);
        // The building only shows once the shop closes, not at the moment of purchase.
        Assert.False(Especial("Estadio").activeSelf);
        jugador.Ejecutar("clic Tienda_Cerrar");
        Assert.True(Especial("Estadio").activeSelf);
        // Only the bought building turns on; its construction placeholder and the rocket stay off.
        Assert.False(Especial("Contruccion_Estadio").activeSelf || Especial("Cohete").activeSelf);

        // Un paquete suma sus recursos.
        float dinero = recursos.dineroActual, comida = recursos.comidaActual, potable = recursos.aguaPotableActual, agua = recursos.aguaActual;
        jugador.Ejecutar("clic Tienda_Abrir");
        jugador.Ejecutar("clic CartelRecursos(Clone)/Comprar");
        // The first resource box is the small pack at 100: 600 - 100 = 500, and each of the four
        // resources gains 100.
        Assert.Equal(500, PlayerPrefs.GetInt("monedas"));
        Assert.Equal((dinero + 100, comida + 100, potable + 100, agua + 100),
            (recursos.dineroActual, recursos.comidaActual, recursos.aguaPotableActual, recursos.aguaActual));

        // En la siguiente carga el estadio sigue en la ciudad y su cartel comprado.
        jugador = Partida.Cargar("NivelJuego", 2f);
        // The purchase survives a reload from prefs alone, with no shop interaction.
        Assert.True(Especial("Estadio").activeSelf && !Especial("Contruccion_Estadio").activeSelf && !Especial("Cohete").activeSelf);
        jugador.Ejecutar("clic Tienda_Abrir");
        Assert.True(Cartel("Stadium").Find("TickComprado").gameObject.activeSelf);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Tienda_SinMonedasSuficientesNoCompra()
    {
        var jugador = Empezar("NivelJuego", ("monedas", 150));
        var recursos = Partida.Buscar<Recursos>();
        jugador.Ejecutar("clic Tienda_Abrir");
        jugador.Ejecutar("clic CartelEdificio(Clone)/Comprar");   // el estadio cuesta 400
        // A failed purchase charges nothing and writes no edificioEstadio key at all.
        Assert.Equal((150, false), (PlayerPrefs.GetInt("monedas"), PlayerPrefs.HasKey("edificioEstadio")));
        jugador.Ejecutar("clic CartelRecursos(Clone)/Comprar");   // 100: alcanza una vez
        // Money is captured after the one affordable pack, so the next assert checks only the
        // refused purchase.
        float dinero = recursos.dineroActual;
        jugador.Ejecutar("clic CartelRecursos(Clone)/Comprar");
        // 150 - 100 = 50, which is below 100, so the second pack is refused and money stays put.
        Assert.Equal(50, PlayerPrefs.GetInt("monedas"));
        Assert.Equal(dinero, recursos.dineroActual);
        jugador.Ejecutar("clic Tienda_Cerrar");
        Assert.False(Especial("Estadio").activeSelf);
        Partida.SinExcepciones();
    }

    // La ventana de cambios de la ciudad de 2050, tras los diálogos que la esconden mientras hablan.
    static string CambiosCiudad(Jugador jugador)
    {
        var ventana = Partida.Buscar<UI_Canvas>().ventanaCambiosCiudad;
        // At most 10 rounds; if the window is still hidden after that, the assert below fails
        // instead of looping forever.
        for (int i = 0; i < 10 && !ventana.activeSelf; i++)
        {
            jugador.Ejecutar("raton");   // otra parte del diálogo, o lo cierra (otro clic antes de 0.7 s reinicia el cierre)
            // One second is longer than the 0.7 s close, so the close completes before the next
            // click.
            jugador.Ejecutar("esperar 1");
        }
        Assert.True(ventana.activeSelf);
        return GameObject.Find("CambiosCiudad_Recompensa").GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void MejoraCompradaEn2020CambiaLaCiudadDe2050()
    {
        Partida.Iniciar("NivelJuego", 2f);
        Partida.Buscar<SaveData>().Guardar();
        // Without "labs" the improvements button does not appear.
        PlayerPrefs.SetInt("labs", 1);
        var jugador = Partida.Cargar("Nivel2020", 2f);
        // 100 points: Repair pipes costs 20, leaving the 80 checked below.
        Partida.Buscar<Recursos>().piActuales = 100;
        var (fabrica, mejoras) = (Partida.Buscar<Fabrica>(), Partida.Buscar<Mejoras>());
        float gastoAgua = fabrica.gastoFabricas_Agua, contaminada = fabrica.aguaContaminadaGenerada;

        jugador.Ejecutar("clic MejorasLabs");
        jugador.Ejecutar("clic Mejora_3");   // el siguiente paso del árbol: aún bloqueado
        Assert.Equal(("Air conditioning", "60"), (mejoras.tituloSeleccionado.text, mejoras.costoSeleccionado.text));
        Assert.False(mejoras.botonComprar.activeSelf);
        jugador.Ejecutar("clic Mejora_0");
        Assert.Equal(("Repair pipes", "Factories use and pollute 15% less water.", "20"),
            (mejoras.tituloSeleccionado.text, mejoras.descripcionSeleccionado.text, mejoras.costoSeleccionado.text));
        jugador.Ejecutar("clic Seleccionado/Comprar");

        Assert.Equal("80", mejoras.puntosText.text);
        // Buying improvement 0 marks it complete and makes improvement 3 ready.
        Assert.True(mejoras.marcaComprado.activeSelf && mejoras.listaMarcasCompleto[0].activeSelf && mejoras.listaMarcasReady[3].activeSelf);
        // 15% less, truncated by the int cast: 1000 becomes 850, and 333 becomes 283 (283.05).
        Assert.Equal(((int)(gastoAgua * 0.85f), (int)(contaminada * 0.85f)), (fabrica.gastoFabricas_Agua, fabrica.aguaContaminadaGenerada));
        // These values reach the 2050 window as "+1000<sprite=0> -2000<sprite=2>"; the flag marks
        // that window as pending.
        Assert.Equal((1000, -2000, 1), (PlayerPrefs.GetInt("cambiosCiudadPotable"), PlayerPrefs.GetInt("cambiosCiudadContaminada"), PlayerPrefs.GetInt("cambiosCiudad")));
        Assert.Equal("Repair pipes", Partida.Buscar<Alcaldia>().contentObject_Placas.GetComponentsInChildren<TextMeshProUGUI>(true)[0].text);
        jugador.Ejecutar("clic Mejora_3");
        Assert.True(mejoras.botonComprar.activeSelf);

        // De vuelta en 2050 (Turnos2020 llama a ir2050 al terminar los turnos).
        Partida.Buscar<UI_Canvas>().ir2050();
        EngineLoop.Run(5f);   // el diálogo del regreso empieza a escribirse
        Assert.Equal("NivelJuego", SceneManager.GetActiveScene().name);
        Assert.True(Partida.Buscar<Recursos>().mejoraComprada[0]);
        Assert.Equal("+1000<sprite=0> -2000<sprite=2>", CambiosCiudad(jugador));
        jugador.Ejecutar("clic CambiosCiudad_Aceptar");
        // Accepting clears the flag, so the window does not show again.
        Assert.Equal(0, PlayerPrefs.GetInt("cambiosCiudad"));
        jugador.Ejecutar("tocar Area_Alcaldia");
        jugador.Ejecutar("clic Alcaldia_Pestana2");
        Assert.Equal("Repair pipes", GameObject.Find("Text_NombreMejora").GetComponent<TextMeshProUGUI>().text);
        Partida.SinExcepciones();
    }

    [Fact]
    public void Mejoras_En2050_BotonOculto_MejoraClaveSubeElRio_SinPuntosNada()
    {
        var jugador = Empezar("NivelJuego");
        Assert.False(Partida.Buscar<UI_Canvas>().botonMejorasLabs.activeSelf);   // sin "labs" no hay botón
        // A second Empezar starts a fresh game, this time with "labs" set.
        jugador = Empezar("NivelJuego", ("labs", 1));
        jugador.Ejecutar("clic MejorasLabs");
        foreach (var mejora in new[] { "Mejora_0", "Mejora_1" })
        {   // en 2050 se ven; se compran en 2020 (DesactivarBoton_If2050)
            jugador.Ejecutar("clic " + mejora);
            Assert.True(Partida.Buscar<Mejoras>().seleccionadoBloque.activeSelf && !Partida.Buscar<Mejoras>().botonComprar.activeSelf);
        }

        jugador = Partida.Cargar("Nivel2020", 2f);
        var (recursos, mejoras, objetivos) = (Partida.Buscar<Recursos>(), Partida.Buscar<Mejoras>(), Partida.Buscar<ObjetivosManager>());
        // 80 points cover exactly Mejora_1 (20) and Mejora_3 (60): 80 - 20 - 60 = 0.
        recursos.piActuales = 80;
        // The objective has to be active for the purchase to complete it.
        objetivos.ActivarObjetivo(12);
        jugador.Ejecutar("clic MejorasLabs");
        jugador.Ejecutar("clic Mejora_1");
        jugador.Ejecutar("clic Seleccionado/Comprar");
        Assert.True(objetivos.checkTerminado(12));
        jugador.Ejecutar("clic Mejora_3");
        jugador.Ejecutar("clic Seleccionado/Comprar");   // clave: más agua y el río sube un nivel
        Assert.Equal(0, recursos.piActuales);
        Assert.Equal((6000, -7000, 1), (PlayerPrefs.GetInt("cambiosCiudadPotable"), PlayerPrefs.GetInt("cambiosCiudadContaminada"), PlayerPrefs.GetInt("nivelRio")));
        Assert.True(mejoras.listaMarcasReady[4].activeSelf && mejoras.listaMarcasReady[6].activeSelf && !mejoras.listaMarcasReady[7].activeSelf);
        jugador.Ejecutar("clic Mejora_4");
        jugador.Ejecutar("clic Seleccionado/Comprar");   // cuesta 30: no alcanza
        // With 0 points left, the 30-point improvement is refused and not marked as bought.
        Assert.False(recursos.mejoraComprada[4]);

        // En la siguiente carga, el río limpio del nivel 1 y la ventana con lo que cambió la ciudad.
        jugador = Partida.Cargar("NivelJuego", 2f);
        var rio = Partida.Buscar<RioController>();
        Assert.Equal(RioController.Niveles.Nivel1, rio.nivelActual);
        Assert.True(rio.objetosActivar_Nivel1.activeSelf && !rio.objetosActivar_Nivel2.activeSelf);
        Assert.False(rio.objetosDesactivar_Nivel1.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("+6000<sprite=0> -7000<sprite=2>", CambiosCiudad(jugador));
        Partida.SinExcepciones();
    }
}
