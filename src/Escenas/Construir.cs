using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

// Lo que en Unity guardan los archivos de escena: las escenas se construyen en código con estas piezas.
public static class Construir
{
    // Un objeto de la escena (con RectTransform, como los de la UI), bajo su padre y con su tag.
    public static GameObject Objeto(string nombre, Transform padre = null, string tag = null, bool activo = true)
    {
        var go = new GameObject(nombre, typeof(RectTransform));
        if (padre != null) go.transform.SetParent(padre, false);
        if (tag != null) go.tag = tag;
        go.SetActive(activo);
        return go;
    }

    public static T Objeto<T>(string nombre, Transform padre = null, string tag = null, bool activo = true) where T : Component
        => Objeto(nombre, padre, tag, activo).AddComponent<T>();

    public static TextMeshProUGUI Texto(string nombre, Transform padre, string texto = "")
    {
        var t = Objeto<TextMeshProUGUI>(nombre, padre);
        t.text = texto;
        return t;
    }

    // Un botón cableado al método público que llama en Unity (con su argumento, si lo lleva).
    public static Button Boton(string nombre, Transform padre, UnityEngine.Object destino, string metodo, object argumento = null)
    {
        var b = Objeto<Button>(nombre, padre);
        if (destino != null) b.onClick.AddPersistentListener(destino, metodo, argumento);
        return b;
    }

    // El EventTrigger de un objeto del mundo: su clic (PointerClick) llama a ese método.
    public static void AlHacerClic(GameObject go, UnityEngine.Object destino, string metodo)
        => AlEvento(go, EventTriggerType.PointerClick, destino, metodo);

    // Una entrada más del EventTrigger del objeto (el puntero entra, sale o hace clic).
    public static void AlEvento(GameObject go, EventTriggerType evento, UnityEngine.Object destino, string metodo)
    {
        var entrada = new EventTrigger.Entry { eventID = evento };
        entrada.callback.AddPersistentListener(destino, metodo);
        (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entrada);
    }

    // Un prefab: fuera de la escena, dormido, solo para Instantiate.
    public static GameObject Prefab(string nombre, Action<GameObject> hijos = null)
    {
        using (EngineLoop.BuildingAssets())
        {
            var go = new GameObject(nombre, typeof(RectTransform));
            hijos?.Invoke(go);
            return go;
        }
    }

    // Un clip de animación del que el juego espera el final: su duración y el método que llama su evento.
    // Con alActivarse, es el estado por defecto: se reproduce cada vez que el objeto se activa.
    public static Animator Animacion(GameObject go, string estado, float duracion, string eventoFinal = null, bool alActivarse = false)
    {
        var anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        anim.DeclareClip(estado, duracion, eventoFinal, alActivarse);
        return anim;
    }

    // Arte que falta: cada referencia vacía que solo se muestra, oculta o escribe recibe un marcador en blanco
    // (objetos inactivos, componentes del motor, sprites y sonidos), bajo el objeto "Marcadores" de la escena.
    public static void Rellenar(params Component[] componentes)
    {
        foreach (var c in componentes)
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    var valor = f.GetValue(c);
                    if (valor == null || (valor is UnityEngine.Object o && !o)) f.SetValue(c, Marcador(f.FieldType, f.Name));
                    else if (valor is Array arr && arr.Length > 0)
                        for (int i = 0; i < arr.Length; i++)
                            if (arr.GetValue(i) == null) arr.SetValue(Marcador(f.FieldType.GetElementType(), f.Name + i), i);
                }
    }

    static Transform marcadores;
    static object Marcador(Type tipo, string nombre)
    {
        if (tipo == typeof(Sprite)) return new Sprite(nombre);
        if (tipo == typeof(AudioClip)) return new AudioClip(nombre, 1f);
        if (tipo == typeof(Texture2D)) return new Texture2D(nombre);
        bool delMotor = typeof(Component).IsAssignableFrom(tipo) && tipo.Assembly == typeof(GameObject).Assembly && !tipo.IsAbstract;
        if (tipo != typeof(GameObject) && !delMotor && tipo != typeof(TMP_Text)) return null;
        if (marcadores == null || !marcadores) marcadores = Objeto("Marcadores").transform;
        if (tipo == typeof(GameObject)) return Objeto(nombre, marcadores, activo: false);
        if (tipo == typeof(Transform) || tipo == typeof(RectTransform)) return Objeto(nombre, marcadores).transform;
        return Objeto(nombre, marcadores).AddComponent(tipo == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : tipo);
    }
}
