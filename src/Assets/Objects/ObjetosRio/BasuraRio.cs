/*
 * Shows one randomly chosen river trash object at a time and hands its Animator and SpriteRenderer
 * to the AutosAnimaciones component on the same GameObject. Awake caches that component before
 * OnEnable uses it, and ReactivarAnimacion repeats the choice before replaying the movement
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasuraRio : MonoBehaviour
{
    public GameObject[] objetosBasuras;
    public Animator anim;

    private AutosAnimaciones autosAnimaciones;

    private void Awake()
    {
        autosAnimaciones = gameObject.GetComponent<AutosAnimaciones>();

    }

    private void OnEnable()
    {
        SeleccionarObjeto();
    }
    

    // Update is called once per frame
    void Update()
    {
        
    }

    private IEnumerator ReactivarAnimcaionCorrutina()
    {
        // The integer overload makes the wait a whole number of seconds from 2 to 7, because the
        // upper bound is exclusive.
        float tiempoEnviarMasAutos = Random.Range(2, 8);
        yield return new WaitForSeconds(tiempoEnviarMasAutos);

        ReactivarAnimacion();

    }
    public void ReactivarAnimacion()
    {
        SeleccionarObjeto();
        anim.Play("MovimientoObjetoRio");

    }
    void SeleccionarObjeto()
    {
        foreach (var item in objetosBasuras)
        {
            item.SetActive(false);
        }

        // The exclusive upper bound keeps the index inside the array; an empty array throws here.
        int indiceRandom = Random.Range(0,objetosBasuras.Length);
        autosAnimaciones.anim = objetosBasuras[indiceRandom].GetComponent<Animator>();
        autosAnimaciones.sprite = objetosBasuras[indiceRandom].GetComponent<SpriteRenderer>();
        objetosBasuras[indiceRandom].SetActive(true);

    }

}
