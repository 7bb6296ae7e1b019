/*
 * Turns its own object off in two ways: on a left click seen in LateUpdate while desactivarClick
 * is set and Camara.movimientoCamara is true, or when SetActive_False is called.
 */
using UnityEngine;

public class AutoDesactivar : MonoBehaviour
{
    public bool desactivarClick;

    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void LateUpdate()
    {
        if (desactivarClick)
        {
            if (Camara.movimientoCamara)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetActive_False()
    {
        gameObject.SetActive(false);
    }

}
