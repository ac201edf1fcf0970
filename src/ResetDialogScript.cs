/*
 * Reset confirmation: Yes calls KliknutoNaReset on the linked PodesiScenu and hides the dialog,
 * while No only hides it.
 */
using UnityEngine;


public class ResetDialogScript : MonoBehaviour {

    public PodesiScenu podesiScenuScript;
    

	public void ClickedOnYesButton()
    {
        podesiScenuScript.KliknutoNaReset();
        gameObject.SetActive(false);
    }

    public void ClickedOnNoButton()
    {
        gameObject.SetActive(false);
    }
}
