/*
 * Reports which dialog is open by checking the first child of each dialog root in a fixed order,
 * Buy, Internet, Quit, then Rate, and returning the first active one or null when none is.
 */
using UnityEngine;

public class DialogController : MonoBehaviour
{
    public Transform BuyDialog;
    public Transform QuitDialog;
    public Transform RateDialog;
    public Transform InternetDialog;

    public GameObject GetCurrentActiveDialog()
    {
        // If several dialogs are active at once, the earlier one in this order wins.
        if (BuyDialog.GetChild(0).gameObject.activeSelf)
        {
            return BuyDialog.GetChild(0).gameObject;
        }
        else if (InternetDialog.GetChild(0).gameObject.activeSelf)
        {
            return InternetDialog.GetChild(0).gameObject;
        }
        else if (QuitDialog.GetChild(0).gameObject.activeSelf)
        {
            return QuitDialog.GetChild(0).gameObject;
        }
        if (RateDialog.GetChild(0).gameObject.activeSelf)
        {
            return RateDialog.GetChild(0).gameObject;
        }
        else 
        {
            return null;
        }
    }
}
