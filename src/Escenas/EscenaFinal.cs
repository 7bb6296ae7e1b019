using UnityEngine;

public static class EscenaFinal
{
    public static void Construir() { }
}
