/*
 * Fades this object's UI Image to fully transparent and then deactivates the object. make must be
 * started as a coroutine.
 */
using System.Collections;
using UnityEngine;

public class Lighter : MonoBehaviour
{
    Color lightness;
    [SerializeField] private float speedlight;
    public IEnumerator make()
    {
        lightness = GetComponent<UnityEngine.UI.Image>().color;
        while (lightness.a > 0)
        {
            // Alpha drops by speedlight per second. For example, with speedlight 2, an alpha of 1
            // reaches 0 after about half a second.
            lightness.a -= Time.deltaTime * speedlight;
            GetComponent<UnityEngine.UI.Image>().color = lightness;
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
