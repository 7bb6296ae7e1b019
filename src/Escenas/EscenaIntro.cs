using UnityEngine;

public static class EscenaIntro
{
    public static void Construir() { }
}
