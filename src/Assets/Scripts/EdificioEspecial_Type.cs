//Edificios especiales de la tienda: el nombre es el del objeto en "Edificios Especiales/" y la clave "edificio..." de PlayerPrefs
public enum EdificioEspecial_Type
{
    Estadio,
    Cohete,
    Cementerio,
    Estatua,
    ParqueDeDiversiones,
    Observatorio
}
