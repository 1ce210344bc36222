/*
 * Drives the main menu through scene loads by build index. Start reads the saved scene number,
 * enabling Continue only when a save exists. The buttons then load scenes 1 (new game), 0 (menu)
 * or 4 (credits), or quit.
 */
using System.Linq;
using UnityEngine;

public class Menu : MonoBehaviour
{
    int scenenum;
    [SerializeField] private UnityEngine.UI.Button buttonContinue;
     /// <summary>
     /// Only these scene indices count as a resumable save.
     /// </summary>
     private int[] scenes = {1, 2, 3};
    private void Start()
    {
         // GetInt returns 0 when the key is missing. 0 is not in scenes, so Continue stays off.
         scenenum = PlayerPrefs.GetInt("scenenum");
        if (scenes.Contains(scenenum)) 
        {
            buttonContinue.interactable = true;
        }
    }


    public void newgame() 
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
    
    public void continuegame() 
    {
        // Uses the value read in Start.
        UnityEngine.SceneManagement.SceneManager.LoadScene(scenenum);
    }

    public void exit() 
    {
        Application.Quit();
    }

    public void toMenu() 
    { 
    UnityEngine.SceneManagement.SceneManager.LoadScene(0);     
    }
    public void credits() 
    { 
    UnityEngine.SceneManagement.SceneManager.LoadScene(4);
    }

}
