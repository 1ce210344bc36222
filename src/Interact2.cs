/*
 * Runs a fixed chain of interactions driven by the quest counter. Each frame, every block checks
 * this object's box collider against one scene object and matches one quest value. A match plays
 * the next line of the canvas's Dialogue2, raises quest by one, and hides or shows objects so that
 * the next target appears. Because each block needs its own quest value, steps can only happen in
 * order. Every field must be assigned, and each target needs a BoxCollider2D.
 */
using UnityEngine;

public class Interact2 : MonoBehaviour
{
    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject granddad;
    [SerializeField] private GameObject wallet;
    [SerializeField] private GameObject lilbro;
    [SerializeField] private GameObject thirdwag;
    [SerializeField] private GameObject tagger;
    [SerializeField] private GameObject fourthwag;
    [SerializeField] private GameObject fourthwagWall;
    [SerializeField] private GameObject oknoli;
    [SerializeField] private GameObject la;
    [SerializeField] private GameObject okno;

    /// <summary>
    /// Starts at 0 and only increases. It stops at 11, where the last okno block keeps replaying
    /// dialogue.
    /// </summary>
    private int quest;
    private void Update()
    {
        // The blocks are separate ifs, so all of them are checked in the same frame. A later block
        // can still match once the quest value has just changed.
        if (GetComponent<BoxCollider2D>().IsTouching(granddad.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 0)
        {
            quest = 1;
            canvas.GetComponent<Dialogue2>().play();
            granddad.SetActive(false);
            wallet.SetActive(true);
        }
        // The wallet is shown at step 0. Collecting it here hides the wallet and brings granddad
        // back for step 2.
        if (GetComponent<BoxCollider2D>().IsTouching(wallet.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 1)
        {
            quest = 2;
            canvas.GetComponent<Dialogue2>().play();
            wallet.SetActive(false);
            granddad.SetActive(true);
        }
        if (GetComponent<BoxCollider2D>().IsTouching(granddad.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 2)
        {
            quest = 3;
            canvas.GetComponent<Dialogue2>().play();
            granddad.SetActive(false);
            lilbro.SetActive(true);
        }
        if (GetComponent<BoxCollider2D>().IsTouching(lilbro.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 3)
        {
            quest = 4;
            canvas.GetComponent<Dialogue2>().play();
            lilbro.SetActive(false);
            thirdwag.SetActive(true);
        }
        // Unlike most steps, this needs no E key. Touching thirdwag while quest is 4 is enough.
        if (GetComponent<BoxCollider2D>().IsTouching(thirdwag.GetComponent<BoxCollider2D>()) && quest == 4)
        {
            quest = 5;
            canvas.GetComponent<Dialogue2>().play();
            thirdwag.SetActive(false);
            tagger.SetActive(true);
        }
        if (GetComponent<BoxCollider2D>().IsTouching(tagger.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 5)
        {
            quest = 6;
            canvas.GetComponent<Dialogue2>().play();
            // la becomes active here already, before step 8 uses it, and is set active again at
            // step 8.
            la.SetActive(true);
            tagger.SetActive(false);
            fourthwag.SetActive(true);
            fourthwagWall.SetActive(false);
        }
        // Like thirdwag, fourthwag advances on contact alone, without E.
        if (GetComponent<BoxCollider2D>().IsTouching(fourthwag.GetComponent<BoxCollider2D>()) && quest == 6)
        {
            quest = 7;
            canvas.GetComponent<Dialogue2>().play();
            fourthwag.SetActive(false);
            oknoli.SetActive(true);
        }
        if (GetComponent<BoxCollider2D>().IsTouching(oknoli.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 7)
        {
            quest = 8;
            canvas.GetComponent<Dialogue2>().play();
            oknoli.SetActive(false);
            la.SetActive(true);
        }
        // After this step only okno remains as a target. The next three steps all use it.
        if (GetComponent<BoxCollider2D>().IsTouching(la.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 8)
        {
            quest = 9;
            canvas.GetComponent<Dialogue2>().play();
            la.SetActive(false);
            okno.SetActive(true);
        }
        // okno stays active for steps 9 to 11, so else keeps them to one step a frame.
        if (GetComponent<BoxCollider2D>().IsTouching(okno.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 9)
        {
            quest = 10;
            canvas.GetComponent<Dialogue2>().play();
        }
        else if (GetComponent<BoxCollider2D>().IsTouching(okno.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 10)
        {
            quest = 11;
            canvas.GetComponent<Dialogue2>().play();
        }
        else if (GetComponent<BoxCollider2D>().IsTouching(okno.GetComponent<BoxCollider2D>()) && Input.GetKey(KeyCode.E) && quest == 11)
        {
            // quest is left at 11, so play is called on every frame that E is held while touching
            // okno.
            canvas.GetComponent<Dialogue2>().play();
        }
    }
}
