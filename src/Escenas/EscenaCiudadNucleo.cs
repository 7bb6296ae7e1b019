using UnityEngine;

public partial class EscenaCiudad
{
    void ConstruirNucleo() { }
    void ConectarNucleo() { }
}
