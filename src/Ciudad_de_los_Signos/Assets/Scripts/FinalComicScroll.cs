/*
 * Unlocks the cursor and, after a 0.7 second delay, scrolls the ScrollRect horizontally from 0 to
 * 1. Each step adds deltaTime/50, so a full scroll takes about 50 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinalComicScroll : MonoBehaviour
{
    public ScrollRect scrollR;
    float valor;
    bool movimiento;

    private void Start()
    {
        Invoke("ActivarMovimiento", 0.7f);
        Cursor.lockState = CursorLockMode.None;
    }

    void Update()
    {
        StartCoroutine(scroll());
    }
    void ActivarMovimiento() 
    {
        movimiento = true;
    }

    IEnumerator scroll()
    {

        yield return new WaitForEndOfFrame();

        if (movimiento)
        {
            valor += Time.deltaTime / 50;
            valor = Mathf.Clamp01(valor);
            scrollR.horizontalNormalizedPosition = valor;
        }

    }


}
