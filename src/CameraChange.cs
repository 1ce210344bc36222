/*
 * Hands the view to camera1 while this object's box collider touches the player's. The main camera
 * and its audio listener are switched off, camera1 and its listener on, and leftc moved to
 * camera1's horizontal position.
 */
using UnityEngine;

public class CameraChange : MonoBehaviour
{
    [SerializeField] private Camera camera1;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject leftc;
    private void Update()
    {


        if (this.GetComponent<BoxCollider2D>().IsTouching(player.GetComponent<BoxCollider2D>()))
        {
            // Camera.main only returns an enabled camera tagged MainCamera, so it can be null
            // here.
            if (Camera.main != null)
            {
                Camera.main.GetComponent<AudioListener>().enabled = false;
                Camera.main.enabled = false; 
               
            }
            camera1.enabled = true;
            camera1.GetComponent<AudioListener>().enabled = true;

            // Only x follows camera1; leftc keeps its own y.
            leftc.transform.position = new Vector2(camera1.transform.position.x, leftc.transform.position.y);
        }
    }

}
