/*
 * Fades a UI Image in by raising its alpha each frame while it is at most 1; Make runs as a
 * coroutine that the caller starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Darker : MonoBehaviour
{
    private Color darkness;
    [SerializeField] private float speeddark;
    /// <summary>
    /// Shows the object at once without fading.
    /// </summary>
    public void MakeI()
    {
        gameObject.SetActive(true);
    }
    public IEnumerator Make()
    {
        gameObject.SetActive(true);
        darkness = gameObject.GetComponent<Image>().color;
        while (darkness.a <= 1)
        {
            darkness.a += Time.deltaTime*speeddark;
            gameObject.GetComponent<Image>().color = darkness;
            yield return null; 
        }
    }
    
}
