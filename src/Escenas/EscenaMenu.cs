using static Construir;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// La escena MenuPrincipal: botones del menú, ventanas de dificultad, opciones y créditos, y los idiomas.
public static class EscenaMenu
{
    // El AudioMixer del proyecto: un asset, el mismo en todas las escenas; sus grupos expuestos empiezan en 0 dB.
    public static readonly AudioMixer Mezclador = CrearMezclador();
    static AudioMixer CrearMezclador()
    {
        var m = new AudioMixer { name = "AudioMixer" };
        m.SetFloat("MasterVol", 0f);
        m.SetFloat("MusicaVol", 0f);
        m.SetFloat("EfectosVol", 0f);
        return m;
    }

    public static void Construir()
    {
        // El Idiomas que ya vive (DontDestroyOnLoad) se queda y el de esta escena se borra: sus botones llaman al que se queda.
        var idiomasVivo = Object.FindObjectOfType<Idiomas>();
        var idiomas = Objeto<Idiomas>("Idiomas");
        if (idiomasVivo == null) idiomasVivo = idiomas;
        // El cursor vive toda la partida (DontDestroyOnLoad en su Start): está en la primera escena y se crea una sola vez.
        if (Object.FindObjectOfType<CursorManager>() == null) Rellenar(Objeto<CursorManager>("CursorManager"));
        Objeto<EventSystem>("EventSystem");

        var canvas = Objeto<Canvas>("Canvas").transform;
        var menu = Objeto<MenuPrincipal>("MenuPrincipal", canvas);
        menu.aS = menu.gameObject.AddComponent<AudioSource>();
        var opciones = Objeto<Opciones>("Opciones", canvas);
        // Un botón del menú con su texto, y sus sonidos: el puntero encima (PlayMouseOver) y el clic (PlayClick).
        TextMeshProUGUI BotonConTexto(string nombre, Transform padre, Object destino, string metodo)
        {
            var b = Boton(nombre, padre, destino, metodo);
            b.onClick.AddPersistentListener(menu, nameof(MenuPrincipal.PlayClick));
            AlEvento(b.gameObject, EventTriggerType.PointerEnter, menu, nameof(MenuPrincipal.PlayMouseOver));
            return Texto(nombre + "_Texto", b.transform);
        }

        var musica = Objeto<FadeMusica>("Musica");
        musica.musicaSource = musica.gameObject.AddComponent<AudioSource>();
        musica.musicaSource.loop = true;
        musica.volumenMaximo = 0.5f;

        // Menú: cada botón con su texto.
        var botones = Objeto("Botones", canvas).transform;
        menu.continuarText = BotonConTexto("Continuar_Boton", botones, menu, "Continuar_Boton");
        menu.botonContinuar = menu.continuarText.transform.parent.gameObject;
        menu.nuevaText = BotonConTexto("NuevaPartida_Boton", botones, menu, "NuevaPartida_Boton");
        menu.opcionesText = BotonConTexto("Opciones_Boton", botones, menu, "Opciones_Boton");
        menu.creditosText = BotonConTexto("Creditos_Boton", botones, menu, "Creditos_Boton");
        menu.salirText = BotonConTexto("Cerrar_Boton", botones, menu, "Cerrar_Boton");
        Boton("TotemBoton_URL", botones, menu, "TotemBoton_URL");
        menu.privacyText = BotonConTexto("PrivacyPolicy", botones, menu, "PrivacyPolicy");
        Boton("Boton_ES", botones, idiomasVivo, "Boton_ES");
        Boton("Boton__EN", botones, idiomasVivo, "Boton__EN");

        // Ventana de dificultad: fácil 0, normal 1 (la elegida al abrir), difícil 2 (bloqueada hasta terminar el juego).
        var dificultad = Objeto("VentanaDificultad", canvas, activo: false);
        menu.ventanaDificultad = dificultad;
        dificultad.AddComponent<EventoDificultadAnim>().menuPrincipal = menu;
        Animacion(dificultad, "AbrirDificultad", 0.5f, "ActivarMarcaSeleccionado", alActivarse: true);
        menu.tituloDificultad = Texto("TituloDificultad", dificultad.transform);
        Button Dificultad(string nombre, int valor, out TextMeshProUGUI titulo, out TextMeshProUGUI texto)
        {
            var b = Boton(nombre, dificultad.transform, menu, "SeleccionarDificultad", valor);
            b.transform.localPosition = new Vector3(-400 + 400 * valor, 0, 0);   // los tres en fila: la marca va al elegido
            titulo = Texto("Nombre", b.transform);
            texto = Texto("Descripcion", b.transform);
            return b;
        }
        Dificultad("Dificultad_Facil", 0, out menu.dificultad1_Nombre, out menu.dificultad1_Texto);
        menu.botonDificultad_Seleccionada = Dificultad("Dificultad_Normal", 1, out menu.dificultad2_Nombre, out menu.dificultad2_Texto).gameObject;
        menu.botonDificil = Dificultad("Dificultad_Dificil", 2, out menu.dificultad3_Nombre, out menu.dificultad3_Texto);
        menu.Marca_Seleccinado = Objeto<Image>("Marca_Seleccionado", dificultad.transform, activo: false);
        menu.volver_Texto = BotonConTexto("Volver_Dificultad", dificultad.transform, menu, "Volver_Dificultad");
        menu.play_Texto = BotonConTexto("NuevaPartida", dificultad.transform, menu, "NuevaPartida");

        // Opciones: la ventana se despliega con la animación (bool "Anim"); el fondo la cierra.
        var ventana = Objeto("VentanaOpciones", canvas);
        menu.animVentana = ventana.AddComponent<Animator>();
        menu.FondoCerrarOpcion = Boton("FondoCerrarOpcion", canvas, menu, "Opciones_Boton").gameObject;
        menu.FondoCerrarOpcion.SetActive(false);
        menu.opcionesTituloText = Texto("TituloOpciones", ventana.transform);
        menu.master_Text = Texto("Master_Texto", ventana.transform);
        opciones.masterSlider = Deslizador("MasterSlider", ventana.transform, opciones, "VolumenMaster");
        menu.musica_Text = Texto("Musica_Texto", ventana.transform);
        opciones.musicaSlider = Deslizador("MusicaSlider", ventana.transform, opciones, "VolumenMusica");
        menu.efectos_Text = Texto("Efectos_Texto", ventana.transform);
        opciones.efectosSlider = Deslizador("EfectosSlider", ventana.transform, opciones, "VolumenEfectos");
        opciones.muteToggle = Objeto<Toggle>("MuteToggle", ventana.transform);
        opciones.muteToggle.onValueChanged.AddPersistentListener(opciones, "TriggerMuteAudio");
        menu.mute_Text = Objeto<Text>("Mute_Texto", opciones.muteToggle.transform);
        Boton("CerrarJuego", ventana.transform, opciones, "CerrarJuego");
        menu.cambiarIdioma_Text = BotonConTexto("AbrirVentanaIdiomas", ventana.transform, opciones, "AbrirVentanaIdiomas");
        opciones.ventanaIdiomas = Objeto("VentanaIdiomas", ventana.transform, activo: false);
        opciones.ventanaIdiomas.AddComponent<Animator>();
        var vi = opciones.ventanaIdiomas.transform;
        Boton("Boton_CambiarIdioma_es", vi, opciones, "Boton_CambiarIdioma", "es");
        Boton("Boton_CambiarIdioma_en", vi, opciones, "Boton_CambiarIdioma", "en");
        Boton("Español_Boton", vi, opciones, "Español_Boton");
        Boton("Ingles_Boton", vi, opciones, "Ingles_Boton");
        opciones.audioMixer = Mezclador;

        // Créditos: el contenido sube solo; el botón del pie los cierra.
        var ventanaCreditos = Objeto("VentanaCreditos", canvas, activo: false);
        menu.ventanaCreditos = ventanaCreditos;
        var creditos = ventanaCreditos.AddComponent<Creditos>();
        creditos.velocidad = 30f;
        creditos.contenidoObject = (RectTransform)Objeto("Contenido", ventanaCreditos.transform).transform;
        var contenido = creditos.contenidoObject;
        creditos.texto1 = Texto("Produccion", contenido);
        creditos.texto2 = Texto("Asociacion", contenido);
        creditos.bloque1 = Texto("Bloque1", contenido);
        creditos.bloque2 = Texto("Bloque2", contenido);
        creditos.bloque3 = Texto("Bloque3", contenido);
        creditos.botonTexto = BotonConTexto("Creditos_Cerrar", ventanaCreditos.transform, menu, "Creditos_Boton");
        // Los botones de idioma también reescriben los créditos (Creditos.Texto), que solo su Start escribe.
        foreach (var b in vi.GetComponentsInChildren<Button>(true)) b.onClick.AddPersistentListener(creditos, "Texto");
        Objeto<Scrollbar>("BarraCreditos", ventanaCreditos.transform).gameObject.AddComponent<ScrollbarReset>();

        // El fundido antes de cambiar de escena.
        menu.animFade = Objeto("Fade", canvas, activo: false);
        opciones.fadeIn = menu.animFade;

        Rellenar(menu, opciones, creditos);
    }

    // Un volumen de 0.0001 a 1 (Opciones lo pasa a dB con Log10), arriba del todo al empezar.
    static Slider Deslizador(string nombre, Transform padre, Opciones opciones, string metodo)
    {
        var s = Objeto<Slider>(nombre, padre);
        s.minValue = 0.0001f;
        s.maxValue = 1f;
        s.value = 1f;
        s.onValueChanged.AddPersistentListener(opciones, metodo);
        return s;
    }
}
