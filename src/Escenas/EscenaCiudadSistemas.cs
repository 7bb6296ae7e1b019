using System.Linq;
using System.Reflection;
using AirFishLab.ScrollingList;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Construir;

// Los sistemas de la ciudad: eventos (y el evento viejo de 2050), clima, tienda, mejoras, el río y los efectos de escena.
public partial class EscenaCiudad
{
    public EventosControlador eventosControlador;
    public Clima clima;
    public StoreController tienda;
    public Mejoras mejoras;
    public GameObject botonMejorasLabs;   // UI_Canvas.botonMejorasLabs: abre las mejoras; lo muestra ActivarBoton_MejorasLabs
    public GameObject helicoptero;        // Recursos.helicoptero: aparece con la opinión baja

    /// <summary>
    /// Creates the objects. ConectarSistemas relies on the helicopter and the labs button created
    /// here, so it must run afterwards.
    /// </summary>
    void ConstruirSistemas()
    {
        ConstruirEventos();
        // The old 2050 event place is only built outside 2020.
        if (!es2020) ConstruirEventoViejo();
        ConstruirClima();
        ConstruirTienda();
        ConstruirMejoras();
        ConstruirRio();

        // The helicopter starts inactive. Its outside and inside positions are world coordinates.
        helicoptero = Objeto("Helicoptero", mundo, activo: false);
        helicoptero.AddComponent<SpriteRenderer>();
        var heli = helicoptero.AddComponent<HeliMovement>();
        heli.posicionFuera = new Vector3(-20, 8, 0);
        heli.posicionDentro = new Vector3(0, 5, 0);

        var noticias = Objeto<NoticiaTexto>("Noticias", canvas);
        noticias.texto1 = Texto("TextoNoticia", noticias.transform).rectTransform;
    }

    void ConectarSistemas()
    {
        recursos.helicoptero = helicoptero;
        // Replaces the canvas field with the button built in ConstruirMejoras, so
        // UI_Canvas.ActivarBoton_MejorasLabs shows and hides this one.
        ui.botonMejorasLabs = botonMejorasLabs;

        // La cámara (del núcleo): tiembla y se mueve con el ratón en los bordes de la pantalla.
        camara.gameObject.AddComponent<CameraShake>();
        // One edge for each side. Both are children of the camera, so they move with it.
        foreach (var derecha in new[] { false, true })
        {
            var borde = Objeto<CollidersCamara>(derecha ? "BordeCamara_Derecha" : "BordeCamara_Izquierda", camara.transform);
            borde.camara = camara;
            borde.Derecha = derecha;
        }

        // El cursor del mando sobre la UI.
        var cursorMando = Objeto("CursorMando", canvas);
        var gamepad = cursorMando.AddComponent<GamepadCursor>();
        var cursor = Objeto<CursorPointerGamepad>("Cursor", canvas, activo: false);
        cursor.gameObject.AddComponent<Image>();
        Rellenar(cursor);
        // Poner sets fields by name through reflection. A renamed field makes GetField return null
        // and SetValue throw, and a value of the wrong type throws too. Private fields declared in
        // a base class are not found.
        Poner(gamepad, "playerInput", cursorMando.AddComponent<PlayerInput>());
        Poner(gamepad, "cursorTransform", cursor.transform);
        Poner(gamepad, "canvas", ui.GetComponent<Canvas>());
        Poner(gamepad, "canvasRectTransform", canvas as RectTransform);
    }

    // ---- Eventos de la ciudad ----

    void ConstruirEventos()
    {
        var definicion = ScriptableObject.CreateInstance<DefinicionEventos>();
        // The "eventos" text asset must be in Resources; otherwise Load returns null and .text
        // throws.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("eventos").text, definicion);
        var sprites = ScriptableObject.CreateInstance<SpriteList>();
        // One sprite per event, in the same order as definicion.eventos, so an event's index is
        // also its sprite's index.
        sprites.sprites = definicion.eventos.Select(e => new Sprite(e.imagen)).ToList();

        eventosControlador = Objeto<EventosControlador>("EventosControlador", mundo, "EventosControlador");
        eventosControlador.probabilidadEventos = Balance.ProbabilidadEventos;
        Poner(eventosControlador, "eventosLocales", definicion);
        Poner(eventosControlador, "sprites", sprites);

        // Un lugar por cada tipo (el guardado busca el lugar por su tipo); los activa el controlador.
        var contador = new[] { new Sprite("contador3"), new Sprite("contador2"), new Sprite("contador1") };
        // Exactly one place for each of these five types. A type left out here would have no place
        // to show its events.
        foreach (var tipo in new[] { LugarTipo.Ciudad, LugarTipo.Campo, LugarTipo.Industria, LugarTipo.Rio, LugarTipo.Asentamientos })
        {
            var lugar = Objeto<LugarEvento>("Evento_" + tipo, eventosControlador.transform);
            lugar.lugar = tipo;
            lugar.imagenesContador = contador;
            lugar.gameObject.AddComponent<SpriteRenderer>();
            AlHacerClic(lugar.gameObject, lugar, nameof(LugarEvento.clickMouse));
            Poner(lugar, "spriteDuracion", Objeto<SpriteRenderer>("Duracion", lugar.transform));
        }

        // El globo con la opción elegida, sobre el lugar; se esconde al terminar su animación.
        eventosControlador.balloonOpcion = Prefab("BalloonOpcion", go =>
        {
            // The balloon hides itself 3 seconds after each activation.
            var contenido = Objeto("Contenido_BalloonOpcion", go.transform).transform;
            Objeto<TextMeshPro>("TextoDescripcion", contenido);
            Objeto<TextMeshPro>("TextoRecompensa", contenido);
            go.AddComponent<AutoDesactivar>();
            Animacion(go, "Balloon", 3f, "SetActive_False", alActivarse: true);
        });

        // La ventana del evento, con tres opciones fijas (ningún evento tiene más).
        var ventana = Objeto<EventoVentana>("VentanaEvento", canvas, activo: false);
        // Every option slot is created up front; each one gets its own button, texts and a grey
        // tint with components 0.5.
        ventana.gameObject.AddComponent<PlaySoundOnEnable>();
        Poner(ventana, "titulo", Texto("Titulo", ventana.transform));
        Poner(ventana, "tituloVentana", Texto("TituloVentana", ventana.transform));
        Poner(ventana, "descripcion", Texto("Descripcion", ventana.transform));
        Poner(ventana, "descripcion2", Texto("Descripcion2", ventana.transform));
        Poner(ventana, "imagen", Objeto<Image>("Imagen", ventana.transform));
        Boton("Evento_Cerrar", ventana.transform, ventana, "CerrarVentana");
        var opciones = new OpcionEventoVentana[3];
        for (int i = 0; i < opciones.Length; i++)
        {
            var opcion = opciones[i] = Objeto<OpcionEventoVentana>("Opcion" + (i + 1), ventana.transform);
            opcion.botonOpcion = Boton("Evento_Opcion" + (i + 1), opcion.transform, opcion, "SeleccionarOpcion");
            opcion.colorNoSuficiente = new Color(0.5f, 0.5f, 0.5f);
            Poner(opcion, "text", Texto("Texto", opcion.botonOpcion.transform));
            Poner(opcion, "recompensaText", Texto("Recompensa", opcion.botonOpcion.transform));
        }
        Poner(ventana, "opciones", opciones);
        Poner(eventosControlador, "ventanaEvento", ventana);
    }

    // El lugar de evento viejo de 2050 (refugiados, agua para todos, incendio), con su ventana de tres opciones.
    void ConstruirEventoViejo()
    {
        var eventos = Objeto<Eventos>("Eventos", mundo);
        eventos.gameObject.AddComponent<SpriteRenderer>();
        eventos.icono_Sprites = new[] { new Sprite("eventoIcono1"), new Sprite("eventoIcono2"), new Sprite("eventoIcono3") };
        eventos.duracionCDTurnos = 3;
        eventos.spriteDuracion = Objeto<SpriteRenderer>("Duracion", eventos.transform);

        var ventana = eventos.ventanaEventos = Objeto("VentanaEventos", canvas, activo: false);
        eventos.tituloEvento = Texto("Titulo", ventana.transform);
        eventos.descripcionEvento = Texto("Descripcion", ventana.transform);
        Boton("Eventos_Cerrar", ventana.transform, eventos, "CerrarVentana");
        // These buttons are created with no target or method, so no click handler is attached
        // here.
        Button Opcion(int n, out TextMeshProUGUI texto, out TextMeshProUGUI recompensa)
        {
            var b = Boton("Eventos_Opcion" + n, ventana.transform, null, null);
            texto = Texto("Texto", b.transform);
            recompensa = Texto("Recompensa", b.transform);
            return b;
        }
        eventos.opcion1_Boton = Opcion(1, out eventos.opcion1_Text, out eventos.opcion1_RecompensaText);
        eventos.opcion2_Boton = Opcion(2, out eventos.opcion2_Text, out eventos.opcion2_RecompensaText);
        eventos.opcion3_Boton = Opcion(3, out eventos.opcion3_Text, out eventos.opcion3_RecompensaText);
    }

    // ---- Clima: los iconos de la semana en el HUD, los efectos, las nubes y la luz de la escena ----

    void ConstruirClima()
    {
        // Six day icons, Dia0 to Dia5, and room for twelve sprites.
        clima = Objeto<Clima>("Clima", canvas);
        clima.iconosDias = Enumerable.Range(0, 6).Select(i => Objeto<Image>("Dia" + i, clima.transform)).ToArray();
        clima.iconosSprites = new Sprite[12];   // día de hoy y días siguientes de cada clima
        clima.nombreClimaUI = Texto("NombreClima", clima.transform);
        clima.colorNubeNormal = Color.white;
        clima.colorNubeLluvia = new Color(0.5f, 0.5f, 0.5f);
        var efectos = Objeto("EfectosClima", mundo).transform;
        // Seven effect objects, all created inactive, in this fixed order.
        clima.efectosClimaticos = new[] { "Normal", "Soleado", "Lluvia", "Nieve", "Arena", "Smog", "Terremoto" }
            .Select(n => Objeto("Clima_" + n, efectos, activo: false)).ToArray();
        clima.nubes = Objeto<SpriteRenderer>("Nubes", mundo);
        clima.luzEscena = Objeto<Light2D>("LuzEscena", mundo);
        Rellenar(clima);
    }

    // ---- Tienda: los carteles de la lista circular, los edificios especiales y el botón del HUD ----

    void ConstruirTienda()
    {
        // The shop opens from the HUD button and closes from inside its own window.
        tienda = Objeto<StoreController>("Tienda", canvas);
        Boton("Tienda_Abrir", hud, tienda, "AbrirVentana");
        Poner(tienda, "particulasMonedas", Objeto<ParticleSystem>("ParticulasMonedas", tienda.transform));

        var ventana = Objeto<StoreVentana>("VentanaTienda", tienda.transform, activo: false);
        Poner(tienda, "ventana", ventana);
        Poner(tienda, "monedasActuales", Texto("MonedasActuales", ventana.transform));
        Boton("Tienda_Cerrar", ventana.transform, tienda, "CerrarVentana");

        var lista = Objeto<CircularScrollingList>("ListaCircular", ventana.transform);
        lista.gameObject.AddComponent<PrefabListBank>();
        lista.gameObject.AddComponent<ContentSizeFitter>();
        lista.gameObject.AddComponent<HorizontalLayoutGroup>();
        Poner(ventana, "circularScroll", lista);
        Poner(tienda, "content", lista.gameObject);

        var barra = Objeto<Scrollbar>("BarraTienda", ventana.transform);
        barra.gameObject.AddComponent<ScrollbarReset>();
        lista.gameObject.AddComponent<SwipeStore>().scrollbar = barra;

        // Botones que llevan la lista al cohete y a los paquetes de recursos (StoreVentana.ConfigureLink 0 y 1).
        Poner(ventana, "links", new[] { "Tienda_VerCohete", "Tienda_VerPaquetes" }
            .Select(n => Boton(n, ventana.transform, null, null).gameObject.AddComponent<ScrollItemLinkScript>()).ToArray());

        // Los carteles: StoreController busca sus hijos por nombre.
        GameObject Cartel(string nombre, bool edificio) => Prefab(nombre, go =>
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(300, 400);
            go.AddComponent<ListBox>();
            if (edificio) go.AddComponent<Image>();
            else Objeto<Image>("Image", go.transform);
            Texto("Nombre", Objeto("Titulo", go.transform).transform);
            Texto("Desc", go.transform);
            Texto("Costo", Boton("Comprar", go.transform, null, null).transform);
            if (edificio) Objeto("TickComprado", go.transform, activo: false);
        });
        // Both cards are 300 by 400. The building card puts its Image on the root and has a
        // TickComprado mark; the resource card puts its Image on a child.
        Poner(tienda, "cartelPrefab", Cartel("CartelEdificio", true));
        Poner(tienda, "cartelRecursosPrefab", Cartel("CartelRecursos", false));
        Poner(tienda, "cajasRecursosCartelSprites", new[] { new Sprite("caja1"), new Sprite("caja2"), new Sprite("caja3") });
        // Field names are built from strings, so "cohete" sets cohetesSprite only if the field is
        // spelled "coheteSprite".
        foreach (var campo in new[] { "cohete", "estadio", "cementerio", "estatua", "observatorio", "parqueDeDiversiones" })
            Poner(tienda, campo + "Sprite", new Sprite(campo));

        // Los seis edificios especiales (raíz "Edificios Especiales", como los busca StoreController): el solar en
        // construcción se ve hasta comprarlo; el edificio, con sus partículas, al cerrar la tienda tras comprarlo.
        var especiales = Objeto("Edificios Especiales").transform;
        // One building per name in EdificioEspecial_Type. The Contruccion_ sprite is the
        // building's sibling, not its child, so deactivating the building does not hide it.
        foreach (var tipo in System.Enum.GetNames(typeof(EdificioEspecial_Type)))
        {
            var edificio = Objeto(tipo, especiales);
            edificio.AddComponent<SpriteRenderer>();
            Objeto<ParticleSystem>("Particulas_" + tipo, edificio.transform);
            Objeto<SpriteRenderer>("Contruccion_" + tipo, especiales);
        }
    }

    // ---- Mejoras: el árbol de 15 mejoras, su ventana y el botón del HUD que la abre ----

    void ConstruirMejoras()
    {
        mejoras = Objeto<Mejoras>("Mejoras", canvas);
        botonMejorasLabs = Boton("MejorasLabs", hud, mejoras, nameof(Mejoras.AbrirInvestigaciones)).gameObject;
        // Hidden until UI_Canvas turns it on.
        botonMejorasLabs.SetActive(false);

        var ventana = mejoras.ventanaMejoras = Objeto("VentanaMejoras", mejoras.transform, activo: false);
        Boton("Mejoras_Cerrar", ventana.transform, mejoras, "CerrarInvestigaciones");
        mejoras.puntosText = Texto("Puntos", ventana.transform);
        mejoras.puntosText2 = Texto("Puntos2", ventana.transform);
        mejoras.avisoLaboratorio = Objeto("AvisoLaboratorio", ventana.transform, activo: false);
        mejoras.avisoTexto = Texto("AvisoTexto", mejoras.avisoLaboratorio.transform);
        mejoras.particulasCompra = Objeto<ParticleSystem>("ParticulasCompra", ventana.transform);

        // Cada mejora: su botón y sus marcas (lista para comprar, completa, comprada).
        for (int i = 0; i < ranurasMejoras; i++)
        {
            // Each button calls the method named "Mejora_" plus its index, so Mejoras needs one
            // such method per slot. All four lists grow in index order, so entry i belongs to
            // button i.
            var b = Boton("Mejora_" + i, ventana.transform, mejoras, "Mejora_" + i).transform;
            mejoras.iconoMejoras.Add(new Sprite("iconoMejora" + i));
            mejoras.listaMarcasReady.Add(Objeto("Ready", b, activo: false));
            mejoras.listaMarcasCompleto.Add(Objeto("Completo", b, activo: false));
            mejoras.listaMarcasCompradoIconos.Add(Objeto("Comprado", b, activo: false));
        }

        // El bloque de la mejora elegida.
        var bloque = mejoras.seleccionadoBloque = Objeto("Seleccionado", ventana.transform, activo: false);
        mejoras.iconoSeleccionado = Objeto<Image>("Icono", bloque.transform);
        mejoras.tituloSeleccionado = Texto("Titulo", bloque.transform);
        mejoras.descripcionSeleccionado = Texto("Descripcion", bloque.transform);
        mejoras.costoSeleccionado = Texto("Costo", bloque.transform);
        mejoras.botonComprar = Boton("Comprar", bloque.transform, mejoras, "Comprar").gameObject;
        mejoras.tickComprado = Objeto("TickComprado", bloque.transform, activo: false);
        mejoras.marcaComprado = Objeto("MarcaComprado", bloque.transform, activo: false);
    }

    // ---- El río: su basura flotando y, en 2050, los niveles que suben las mejoras clave (RioController) ----

    void ConstruirRio()
    {
        var rio = Objeto("Rio", mundo);
        rio.AddComponent<SpriteRenderer>();

        var basura = Objeto<BasuraRio>("BasuraRio", rio.transform);
        basura.gameObject.AddComponent<AutosAnimaciones>();
        basura.anim = Animacion(basura.gameObject, "MovimientoObjetoRio", 6f, "ReactivarAnimacion", alActivarse: true);
        basura.objetosBasuras = new[] { "Botella", "Llanta", "Bolsa" }.Select(n =>
        {
            var o = Objeto<SpriteRenderer>("Basura_" + n, basura.transform, activo: false).gameObject;
            o.AddComponent<Animator>();
            return o;
        }).ToArray();

        // 2020 only gets the floating trash; the cleanup levels exist only in 2050.
        if (es2020) return;
        var nivel = rio.AddComponent<RioController>();
        nivel.invocadorBasura_RioObject = basura.gameObject;
        // Levels 1 to 4 fill the fields objetosDesactivar_Nivel1 to _Nivel4 and
        // objetosActivar_Nivel1 to _Nivel4.
        for (int i = 1; i <= 4; i++)
        {
            // Lo que limpia cada nivel (basura en la orilla, alguna escondida al azar) y lo que aparece.
            var sucio = Objeto("Contaminacion_Nivel" + i, rio.transform);
            // A chance of 50 on each level's bank trash.
            Objeto("Basura", sucio.transform).AddComponent<ChanceDesactivar>().chance = 50;
            Poner(nivel, "objetosDesactivar_Nivel" + i, sucio);
            Poner(nivel, "objetosActivar_Nivel" + i, Objeto("Limpio_Nivel" + i, rio.transform, activo: false));
        }
        Rellenar(nivel);
    }

    // Un campo del inspector, también los privados con [SerializeField].
    static void Poner(object componente, string campo, object valor)
        => componente.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(componente, valor);
}
