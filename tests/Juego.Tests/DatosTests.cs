/*
 * Checks that every language key the game reads exists under both "en" and "es" in languages.json.
 * Keys are taken from literal keysJSON["..."] uses in the sources, from the key families built at
 * run time, and from the event definitions in Resources/eventos.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Los textos que el código lee están en los dos idiomas, también los de las definiciones de eventos.
public class DatosTests
{
    static readonly JSONNode idiomas = JSONNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "languages.json")));

    /// <summary>
    /// Walks up from the test output folder until it finds src/Juego.csproj; the source scan starts
    /// from that folder.
    /// </summary>
    static string Raiz()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "src", "Juego.csproj"))) dir = dir.Parent;
        return dir.FullName;
    }

    static void EnAmbos(string clave)
    {
        Assert.True(idiomas["en"].HasKey(clave), "falta en inglés: " + clave);
        Assert.True(idiomas["es"].HasKey(clave), "falta en español: " + clave);
    }

    [Fact]
    public void CadaClaveQueLeeElCodigoEstaEnLosDosIdiomas()
    {
        // The regex only catches literal keys. Keys built from numbers are covered by the loops
        // below: dialogo0p1 to dialogo11p1, and mejora0 to mejora14, each with three suffixes.
        var claves = Directory.GetFiles(Path.Combine(Raiz(), "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"keysJSON\[""([^""]+)""\]").Select(m => m.Groups[1].Value))
            .Distinct().ToList();
        Assert.NotEmpty(claves);
        claves.ForEach(EnAmbos);
        for (int n = 0; n <= 11; n++) EnAmbos("dialogo" + n + "p1");
        for (int n = 0; n <= 14; n++) foreach (var parte in new[] { "Titulo", "Desc", "_Log_Desc" }) EnAmbos("mejora" + n + parte);
    }

    [Fact]
    public void LosTextosDeLosEventosEstanEnLosDosIdiomas()
    {
        var definicion = ScriptableObject.CreateInstance<DefinicionEventos>();
        JsonUtility.FromJsonOverwrite(((TextAsset)Resources.Load("eventos")).text, definicion);
        Assert.NotEmpty(definicion.eventos);
        foreach (var evento in definicion.eventos)
        {
            EnAmbos(evento.nombre);
            EnAmbos(evento.descripcion);
            Assert.NotEmpty(evento.opciones);
            evento.parametros.SelectMany(p => p.strings).ToList().ForEach(EnAmbos);
            foreach (var opcion in evento.opciones)
            {
                EnAmbos(opcion.descripcion);
                // Only string values of Otra variables are treated as language keys; the other
                // variables hold plain values.
                opcion.variables.Where(v => v.valorTipo == ValorTipo.String && v.tipo == VariableTipo.Otra).Select(v => v.valorStr).ToList().ForEach(EnAmbos);
            }
        }
    }
}
