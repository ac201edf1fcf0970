/*
 * While this panel is enabled, it checks Podesavanja.isOnline once a second, starting one second
 * after enable, and deactivates itself once online. Try Again shows the loader, then restores the
 * text and connect button. Connect plays the click sound and calls GoToSettings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InternetDialogFirtsTime : MonoBehaviour
{
    public GameObject loader;
    public GameObject noInternetText;
    public GameObject tryAgainButton;
    public GameObject connectButton;

    private void OnEnable()
    {
        SetButtonAndLoaderStatus(true);
        // OnDisable cancels this repeating invoke, so each enable runs exactly one.
        InvokeRepeating("CheckIfIsConnected", 1, 1);
    }

    private void OnDisable()
    {
        CancelInvoke("CheckIfIsConnected");
    }

    public void ClickedOnTryAgainButton()
    {
        StartCoroutine("UpaliLoader");
    }

    public void ClickedOnConnectButton()
    {
        PodesiScenu.instanca.audioSrc.PlaySoundEfect(PodesiScenu.instanca.mEffect);
        PodesiScenu.instanca.communication.GoToSettings();
    }

    /// <summary>
    /// Shows the loader for 3 seconds, then the text and connect button again.
    /// </summary>
    private IEnumerator UpaliLoader()
    {
        SetButtonAndLoaderStatus(false);
        yield return new WaitForSeconds(3);
        SetButtonAndLoaderStatus(true);

    }

    private void CheckIfIsConnected()
    {
        if(Podesavanja.isOnline())
        {
            // Deactivating runs OnDisable, which cancels the polling, and also stops a running
            // UpaliLoader coroutine.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// true shows the text and connect button and hides the loader and try-again button; false
    /// flips all four.
    /// </summary>
    private void SetButtonAndLoaderStatus(bool status)
    {
        loader.SetActive(!status);
        noInternetText.SetActive(status);
        tryAgainButton.SetActive(!status);
        connectButton.SetActive(status);
    }
}
