/*
 * Each frame, checks whether this object's box collider is touching item1's while E is held. If
 * so, it plays the canvas's Dialogue1 and hides item1.
 */
using UnityEngine;

public class Interact1 : MonoBehaviour
{
    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject item1;

    private void Update()
    {
        if (GetComponent<BoxCollider2D>().IsTouching(item1.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E))
        {
            canvas.GetComponent<Dialogue1>().play();
            item1.SetActive(false);
        }

    }
}
