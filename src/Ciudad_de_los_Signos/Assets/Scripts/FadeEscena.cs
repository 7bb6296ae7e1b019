/*
 * Plays the animator state CambioFade once tiempo seconds have passed after Start; CargarEscena
 * loads the scene whose build index is escenaCargar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeEscena : MonoBehaviour
{

    public int escenaCargar;

    public float tiempo;

    Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        yield return new WaitForSeconds(tiempo);
        anim.Play("CambioFade");
    }

    public void CargarEscena()
    {
        SceneManager.LoadScene(escenaCargar);
    }
}
