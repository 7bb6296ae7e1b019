using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Construir;

// El núcleo de la ciudad: los controladores (Idiomas, GameController, EventSystem, cámara, Recursos, Turnos, SaveData,
// SoundManager) y el HUD (UI_Canvas): recursos e iconos, medidor social, pasar turno, alertas, derrota, saltar
// tutorial, cambios de la ciudad, opciones, registro, objetivos, diálogos de Martín y tarjetas del tutorial.
// Tags que crea: UI_Canvas, MainCamera, Recursos, Turnos, Objetivos, Dialogos, Icono_Agua, Icono_Comida,
// Icono_Dinero, Icono_Social, Icono_Temp.
public partial class EscenaCiudad
{
    public UI_Canvas ui;
    public Transform hud;                 // barra de recursos y botones del HUD
    public Recursos recursos;
    public Turnos turnos;
    public SoundManager sonido;
    public AudioMixer mezclador;
    public Camara camara;
    public TextLog registro;
    public ObjetivosManager objetivos;
    public Dialogos dialogos;
    public Opciones opciones;
    public TutorialTooltipController tooltips;

    const int ranurasMejoras = 15;
    static readonly string[] idsTooltips =
    {
        "Area_Alcaldia", "Area_Apagada", "Area_Fabricas", "Area_Granjas", "Area_Potabilizadoras", "Area_Residencias",
        "Area_Ruinas", "Area_Sintetizadoras", "Arbol_Tecnologia", "Cobro_Recursos", "Construye_Residencias",
        "Desbloquear_Cientifico", "Desmantelar_Granja", "Granjas_1", "Granjas_2", "Granjas_3", "Indicador_Agua",
        "Indicador_Desarrollo_Social", "Regreso_2050",
    };

    void ConstruirNucleo()
    {
        Objeto<Idiomas>("Idiomas");
        Objeto<GameController>("GameController");
        Objeto<EventSystem>("EventSystem");
        if (es2020) Objeto<Prueba2020>("Prueba2020"); else Objeto<Controlador2050>("Controlador2050");

        var cam = Objeto<Camera>("Camara", null, "MainCamera");
        camara = cam.gameObject.AddComponent<Camara>();
        var oido = cam.gameObject.AddComponent<AudioListener>();

        recursos = Objeto<Recursos>("Recursos", null, "Recursos");
        recursos.dineroActual = Balance.InicioDinero;
        recursos.comidaActual = Balance.InicioComida;
        recursos.aguaPotableActual = Balance.InicioAguaPotable;
        recursos.aguaActual = Balance.InicioAguaLimpia;
        recursos.aguaContaminadaActual = Balance.InicioAguaContaminada;
        recursos.poblacionActual = Balance.InicioPoblacion;
        recursos.poblacionOpinion = Balance.InicioOpinion;
        if (es2020) recursos.poblacionCientifica = Balance.CientificosIniciales2020;
        recursos.poblacionTrabajadora = Balance.TrabajadoresIniciales;   // los de los edificios del inicio
        recursos.poblacionMaxima = Balance.PoblacionMaximaInicial;
        recursos.mejoraComprada = Enumerable.Repeat(false, ranurasMejoras).ToList();
        recursos.mejoraActivada = Enumerable.Repeat(false, ranurasMejoras).ToList();

        turnos = Objeto<Turnos>("Turnos", null, "Turnos");
        Objeto<SaveData>("SaveData");
        ConstruirSonido();

        ui = Objeto<UI_Canvas>("UI_Canvas", null, "UI_Canvas");
        ui.gameObject.AddComponent<Canvas>();
        canvas = ui.transform;
        hud = Objeto("HUD", canvas).transform;
        ConstruirRecursosHUD();

        // Pasar turno (y skip mientras vuelan las partículas)
        var pasar = Boton("PasarTurno", hud, ui, nameof(UI_Canvas.BotonPasarTurno));
        ui.iconoSkip = Objeto("IconoSkip", pasar.transform, activo: false);
        if (es2020) Objeto<Turnos2020>("Turnos2020").numero_Text = Texto("TurnosRestantes", hud);

        // Alertas y derrota
        ui.alertaAgua = Aviso("AlertaAgua", out ui.alertaAgua_Text);
        ui.alertaSocial = Aviso("AlertaSocial", out ui.alertaSocial_Text);
        var perder = (ui.ventanaPerder = Objeto("VentanaPerder", canvas, activo: false)).transform;
        ui.textoPerder = Texto("TextoPerder", perder);
        ui.imagenPerder = Objeto<Image>("ImagenPerder", perder);
        ui.botonPerder_Text = Rotulo(Boton("Perder_VolverMenu", perder, ui, nameof(UI_Canvas.Perder_VolverMenu)));

        // Saltar tutorial
        var saltar = (ui.ventanaSaltarTutorial = Objeto("VentanaSaltarTutorial", canvas, activo: false)).transform;
        ui.saltarTutorial_Text = Texto("SaltarTutorial_Descripcion", saltar);
        ui.botonSaltarTutorial_Text = Rotulo(Boton("SaltarTutorial", saltar, ui, nameof(UI_Canvas.SaltarTutorial)));
        ui.botonCerrarSaltarTutorial_Text = Rotulo(Boton("CerrarSaltarTutorial", saltar, ui, nameof(UI_Canvas.CerrarVentanaSaltarTutorial)));

        ConstruirCambiosCiudad();
        ConstruirOpciones(oido);
        ConstruirRegistro();
        ConstruirObjetivos();
        ConstruirDialogos();

        tooltips = Objeto<TutorialTooltipController>("Tooltips", canvas);
        tooltips.tooltips = idsTooltips.Select(id =>
        {
            var tarjeta = Aviso("Tooltip_" + id, out var texto, tooltips.transform);
            return new TutorialTooltipController.Tooltip { id = id, tarjeta = tarjeta, texto = texto };
        }).ToArray();
    }

    void ConectarNucleo()
    {
        Rellenar(ui, recursos, sonido, registro, objetivos, dialogos, opciones);
    }

    // El sonido: una fuente por campo (las de bucle y la música en loop, la música sonando) y el mezclador con sus capas.
    void ConstruirSonido()
    {
        sonido = Objeto<SoundManager>("SoundManager");
        mezclador = EscenaMenu.Mezclador;   // el mismo asset en todas las escenas
        AudioSource Fuente(string nombre, bool musica)
        {
            var f = Objeto<AudioSource>(nombre, sonido.transform);
            f.loop = musica || nombre.StartsWith("loop");
            Rellenar(f);   // su clip, en blanco
            if (musica) f.Play();
            return f;
        }
        foreach (var campo in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            bool musica = campo.Name.StartsWith("musica") || campo.Name.StartsWith("capas");
            if (campo.FieldType == typeof(AudioSource)) campo.SetValue(sonido, Fuente(campo.Name, musica));
            else if (campo.FieldType == typeof(AudioSource[])) campo.SetValue(sonido, Enumerable.Range(1, 3).Select(i => Fuente(campo.Name + i, musica)).ToArray());
            else if (campo.FieldType == typeof(AudioMixer)) campo.SetValue(sonido, mezclador);
            else if (campo.FieldType == typeof(AudioClip[]) && campo.GetValue(sonido) == null) campo.SetValue(sonido, new AudioClip[3]);
        }
    }

    // Recursos del HUD: cada icono con su tag (adonde vuelan las partículas), su animador, su texto y el del siguiente turno.
    void ConstruirRecursosHUD()
    {
        Transform Icono(string tag, out Animator anim, out TextMeshProUGUI texto, out TextMeshProUGUI siguiente, string nombre)
        {
            anim = Objeto<Animator>(tag, hud, tag);
            texto = Texto(nombre, anim.transform);
            siguiente = Texto(nombre + "Siguiente", anim.transform);
            return anim.transform;
        }
        Icono("Icono_Dinero", out ui.dinero_Anim, out ui.dinero_Text, out ui.dineroSiguiente_Text, "Dinero");
        Icono("Icono_Comida", out ui.comida_Anim, out ui.comida_Text, out ui.comidaSiguiente_Text, "Comida");
        Icono("Icono_Temp", out ui.temporitaPuntos_Anim, out ui.temporitaPuntos_Text, out ui.temporitaPuntosSiguiente_Text, es2020 ? "Puntos" : "Temporita");
        var agua = Icono("Icono_Agua", out ui.aguaPotable_Anim, out ui.aguaPotable_Text, out ui.aguaPotableSiguiente_Text, "AguaPotable");
        ui.agua_Text = Texto("AguaLimpia", agua);
        ui.aguaSiguiente_Text = Texto("AguaLimpiaSiguiente", agua);
        ui.aguaContaminada_Text = Texto("AguaContaminada", agua);
        ui.aguaContaminadaSiguiente_Text = Texto("AguaContaminadaSiguiente", agua);
        ui.poblacion_Text = Texto("Poblacion", hud);

        // El vaso de agua: las tres partes del agua (limpia y contaminada sobre la potable)
        var vaso = ui.vasoAgua = agua.gameObject.AddComponent<VasoAguaUI>();
        RectTransform Barra(string nombre) => (RectTransform)Objeto(nombre, vaso.barContainer).transform;
        vaso.barContainer = (RectTransform)Objeto("Vaso", agua).transform;
        vaso.barContainer.sizeDelta = new Vector2(40, 100);
        vaso.agua = Barra("Agua");
        vaso.aguaTop = Barra("AguaTop");
        vaso.contaminada = Barra("Contaminada");
        vaso.contaminadaTop = Barra("ContaminadaTop");

        // Medidor social: su animador (estado "Medidor"), la cara y las tres barras
        recursos.animMedidorSocial = Objeto<Animator>("Icono_Social", hud, "Icono_Social");
        var medidor = recursos.animMedidorSocial.transform;
        recursos.caraSocial = Objeto<Image>("CaraSocial", medidor);
        recursos.redOn_Barra = Objeto("BarraRoja", medidor, activo: false);
        recursos.yellowOn_Barra = Objeto("BarraAmarilla", medidor, activo: false);
        recursos.greenOn_Barra = Objeto("BarraVerde", medidor, activo: false);
    }

    static TextMeshProUGUI Rotulo(Button boton) => Texto(boton.name + "_Texto", boton.transform);

    // Un aviso que se esconde con el siguiente clic (AutoDesactivar), con su texto.
    GameObject Aviso(string nombre, out TextMeshProUGUI texto, Transform padre = null)
    {
        var aviso = Objeto(nombre, padre ?? canvas, activo: false);
        aviso.AddComponent<AutoDesactivar>().desactivarClick = true;
        texto = Texto(nombre + "_Texto", aviso.transform);
        return aviso;
    }

    // VentanaCambiosCiudad: en 2050 es la ventana que UI_Canvas abre y cierra; en 2020 queda activa (EdificioIxlelix
    // la busca en su Awake) y la ventana que se abre con cada hito es su hija.
    void ConstruirCambiosCiudad()
    {
        var cambios = Objeto<VentanaCambiosCiudad>("VentanaCambiosCiudad", canvas, activo: es2020);
        var v = (ui.ventanaCambiosCiudad = es2020 ? Objeto("VentanaHito", cambios.transform, activo: false) : cambios.gameObject).transform;
        cambios.titulo = Texto("CambiosCiudad_Titulo", v);
        cambios.descripcion = Texto("CambiosCiudad_Descripcion", v);
        cambios.recompensaRecursos = Texto("CambiosCiudad_Recompensa", v);
        cambios.botonConfirmar = Rotulo(Boton("CambiosCiudad_Aceptar", v, ui, nameof(UI_Canvas.AceptarCambiosCiudad_Ventana)));
    }

    // Las opciones del juego: Esc las abre y cierra; volumen, silencio, tooltips, volver al menú y viajar de año.
    void ConstruirOpciones(AudioListener oido)
    {
        opciones = Objeto<Opciones>("Opciones", canvas);
        opciones.audioMixer = mezclador;
        opciones.aListener = oido;
        opciones.fadeIn = Objeto("FadeIn", canvas, activo: false);
        Boton("AbrirOpciones", hud, opciones, nameof(Opciones.AbrirOpciones));
        var menu = (opciones.menuOpciones = Objeto("MenuOpciones", canvas, activo: false)).transform;
        Boton("Opciones_Cerrar", menu, opciones, nameof(Opciones.CerrarOpciones));
        Boton("Opciones_Desplegar", menu, opciones, nameof(Opciones.DesplegarOpciones));
        Boton("Opciones_MenuPrincipal", menu, opciones, nameof(Opciones.VolverMenurPrincipal));
        if (es2020) Boton("Opciones_ir2050", menu, opciones, nameof(Opciones.ir2050));
        else Boton("Opciones_ir2020", menu, opciones, nameof(Opciones.ir2020));
        var contenedor = (opciones.opcionesContenedor = Objeto("OpcionesContenedor", menu, activo: false)).transform;
        Slider Volumen(string nombre, string metodo)
        {
            var s = Objeto<Slider>(nombre, contenedor);
            s.minValue = 0.0001f;
            s.value = 1;
            s.onValueChanged.AddPersistentListener(opciones, metodo);
            return s;
        }
        opciones.masterSlider = Volumen("Volumen_Master", nameof(Opciones.VolumenMaster));
        opciones.musicaSlider = Volumen("Volumen_Musica", nameof(Opciones.VolumenMusica));
        opciones.efectosSlider = Volumen("Volumen_Efectos", nameof(Opciones.VolumenEfectos));
        Toggle Interruptor(string nombre, bool activo, string metodo)
        {
            var t = Objeto<Toggle>(nombre, contenedor);
            t.isOn = activo;
            t.onValueChanged.AddPersistentListener(opciones, metodo);
            return t;
        }
        opciones.muteToggle = Interruptor("Silencio", false, nameof(Opciones.TriggerMuteAudio));
        opciones.tooltips = Interruptor("Tooltips", true, nameof(Opciones.Tooltips_Toggle));
    }

    // El registro: su ventana (el botón del HUD la abre y muestra los mensajes, el más nuevo arriba).
    void ConstruirRegistro()
    {
        registro = Objeto<TextLog>("TextLog", canvas);
        registro.listaMensajesLog = new List<Mensaje>();
        var ventana = Objeto("VentanaLog", canvas, activo: false);
        registro.content = (RectTransform)Objeto("Contenido", ventana.transform).transform;
        registro.textLog = Texto("TextoLog", registro.content);
        Objeto<Scrollbar>("BarraLog", ventana.transform).gameObject.AddComponent<ScrollbarReset>();
        var abrir = Boton("Boton_Log", hud, ventana, nameof(GameObject.SetActive), true);
        abrir.onClick.AddPersistentListener(registro, nameof(TextLog.MostrarMensajes));
        Boton("Log_Cerrar", ventana.transform, ventana, nameof(GameObject.SetActive), false);
    }

    // Los objetivos: la ventana con sus pestañas (actuales con activos y completados, pendientes), las fichas que
    // instancia, el anuncio y el botón del HUD con el contador de activos.
    void ConstruirObjetivos()
    {
        objetivos = Objeto<ObjetivosManager>("Objetivos", canvas, "Objetivos");
        objetivos.iniciarListas = true;
        var ventana = (objetivos.ventanaEdificio = Objeto("VentanaObjetivos", canvas, activo: false)).transform;
        Boton("Objetivos_Actuales", ventana, objetivos, nameof(ObjetivosManager.Boton_Actuales));
        Boton("Objetivos_Pendientes", ventana, objetivos, nameof(ObjetivosManager.Boton_Pendientes));
        Boton("Objetivos_Cerrar", ventana, objetivos, nameof(ObjetivosManager.CerrarVentana));
        objetivos.ventanaActuales = Objeto("Actuales", ventana);
        objetivos.contenedorActivos = Objeto("Activos", objetivos.ventanaActuales.transform);
        objetivos.contenedorTerminados = Objeto("Completados", objetivos.ventanaActuales.transform);
        objetivos.ventanaPendientes = Objeto("Pendientes", ventana, activo: false);
        objetivos.contenedorPendientes = Objeto("ListaPendientes", objetivos.ventanaPendientes.transform);
        GameObject Ficha(string nombre, bool completado) => Prefab(nombre, go =>
        {
            foreach (var hijo in completado ? new[] { "Nombre", "Descripcion", "Year", "Completado" } : new[] { "Nombre", "Descripcion", "Year" })
                Texto(hijo, go.transform);
        });
        objetivos.objetoActivos = Ficha("ObjetivoActivo", false);
        objetivos.objetoPendientes = Ficha("ObjetivoPendiente", false);
        objetivos.objetoCompletados = Ficha("ObjetivoCompletado", true);
        // La ficha completada lleva su etiqueta en el idioma de la escena, el que su Idiomas carga al despertar.
        var completado = objetivos.objetoCompletados.transform.Find("Completado").GetComponent<TextMeshProUGUI>();
        void Etiqueta() { EngineLoop.BeforeUpdate -= Etiqueta; completado.text = Idiomas.keysJSON["completado"]; }
        EngineLoop.BeforeUpdate += Etiqueta;
        var boton = Boton("Boton_Objetivos", hud, objetivos, nameof(ObjetivosManager.AbrirVentanaObjetivos));
        objetivos.objetoContadorActivas = Objeto("ContadorObjetivos", boton.transform, activo: false);
        objetivos.contadorActivas = Texto("ObjetivosActivos", objetivos.objetoContadorActivas.transform);
        objetivos.anuncioObjetivo = Aviso("AnuncioObjetivo", out objetivos.textoAnuncio);
        objetivos.imagenAnuncio = Objeto<Image>("ImagenAnuncio", objetivos.anuncioObjetivo.transform);
    }

    // Martín: su ventana de diálogo (imagen, globo, nombre y texto que se escribe letra a letra) y su voz.
    void ConstruirDialogos()
    {
        dialogos = Objeto<Dialogos>("Dialogos", canvas, "Dialogos");
        dialogos.escena2050 = !es2020;
        dialogos.cargarEscenaDialogo = true;
        dialogos.textLog = registro;
        dialogos.audioS = dialogos.gameObject.AddComponent<AudioSource>();
        var ventana = dialogos.asistenteDialogo = Objeto("VentanaDialogo", canvas, activo: false);
        dialogos.anim = ventana.AddComponent<Animator>();
        dialogos.imagenMartin = Objeto<Image>("Martin", ventana.transform);
        dialogos.fondoBalloon = Objeto<Image>("Globo", ventana.transform);
        dialogos.nombreDialogo = Texto("NombreDialogo", dialogos.fondoBalloon.transform);
        dialogos.textoAsistente = Texto("TextoDialogo", dialogos.fondoBalloon.transform);
    }
}
