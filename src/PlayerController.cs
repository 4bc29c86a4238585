using UnityEngine;
using UnityEngine.Windows;
using Mirror;
public class PlayerController : NetworkBehaviour
{
    public Rigidbody2D rb;
    public float speed = 5f;
    public Camera playerCam;
    public Animator animator;
    void Start()
    {
        // Indica si es el jugador local
        if (isLocalPlayer)
        {
            Debug.Log("Soy el jugador local");
        }
        else
        {
            Debug.Log("No soy el jugador local");
        }
    }
    /// <summary>
    /// Only the owning client reads input and sets velocity; other copies are left to whatever
    /// moves them.
    /// </summary>
    void FixedUpdate()
    {
        if (!isLocalPlayer) return;

        // Mira si ha habido inputs
        float move_x = UnityEngine.Input.GetAxis("Horizontal");
        float move_y = UnityEngine.Input.GetAxis("Vertical");

        // Propone un movimiento temporal a partir de los inputs
        Vector2 move = new Vector2(move_x, move_y) * speed;

        // Aplica el movimiento y cambia la animación a partir de él
        rb.linearVelocity = move;
        // Speed is the magnitude including the speed factor, so it ranges from 0 to about 7 with
        // diagonal input at the default 5.
        animator.SetFloat("Speed", move.magnitude);

        Debug.Log($"[LOCAL PLAYER] move = {move}");
    }
    /// <summary>
    /// Only the local player's camera is turned on, so each player sees from their own.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();  // Importante: llama al metodo original
        if (playerCam != null)
        {
            playerCam.gameObject.SetActive(true);  // Activar la cámara al principio
        }
    }
}
