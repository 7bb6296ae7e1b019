using UnityEngine;

public partial class EscenaCiudad
{
    void ConstruirSistemas() { }
    void ConectarSistemas() { }
}
