/*
 * A plain class, not a component, holding a Rigidbody2D reference and speed 5.
 */
using UnityEngine;

public class PlayerMovement
{
    public Rigidbody2D rb;
    public float speed = 5f;
}
