/*
 * Draws a glass of contaminated and normal water as two stacked fills with top markers. It stays
 * frozen until SetEnabled(true).
 */
using UnityEngine;

public class VasoAguaUI : MonoBehaviour
{
    private bool vasoHabilitado;
    public RectTransform barContainer;
    public RectTransform agua;
    public RectTransform aguaTop;
    public RectTransform contaminada;
    public RectTransform contaminadaTop;
    [Range(0, 1)] public float potableThreshold = 0.01f; //agua potable se termina
    [Range(0, 1)] public float potableEscala = 0.075f;

    public void SetEnabled(bool enabled)
    {
        vasoHabilitado = enabled;
    }

    public void Actualizar(float aguaContaminada, float aguaNormal)
    {
        if (!vasoHabilitado) return;

        //si el agua potable está por terminarse
        float potable = 1 - (aguaContaminada + aguaNormal);

        float alturaTarget = barContainer.sizeDelta.y;

        // The fill normally reaches 1 - potableEscala of the container, and grows toward full as
        // the potable fraction falls below potableThreshold. Example: threshold 0.01, scale 0.075,
        // potable 0.005 gives 0.9625. A 200-unit container then gives 192.5; contaminated 0.6 is
        // 115.5 high and total 0.995 about 191.5.
        float porcentajeBarra = 1 - potableEscala;
        if (potable < potableThreshold)
        {
            porcentajeBarra += potableEscala * (1 - (potable / potableThreshold));
        }

        float altura = alturaTarget * porcentajeBarra;

        float cAltura = altura * (aguaContaminada);
        float aAltura = altura * (aguaContaminada + aguaNormal);

        contaminada.sizeDelta = new Vector2(contaminada.sizeDelta.x, cAltura);
        agua.sizeDelta = new Vector2(agua.sizeDelta.x, aAltura);

        aguaTop.anchoredPosition = new Vector2(aguaTop.anchoredPosition.x, aAltura);
        contaminadaTop.anchoredPosition = new Vector2(contaminadaTop.anchoredPosition.x, cAltura);
    }
}
