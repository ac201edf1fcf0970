/*
 * Turns left-mouse presses on the listed objects into a short squash-and-release scale animation,
 * then sends "PressButtonAction" with the pressed object's name to this GameObject. Start wraps
 * each entry of ListaDugmica in an mButton that records its starting scale. Each frame, Update
 * raycasts from the main camera on press and on release, matches the hit by transform name, and
 * calls btnDownAnim or btnUpAnim. It then steps every mButton through Animiranje so the lerp
 * advances. mButton holds the per-button state, and the order matters: a press only starts from an
 * idle button, and a release only reverses a press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GardeRo.UI
{
  

   public class AnimateButton : MonoBehaviour
   {
       
        public GameObject[] ListaDugmica;
        public AudioSource zvuk;
        /// <summary>
        /// Lerp duration in seconds handed to every mButton; PozoviAkciju also adds it to its 0.1 s
        /// wait.
        /// </summary>
        float vremeAnimacije = 0.03f;

        /// <summary>
        /// Filled in Start, one wrapper per ListaDugmica entry in the same order, so it stays empty
        /// until Start has run.
        /// </summary>
        List<mButton> ListaZaAnimaciju = new List<mButton>();

        /// <summary>
        /// When false, Update does nothing at all: no raycasts, no messages, and any running scale
        /// animation freezes because Animiranje is not called.
        /// </summary>
        public bool bEnableActions = true;

        void Start()
        {
            for (int i = 0; i < ListaDugmica.Length; i++)
            {
                ListaZaAnimaciju.Add(new mButton(ListaDugmica[i], vremeAnimacije));
            }

        }

        void Update()
        {
            if (bEnableActions)
            {
                #region Button Down

                if (Input.GetMouseButtonDown(0))
                {
                   
                    RaycastHit hit = new RaycastHit();
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    {

                        bool pogodjen = false;
                        for (int i = 0; i < ListaZaAnimaciju.Count; i++)
                        {
                            // Matching is by name, so every listed button sharing the hit object's
                            // name animates, and a collider on a differently named child does not
                            // match.
                            if (hit.transform.name == ListaZaAnimaciju[i].btn.transform.name)
                            {
                                ListaZaAnimaciju[i].btnDownAnim();
                                pogodjen = true;

                            }
                        }
                        // The action fires once a tap, 0.13 s after press-down, whether or not the
                        // release lands on the same object.
                        if (pogodjen)
                            StartCoroutine(PozoviAkciju(hit.transform.name));

                    }
                }
                #endregion
                #region Button Up

                // Release springs back every button, not only the one under the pointer, so a
                // press dragged off its button still returns to its start scale.
                if (Input.GetMouseButtonUp(0))
                {
                    {

                        for (int i = 0; i < ListaZaAnimaciju.Count; i++)
                        {
                            ListaZaAnimaciju[i].btnUpAnim();

                        }




                        RaycastHit hit = new RaycastHit();
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                        {

                          
                            for (int i = 0; i < ListaZaAnimaciju.Count; i++)
                            {
                                // A second raycast marks only the button under the release point
                                // with bSendMessage.
                                if (hit.transform.name == ListaZaAnimaciju[i].btn.transform.name)
                                {

                                    ListaZaAnimaciju[i].bSendMessage = true;
                                }
                            }
                        }




                    }

                }

                #endregion


                // Runs every frame for every button; idle buttons return at once because
                // bAnimFinish is true.
                for (int i = 0; i < ListaZaAnimaciju.Count; i++)
                {
                    ListaZaAnimaciju[i].Animiranje();
                }



            }
        }
        /// <summary>
        /// SendMessage reaches every MonoBehaviour on this GameObject that has a PressButtonAction
        /// method; with the default options Unity logs an error if none does.
        /// </summary>
        IEnumerator PozoviAkciju(string _ime)
        {
            yield return new WaitForSeconds(vremeAnimacije + 0.1f);
            this.gameObject.SendMessage("PressButtonAction", _ime);

        }
   }


    /// <summary>
    /// Plain class, not a component, holding one object's scale animation; it depends on
    /// AnimateButton calling Animiranje each frame.
    /// </summary>
    public class mButton
    {


        /// <summary>
        /// Captured once in the constructor; both directions are relative to it, so later outside
        /// scale changes are overwritten by the next animation.
        /// </summary>
        Vector3 startScale;

        Vector3 aFrom;
        Vector3 aTo;

        public GameObject btn;
        public Transform CONTENT;
        bool bAnimIn;
        /// <summary>
        /// bAnimFinish true means idle; bAnimIn true means the last started animation was a press
        /// that has not been released yet.
        /// </summary>
        bool bAnimFinish = true;

        public bool bSendMessage;

        float vremeAnimacije = 0.03f;
        float timeProgres;


#region Initialisation
        public mButton(GameObject _btn, float _animTime)
        {
            vremeAnimacije = _animTime;
            btn = _btn;
            CONTENT = btn.transform;
            startScale = CONTENT.localScale;
        }
        #endregion
        #region Button Down
        public void btnDownAnim()
        {
            Debug.Log(vremeAnimacije);

            // A press while any animation is still running, including the release lerp, is
            // ignored.
            if (bAnimFinish)
            {
                bAnimIn = true;
                bAnimFinish = false;
                timeProgres = 0;
                aFrom = startScale;
                // Narrows x and stretches y: a start scale of (1, 1, 1) targets about (0.909, 1.1,
                // 1).
                aTo = new Vector3(startScale.x / 1.1f, startScale.y * 1.1f, startScale.z);

            }

        }
        #endregion
        #region Button Up
        public void btnUpAnim()
        {
            // Only a press can be reversed, and the reverse starts from the current scale, so a
            // release mid-press lerps back from a partial squash.
            if (bAnimIn)
            {
                bAnimIn = false;
                bAnimFinish = false;
                timeProgres = 0;
                aTo = startScale;
                aFrom = CONTENT.localScale;


            }


        }
        #endregion


        #region Animiranje Do I Od
        public void Animiranje()
        {
            if (!bAnimFinish)
            {

                // Progress is normalised by duration: with 0.03 s and a 60 fps frame of about
                // 0.0167 s, it goes 0.56 then 1.11, so the animation ends in two frames.
                timeProgres += +Time.deltaTime / vremeAnimacije;
                // Vector3.Lerp clamps t to 1, so the overshooting last step lands exactly on aTo.
                CONTENT.localScale = Vector3.Lerp(aFrom, aTo, timeProgres);

                // The idle flag is set only after that frame's final scale has already been
                // applied.
                if (timeProgres > 1)
                {
                    bAnimFinish = true;

                }
            }
        }
        #endregion
    }
}
