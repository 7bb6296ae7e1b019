using UnityEngine;
using UnityEngine.UI;
using AirFishLab.ScrollingList;

//Boton de la tienda que lleva la lista circular hasta su cartel (StoreVentana.ConfigureLink)
public class ScrollItemLinkScript : MonoBehaviour
{
    private CircularScrollingList lista;
    private ListBox cartel;

    public void ConfigureItem(CircularScrollingList list, GameObject item)
    {
        lista = list;
        cartel = item.GetComponent<ListBox>();
        GetComponent<Button>().onClick.AddListener(SeleccionarCartel);
    }

    public void SeleccionarCartel()
    {
        lista.SelectContentID(cartel.contentID);
    }
}
