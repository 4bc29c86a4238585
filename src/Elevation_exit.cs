using UnityEngine;

public class Elevation_exit : MonoBehaviour
{
    public Collider2D[] mountainColliders;
    public Collider2D[] bountrycolliders;
    /// <summary>
    /// Runs on entering the exit trigger, undoing what Elevation_Entry set.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag=="Player") // Si sale
        {
            //Activar las colisiones de la montaña
            foreach (Collider2D collider in mountainColliders)
            {
                collider.enabled = true;
            }
            // Desactivar las colisiones de los límites
            foreach (Collider2D collider in bountrycolliders)
            {
                collider.enabled = false;
            }
            // Se cambia el orden de pintado del sprite
            // Para que se pinte encima de las capas normales que quedan por debajo
            // del supuesto de cueva
            collision.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 9;
        }
    }
}
