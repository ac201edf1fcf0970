// The host loop's functions: starts the game, passes a person's taps, drags, keys and the activity's messages in.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Driver
{
    // net: what the activity reports at start; WIFI by default with a server, else NEMA.
    public static void Start(string dataDir, string serverUrl = null, int width = 720, int height = 1280, string net = null)
    {
        // Screen size and data path are set before any scene is registered or loaded, so the
        // builders and the scripts' Awake calls already see them.
        Screen.SetSize(width, height);
        Application.persistentDataPath = dataDir;
        if (serverUrl != null)
        {
            // Program trims the trailing '/' from the server root, so each appended path starts
            // with a single slash.
            Podesavanja.linkZaJson = serverUrl + "/slike.json";
            Podesavanja.requestUrl = serverUrl + "/flurry.json";
        }
        // An explicit net value always wins; with net null, a server gives "WIFI" and no server
        // gives "NEMA". GalleryPage.Build turns this into Podesavanja.ima_net on its first run.
        Android.Activity.NetStatus = net ?? (serverUrl != null ? "WIFI" : "NEMA");
        Host.RegisterScene("02. GalleryPage", GalleryPage.Build);
        Host.RegisterScene("03. GamePage", GamePage.Build);
        Host.RegisterScene("04. ShareScreen", ShareScreen.Build);
        // The scenes are registered before this load, so the name "02. GalleryPage" can be matched
        // to GalleryPage.Build.
        SceneManager.LoadScene("02. GalleryPage");
        Host.Frame();
        Host.Frame();
    }

    static GameObject Get(string name)
    {
        // GameObject.Find returns only active objects, so naming a hidden button or dialog throws
        // here; Program catches the ArgumentException and prints its message.
        GameObject g = GameObject.Find(name);
        if (g == null) throw new ArgumentException("no active object " + name);
        return g;
    }

    public static void Tap(string name)
    {
        Button b = Get(name).GetComponent<Button>();
        if (b == null) throw new ArgumentException(name + " has no Button");
        // A disabled or non-interactable button is skipped without error, but the frame still
        // runs.
        if (b.interactable && b.enabled)
        {
            // Handler exceptions are logged with the object's name rather than rethrown, so a
            // failing handler does not end the command loop.
            try { b.onClick.Invoke(); }
            catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " (at " + name + " onClick)"); }
        }
        Host.Frame();
    }

    public static void Drag(string name, float x, float y)
    {
        Transform t = Get(name).transform;
        Camera cam = Camera.main;
        Vector3 from = cam.WorldToScreenPoint(t.position);
        // The target keeps the object's own z, so only x and y move; Camera.main relies on the
        // "MainCamera" tag that Kamera sets.
        Vector3 to = cam.WorldToScreenPoint(new Vector3(x, y, t.position.z));
        Input.SetMouse(from, true);
        Host.Frame();
        // The press is followed by five moves at 20%, 40%, 60%, 80% and 100% of the way, then a
        // release at the target: seven frames in all.
        for (int i = 1; i <= 5; i++)
        {
            Input.SetMouse(Vector3.Lerp(from, to, i / 5f), true);
            Host.Frame();
        }
        Input.SetMouse(to, false);
        Host.Frame();
    }

    public static void Key(string name)
    {
        // The parse ignores case, so "escape" gives KeyCode.Escape; an unknown name throws an
        // ArgumentException, which Program reports.
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        Host.Frame();
    }

    public static void HostMessage(string method, string arg)
    {
        // When no Komunikacija exists, the message is addressed to "Komunikacija", the name
        // GalleryPage gives that object.
        Host.QueueMessage(Komunikacija._instance != null ? Komunikacija._instance.name : "Komunikacija", method, arg);
        Host.Frame();
    }

    public static void Wait(float seconds) { Host.Run(seconds); }

    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Only parentless transforms start a walk; each one's subtree is printed by the recursive
        // overload.
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
            Show(g.transform, 0, sb);
        return sb.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object is skipped together with all of its children.
        if (!t.gameObject.activeInHierarchy) return;
        sb.Append(' ', depth * 2).Append(t.name);
        Text text = t.GetComponent<Text>();
        // Newlines are escaped so each object stays on one output line.
        if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        Image image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        if (sr != null && sr.enabled && sr.sprite != null) sb.Append(" [").Append(sr.sprite.name).Append(']');
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, sb);
    }
}
