using UnityEngine;
using UnityEngine.UIElements;

public class Elevation_Entry : MonoBehaviour
{
    public Collider2D[] mountainColliders;
    public Collider2D[] bountrycolliders;
    /// <summary>
    /// Entering the ramp switches blocking from the mountain edges to the high-ground boundaries.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag=="Player") // Si entra
        {
            //Desactivar las colisiones de la montaña
            foreach (Collider2D collider in mountainColliders)
            {
                collider.enabled = false;
            }
            // Activar las colisiones de los límites
            foreach (Collider2D collider in bountrycolliders)
            {
                collider.enabled = true;
            }
            // Se cambia el orden de pintado del sprite
            // Para que no se pinte encima de las capas altas que quedan por encima
            // del supuesto de montaña
            collision.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 11;
        }
    }
}
