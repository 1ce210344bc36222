/*
 * Moves the character horizontally from the Horizontal input axis and plays a walk or idle
 * animation that matches the direction.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    public float speed = 5f;
    private Rigidbody2D m_Rigidbody;
    private Animator animator;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        // Keeps collisions from rotating the body.
        m_Rigidbody.freezeRotation = true;
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // GetAxis gives a value from -1 to 1.
        float hMove = Input.GetAxis("Horizontal");

        if (hMove > 0)
        {
            animator.Play("LinaWalkingRight");
        }   
        else if (hMove < 0)
        {
            animator.Play("LinaWalkingLeft");
        }
        else
        {
            animator.Play("LinaIdle");
        }

        // Moves the transform directly. For example, hMove 1 with speed 5 at 0.02 s per frame
        // moves 0.1 units.
        transform.Translate(new Vector2(hMove, 0) * speed * Time.deltaTime);

    }
}
