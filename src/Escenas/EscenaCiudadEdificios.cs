/*
 * Builds the city's buildings in code. Each one gets an area in mundo with its script, Animator,
 * click and hover triggers, a sprite child, markers and a closed window under canvas, and then
 * Balance figures and buttons wired to method names. The resource-particle prefabs are made once
 * and shared. 2050 adds the dump lot and the ship, and 2020 adds Ixlelix with seven stages. Empty
 * text fields get generated window texts, and Rellenar then fills the remaining empty references.
 * Both mundo and canvas must already exist, so this runs after ConstruirNucleo.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Construir;

// Los edificios de la ciudad: cada área del mundo (un clic la abre, su EventTrigger) con su script y su tag, su ventana en el
// canvas (textos, botones + y -, cerrar), sus animadores y los prefabs de las partículas de recursos.
public partial class EscenaCiudad
{
    /// <summary>
    /// Kept as fields so the later Conectar steps can reach the built scripts.
    /// </summary>
    public Fabrica fabrica;
    public Granja granja;
    public Casas casas;
    public Potabilizadora potabilizadora;
    public Laboratorio laboratorio;
    public Asentaminetos asentamientos;
    public Alcaldia alcaldia;
    /// <summary>
    /// In 2020 this stays null, and the final fill loop skips it.
    /// </summary>
    public Basureros basurero;        // solo en 2050: el terreno del laboratorio
    public InfoBarco barco;           // solo en 2050: el barco de la ciudad ecológica
    public EdificioIxlelix ixlelix;   // solo en 2020: la barra de conciencia y sus hitos

    void ConstruirEdificios()
    {
        // Partículas: las que se reclaman con un clic en el área (interactuables) y las que solo vuelan
        var dineroReclamar = Particula("ParticulaDinero_Reclamar", true);
        var comidaReclamar = Particula("ParticulaComida_Reclamar", true);
        var potableReclamar = Particula("ParticulaPotable_Reclamar", true);
        var socialReclamar = Particula("ParticulaSocial_Reclamar", true);
        var temporitaReclamar = Particula("ParticulaTemporita_Reclamar", true);
        // These flying particles are shared: the clean and contaminated water prefabs are handed
        // to several buildings.
        var dinero = Particula("ParticulaDinero", false);
        var comida = Particula("ParticulaComida", false);
        var potable = Particula("ParticulaPotable", false);
        var limpia = Particula("ParticulaLimpia", false);
        var contaminada = Particula("ParticulaContaminada", false);
        var social = Particula("ParticulaSocial", false);

        // The third argument is the method that a click on the area calls; nameof keeps the string
        // in step with renames.
        fabrica = Edificio<Fabrica>("Fabrica", "Fabrica", nameof(Fabrica.AbrirFabrica));
        // One starting factory uses 150 water, adds 50 contaminated water and 150 money, and needs
        // 10 workers. The three starting plants at 10 workers each give TrabajadoresIniciales =
        // 30.
        fabrica.fabricasActuales = Balance.FabricasIniciales;
        fabrica.gastoFabricas_Agua = Balance.FabricaAgua;
        fabrica.aguaContaminadaGenerada = Balance.FabricaContaminada;
        fabrica.produceFabricas_Dinero = Balance.FabricaDinero;
        fabrica.trabajadoresNecesarias = Balance.FabricaTrabajadores;
        fabrica.particulaDinero = dineroReclamar; fabrica.particulaLimpia = limpia; fabrica.particulaContaminada = contaminada;
        // Finds the Animator that Edificio added to the sprite child.
        fabrica.spritePadreAnim = fabrica.edificioSprite.GetComponent<Animator>();
        // The factory's add and remove methods have their own names; the other buildings use
        // AgregarEdificio and DestruirEdificio.
        Botones(fabrica, "Fabrica", nameof(Fabrica.AgregarFabrica), nameof(Fabrica.DestruirFabrica), nameof(Fabrica.CerrarFabrica));

        granja = Edificio<Granja>("Granja", "Granja", nameof(Granja.AbrirGranja));
        granja.granjaActuales = Balance.GranjasIniciales;
        granja.gastoGranja_Agua = Balance.GranjaAgua;
        granja.aguaContaminadaGenerada = Balance.GranjaContaminada;
        granja.produceGranja_Comida = Balance.GranjaComida;
        granja.trabajadoresNecesarias = Balance.GranjaTrabajadores;
        granja.particulaComida = comidaReclamar; granja.particulaLimpia = limpia; granja.particulaContaminada = contaminada;
        granja.spritePadreAnim = granja.edificioSprite.GetComponent<Animator>();
        Botones(granja, "Granja", nameof(Granja.AgregarEdificio), nameof(Granja.DestruirEdificio), nameof(Granja.CerrarGranja));

        potabilizadora = Edificio<Potabilizadora>("Potabilizadora", "Potabilizadora", nameof(Potabilizadora.AbrirPotabilizadora));
        potabilizadora.potabActuales = Balance.PotabIniciales;
        potabilizadora.gastoPotab_Agua = Balance.PotabAgua;
        potabilizadora.gastoPotab_Dinero = Balance.PotabDinero;
        potabilizadora.producePotab_AguaPotable = Balance.PotabPotable;
        potabilizadora.trabajadoresNecesarias = Balance.PotabTrabajadores;
        potabilizadora.particulaPotable = potableReclamar; potabilizadora.particulaLimpia = limpia; potabilizadora.particulaDinero = dinero;
        potabilizadora.spritePadreAnim = potabilizadora.edificioSprite.GetComponent<Animator>();
        Botones(potabilizadora, "Potabilizadora", nameof(Potabilizadora.AgregarEdificio), nameof(Potabilizadora.DestruirEdificio), nameof(Potabilizadora.CerrarPotabilizadora));

        // The settlements have no add or remove buttons, only one that jumps to the houses and one
        // that closes.
        asentamientos = Edificio<Asentaminetos>("Asentamientos", "Asentamientos", nameof(Asentaminetos.Abrir));
        asentamientos.divisorCosnumo = Balance.AsentamientoSinHogar;
        asentamientos.consumoLimpia = Balance.AsentamientoAgua;
        asentamientos.produccionContaminada = Balance.AsentamientoContaminada;
        // This is a world-space TextMeshPro under the area. Textos matches only TextMeshProUGUI
        // and Text exactly, so it would never create this text.
        asentamientos.cantidadText = Objeto<TextMeshPro>("Asentamientos_Cantidad", asentamientos.transform);
        asentamientos.particulaLimpia = limpia; asentamientos.particulaContaminada = contaminada; asentamientos.particulaSocial = social;
        asentamientos.spritePadreAnim = asentamientos.edificioSprite.GetComponent<Animator>();
        Boton("Asentamientos_IrResidencias", asentamientos.ventanaEdificio.transform, asentamientos, nameof(Asentaminetos.IrResidencias));
        Boton("Asentamientos_Cerrar", asentamientos.ventanaEdificio.transform, asentamientos, nameof(Asentaminetos.Cerrar));

        casas = Edificio<Casas>("Casas", "Casas", nameof(Casas.AbrirCasas));
        casas.casasActuales = Balance.CasasIniciales;
        casas.gastoCasa_AguaPotable = Balance.CasaPotable;
        casas.gastoCasa_Comida = Balance.CasaComida;
        casas.aguaContaminadaGenerada = Balance.CasaContaminada;
        casas.sinHogarNecesario = Balance.CasaSinHogar;
        casas.poblacionMaximaAumentada_Casas = Balance.CasaPoblacionMaxima;
        casas.particulaSocialPositivo = socialReclamar; casas.particulaPotable = potable; casas.particulaComida = comida; casas.particulaContaminada = contaminada;
        casas.spritePadreAnim = casas.edificioSprite.GetComponent<Animator>();
        // La ciudad ecológica cambia el asentamiento por un parque
        casas.asentamiento1 = Objeto("Asentamiento1", asentamientos.transform);
        // Both objects are children of the settlements area, not of the houses; the park starts
        // hidden.
        casas.parque_Asentamientos = Objeto("Parque", asentamientos.transform, activo: false);
        Botones(casas, "Casas", nameof(Casas.AgregarEdificio), nameof(Casas.DestruirEdificio), nameof(Casas.CerrarCasa));
        // Leads from the houses window to the settlements window, mirroring IrResidencias.
        Boton("Casas_IrAsentamientos", casas.ventanaEdificio.transform, casas, nameof(Casas.IrAsentaminetos));

        laboratorio = Edificio<Laboratorio>("Laboratorio", "Laboratorio", nameof(Laboratorio.AbrirLaboratorio));
        laboratorio.labConstruido = es2020;   // en 2050 hay que comprar el terreno del basurero
        // With no labs at the start, TrabajadoresIniciales includes no lab workers.
        laboratorio.labActuales = Balance.LabsIniciales;
        laboratorio.gastolab = Balance.LabDinero;
        laboratorio.produccionTemporita = Balance.LabTemporita;
        laboratorio.produccionPuntos = Balance.LabPuntos;
        laboratorio.trabajadoresNecesarias = Balance.LabTrabajadores;
        laboratorio.cientificosNecesarios = Balance.LabCientificos;
        laboratorio.particulaRecurso = temporitaReclamar; laboratorio.particulaDinero = dinero;
        laboratorio.spritePadreAnim = laboratorio.edificioSprite.GetComponent<Animator>();
        var ventanaLab = laboratorio.ventanaEdificio.transform;
        Botones(laboratorio, "Laboratorio", nameof(Laboratorio.AgregarEdificio), nameof(Laboratorio.DestruirEdificio), nameof(Laboratorio.CerrarLaboratorio));
        laboratorio.botonViajeTemporal = Boton("Laboratorio_ViajeTemporal", ventanaLab, laboratorio, nameof(Laboratorio.ViajeTemporal));
        laboratorio.botonViajeTemporal.interactable = false;                // AbrirLaboratorio lo habilita con la temporita
        // The time-travel button is hidden in 2020; there the options menu carries the year
        // switch.
        laboratorio.botonViajeTemporal.gameObject.SetActive(!es2020);
        Boton("Laboratorio_Investigaciones", ventanaLab, laboratorio, nameof(Laboratorio.AbrirInvestigaciones));
        // The research window sits directly under canvas rather than inside the lab window, and
        // starts closed.
        laboratorio.ventanaInvestigacion = Objeto("Ventana_Investigaciones", canvas, activo: false);
        // A legacy UI Text; since it is already set, Textos leaves it alone.
        laboratorio.infoText = Objeto<Text>("Investigaciones_Info", laboratorio.ventanaInvestigacion.transform);
        Boton("Investigaciones_Cerrar", laboratorio.ventanaInvestigacion.transform, laboratorio, nameof(Laboratorio.CerrarInvestigaciones));

        // A null tag leaves the area untagged, because Objeto skips the tag when it is null.
        alcaldia = Edificio<Alcaldia>("Alcaldia", null, nameof(Alcaldia.AbrirVentana));
        var ventanaAlcaldia = alcaldia.ventanaEdificio.transform;
        // Unity runs Awake on an inactive object only when it first becomes active, so this runs
        // the first time the window opens.
        alcaldia.ventanaEdificio.AddComponent<AlcaldiaAwake>();
        // Only the first tab starts active, so the window opens on it.
        alcaldia.pestaña1 = Objeto("Pestana1", ventanaAlcaldia);
        alcaldia.pestaña2 = Objeto("Pestana2", ventanaAlcaldia, activo: false);
        alcaldia.pestaña3 = Objeto("Pestana3", ventanaAlcaldia, activo: false);
        alcaldia.tituloListaMejorasAplicadas = Texto("Alcaldia_TituloMejoras", alcaldia.pestaña2.transform);
        alcaldia.contentObject_Placas = Objeto("Placas", alcaldia.pestaña2.transform);
        alcaldia.placaMejoraComprada = Prefab("PlacaMejora", placa =>
        {
            Texto("Text_NombreMejora", placa.transform);
            Texto("Text_Descripcion", placa.transform);
            Objeto<Image>("IconoSprite", Objeto("Icono", placa.transform).transform);
        });
        // The buttons call "Boton1" to "Boton3" by string, so the Alcaldia must have public
        // methods with exactly these names.
        for (int i = 1; i <= 3; i++)
            Boton("Alcaldia_Pestana" + i, ventanaAlcaldia, alcaldia, "Boton" + i);
        Boton("Alcaldia_Cerrar", ventanaAlcaldia, alcaldia, nameof(Alcaldia.CerrarVentana));

        if (!es2020)
        {
            basurero = Edificio<Basureros>("Basurero", null, nameof(Basureros.AbrirVentana));
            basurero.cantidadCompra = Balance.BasureroCosto;
            // The dump and the lab reference each other: the dump points at the lab area as the
            // zone to build, and the lab keeps the dump object.
            basurero.zonaAContruir = laboratorio.gameObject;
            basurero.spriteRenderer = basurero.edificioSprite;
            laboratorio.basureroLab = basurero.gameObject;
            Boton("Basurero_Comprar", basurero.ventanaEdificio.transform, basurero, nameof(Basureros.Comprar));
            Boton("Basurero_Cerrar", basurero.ventanaEdificio.transform, basurero, nameof(Basureros.CerrarVentana));

            // The ship is a plain object in mundo, not built through Edificio, so it has no area
            // triggers, tag or building window.
            barco = Objeto<InfoBarco>("Barco", mundo);
            barco.aguaPotableNecesaria = Balance.BarcoPotable;
            barco.aguaNecesaria = Balance.BarcoAgua;
            barco.comidaNecesaria = Balance.BarcoComida;
            barco.dineroNecesario = Balance.BarcoDinero;
            // The needs holder is created active under canvas, while the finish button inside it
            // starts hidden.
            var infoBarco = Objeto("Barco_Info", canvas).transform;
            barco.necesidades_Text = Texto("Barco_Necesidades", infoBarco);
            barco.botonBarco = Boton("Barco_TerminarJuego", infoBarco, barco, nameof(InfoBarco.TerminarJuego)).gameObject;
            barco.botonBarco.SetActive(false);   // CheckRecursos lo muestra cuando la ciudad junta lo que pide
        }
        else
        {
            ixlelix = Edificio<EdificioIxlelix>("Ixlelix", null, nameof(EdificioIxlelix.AbrirEdificio));
            var ventanaIxlelix = ixlelix.ventanaEdificio.transform;
            // Both arrays have 7 slots, which the loop fills in order from 0 to 6.
            ixlelix.etapasCompletadas = new bool[7];
            ixlelix.checksEtapas = new GameObject[7];
            for (int i = 0; i < 7; i++)
            {
                var etapa = Objeto<Image>("Etapa" + i, ventanaIxlelix).gameObject;
                Objeto<Image>("Flecha", etapa.transform);
                // Only stage 1 gets a second arrow, so Etapa1 has both Flecha and Flecha2.
                if (i == 1) Objeto<Image>("Flecha2", etapa.transform);
                // The stored check is the stage image object itself.
                ixlelix.checksEtapas[i] = etapa;
            }
            Boton("Ixlelix_Cerrar", ventanaIxlelix, ixlelix, nameof(EdificioIxlelix.CerrarEdificio));
        }

        // One of basurero and ixlelix is always null for the chosen year. The ship is not an
        // Edificios, so it is filled separately.
        foreach (var e in new Edificios[] { fabrica, granja, potabilizadora, asentamientos, casas, laboratorio, alcaldia, basurero, ixlelix })
        {
            if (e == null) continue;
            // Textos runs first so the text fields are no longer null when Rellenar fills what is
            // still empty.
            Textos(e, e.ventanaEdificio.transform);
            Rellenar(e);
        }
        if (barco != null) Rellenar(barco);
    }

    /// <summary>
    /// In 2020, ui.ventanaCambiosCiudad is the VentanaHito child, so each milestone opens that
    /// child. In 2050 ixlelix is null and nothing is linked.
    /// </summary>
    void ConectarEdificios()
    {
        // Los hitos de Ixlelix muestran la ventana de cambios de la ciudad del HUD
        if (ixlelix != null) ixlelix.recompensaVentana = ui.ventanaCambiosCiudad;
    }

    // Un edificio: su área en el mundo (tag, clic que abre), su sprite animado y su ventana cerrada en el canvas.
    T Edificio<T>(string nombre, string tag, string abrir) where T : Edificios
    {
        // The area is a RectTransform object under mundo; its tag is what other code searches for.
        var area = Objeto("Area_" + nombre, mundo, tag);
        var e = area.AddComponent<T>();
        // This Animator is on the area itself, separate from the one added to the sprite child.
        e.animator = area.AddComponent<Animator>();
        AlHacerClic(area, e, abrir);
        // El puntero encima la resalta (el basurero con sus propios métodos).
        AlEvento(area, EventTriggerType.PointerEnter, e, e is Basureros ? nameof(Basureros.HighLight_Sprite) : nameof(Edificios.HighlightSprite));
        AlEvento(area, EventTriggerType.PointerExit, e, e is Basureros ? nameof(Basureros.Normal_Sprite) : nameof(Edificios.NormalSprite));
        // The sprite child, for example "Sprite_Fabrica", carries its own Animator, which the
        // callers store as spritePadreAnim.
        var sprite = Objeto<SpriteRenderer>("Sprite_" + nombre, area.transform);
        sprite.gameObject.AddComponent<Animator>();
        e.edificioSprite = sprite;
        e.edificioActivo_Marca = Objeto<Animator>("MarcaActivo", area.transform, activo: false);
        e.contruccionIcono = Objeto("Construccion", area.transform, activo: false);
        // The window hangs from canvas, so canvas must be assigned before any building is built.
        e.ventanaEdificio = Objeto("Ventana_" + nombre, canvas, activo: false);
        return e;
    }

    // Los botones + y - de la ventana y el de cerrarla (Esc también la cierra).
    static void Botones(Edificios e, string nombre, string agregar, string destruir, string cerrar)
    {
        // Names follow the pattern nombre plus a suffix; for example, "Fabrica" gives
        // Fabrica_Agregar, Fabrica_Destruir and Fabrica_Cerrar.
        var v = e.ventanaEdificio.transform;
        Boton(nombre + "_Agregar", v, e, agregar);
        Boton(nombre + "_Destruir", v, e, destruir);
        Boton(nombre + "_Cerrar", v, e, cerrar);
    }

    // Un texto de la ventana por cada campo de texto aún vacío del edificio, con el nombre del campo.
    static void Textos(Component c, Transform ventana)
    {
        // Covers public instance fields, inherited ones included. Each text is named after its
        // field: an empty TextMeshProUGUI field called X gets a child "X" in the window.
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            if ((f.FieldType == typeof(TextMeshProUGUI) || f.FieldType == typeof(Text)) && f.GetValue(c) == null)
                f.SetValue(c, f.FieldType == typeof(Text) ? Objeto<Text>(f.Name, ventana) : Texto(f.Name, ventana));
    }

    // Una partícula de recurso: vuela del edificio al icono del HUD (o al revés); la interactuable espera el clic.
    static GameObject Particula(string nombre, bool interactuable) => Prefab(nombre, go =>
    {
        var p = go.AddComponent<ParticulaRecurso>();
        p.interactuable = interactuable;
        // Each flight spends 0.3 seconds on its intro and 0.4 seconds on its path, eased by a
        // linear curve from 0 to 1. The SpriteRenderer is created without a sprite.
        p.duracionIntro = 0.3f;
        p.duracionTrayectoria = 0.4f;
        p.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        p.sp = go.AddComponent<SpriteRenderer>();
    });
}
