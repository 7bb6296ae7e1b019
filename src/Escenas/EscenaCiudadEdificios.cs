using UnityEngine;

public partial class EscenaCiudad
{
    void ConstruirEdificios() { }
    void ConectarEdificios() { }
}
