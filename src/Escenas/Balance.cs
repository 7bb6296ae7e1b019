// Las cifras del equilibrio del juego que se perdieron con los archivos de escena: aquí, en un solo sitio, unas
// sencillas que dejan funcionar las reglas (agua por encima de la alerta de 3000 al empezar, opinión 50, costes que
// los primeros turnos pueden pagar). Los constructores de escena las ponen en los campos del inspector.
public static class Balance
{
    // ---- Núcleo: recursos iniciales, turnos, HUD ----
    public const float InicioDinero = 2000, InicioComida = 1500;
    public const float InicioAguaPotable = 2000, InicioAguaLimpia = 8000, InicioAguaContaminada = 1500;   // limpia sobre la alerta de 3000
    public const float InicioPoblacion = 100, InicioOpinion = 50;   // temporita, puntos y conciencia empiezan en 0
    public const float CientificosIniciales2020 = 1;   // el primer laboratorio de 2020 (los hitos de Ixlelix dan más)

    // ---- Edificios: cifras de cada edificio (el consumo es negativo, como en el inspector) ----
    public const float FabricasIniciales = 1, FabricaAgua = -150, FabricaContaminada = 50, FabricaDinero = 150, FabricaTrabajadores = 10;
    public const float GranjasIniciales = 1, GranjaAgua = -100, GranjaContaminada = 30, GranjaComida = 100, GranjaTrabajadores = 10;
    public const float PotabIniciales = 1, PotabAgua = -100, PotabDinero = -30, PotabPotable = 100, PotabTrabajadores = 10;
    public const float CasasIniciales = 2, CasaPotable = -20, CasaComida = -20, CasaContaminada = 10, CasaSinHogar = 10, CasaPoblacionMaxima = 30;
    public const float AsentamientoSinHogar = 10, AsentamientoAgua = -30, AsentamientoContaminada = 20;
    public const float LabsIniciales = 0, LabDinero = -50, LabTemporita = 25, LabPuntos = 10, LabTrabajadores = 10, LabCientificos = 1;
    public const float BasureroCosto = 500;   // el terreno del laboratorio
    public const float BarcoPotable = 3000, BarcoAgua = 8000, BarcoComida = 2000, BarcoDinero = 3000;
    // Lo que el núcleo pone en Recursos para que cuadre con los edificios del inicio
    public const float TrabajadoresIniciales = FabricasIniciales * FabricaTrabajadores + GranjasIniciales * GranjaTrabajadores + PotabIniciales * PotabTrabajadores;
    public const float PoblacionMaximaInicial = CasasIniciales * CasaPoblacionMaxima;

    // ---- Sistemas: eventos, clima, tienda, mejoras ----
    public const int ProbabilidadEventos = 35;   // % de que aparezca un evento al pasar el turno (fuera del tutorial)
}
