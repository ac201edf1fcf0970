using UnityEngine;
using ArabicSupport;

public class FixGUITextCS : MonoBehaviour
{

    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

    // Use this for initialization
    void Start()
    {
        // Runs once in Start, so later edits to the fields are not shown; needs a GUIText on the
        // same object.
        this.gameObject.GetComponent<GUIText>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
