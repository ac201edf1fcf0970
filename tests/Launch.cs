// Test helper: a fresh "process" of the game for each test, driven through example's Driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Launch
{
    /// <summary>
    /// Each static field paired with a copy of the value it held before any test ran; null until
    /// the first Fresh.
    /// </summary>
    static List<KeyValuePair<FieldInfo, object>> statics;

    // The last launch's data folder.
    public static string DataDir;
    /// <summary>
    /// Cached so the server folder is copied only once per test process.
    /// </summary>
    static string serverUrl;

    // online: the catalog is served from Server(), or from the given server URL (e.g. Server() + "/v2").
    // net: what the activity reports at start, as the example's --net.
    public static void Fresh(bool online = false, string dataDir = null, string server = null, string net = null)
    {
        // The first launch takes the snapshot and later ones restore it, so every test starts from
        // the same static state.
        if (statics == null) Snapshot();
        else Restore();
        Host.Reset();
        // A new temporary folder unless one is passed in, which is how Again relaunches onto an
        // earlier launch's saved data.
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("jigsaw").FullName;
        Application.persistentDataPath = DataDir;
        // A null server URL starts the game offline.
        Driver.Start(DataDir, online ? server ?? Server() : null, net: net);
    }

    public static void Again(string dataDir, bool online = false, string server = null) { Fresh(online, dataDir, server); }

    // Copies stubs/server to a temp folder, its catalog's http://127.0.0.1:8000 links turned into file:// ones.
    public static string Server() { return serverUrl ?? (serverUrl = CopyServer()); }

    static string CopyServer([CallerFilePath] string here = "")
    {
        // The caller path is this file, so two GetDirectoryName calls reach the folder above
        // tests, where stubs/server is found.
        string src = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(here)), "stubs", "server"), dst = Directory.CreateTempSubdirectory("jigsaw-server").FullName;
        string url = new Uri(dst).AbsoluteUri;
        foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dst, Path.GetRelativePath(src, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            // Only JSON files have their links rewritten to the copy's file URL; other files are
            // copied unchanged.
            if (f.EndsWith(".json")) File.WriteAllText(to, File.ReadAllText(f).Replace("http://127.0.0.1:8000", url));
            else File.Copy(f, to);
        }
        return url;
    }

    static IEnumerable<FieldInfo> Fields()
    {
        foreach (Assembly a in new[] { typeof(Komunikacija).Assembly, typeof(Host).Assembly, typeof(Driver).Assembly })
            foreach (Type t in a.GetTypes())
            {
                // Open generic types are skipped because their static fields can't be read.
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) yield return f;
            }
    }

    // Runs every class constructor before any game code, then keeps each static field's value.
    static void Snapshot()
    {
        foreach (FieldInfo f in Fields())
            try { RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle); } catch (Exception) { }
        statics = new List<KeyValuePair<FieldInfo, object>>();
        foreach (FieldInfo f in Fields())
        {
            object v;
            // A field that can't be read is left out and is never restored.
            try { v = f.GetValue(null); } catch (Exception) { continue; }
            statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(v)));
        }
    }

    static void Restore()
    {
        foreach (var s in statics)
        {
            FieldInfo f = s.Key;
            // Writable fields get a fresh copy on each restore, so a test changing the collection
            // never alters the saved value.
            if (!f.IsInitOnly) { f.SetValue(null, Copy(s.Value)); continue; }
            // Readonly fields are not reassigned; a collection they hold is refilled in place, and
            // any other value keeps its current state.
            object v = f.GetValue(null);
            if (v is IList && !(v is Array)) { ((IList)v).Clear(); foreach (object o in (IList)s.Value) ((IList)v).Add(o); }
            else if (v is IDictionary) { ((IDictionary)v).Clear(); foreach (DictionaryEntry e in (IDictionary)s.Value) ((IDictionary)v).Add(e.Key, e.Value); }
            else if (v is Array) Array.Copy((Array)s.Value, (Array)v, ((Array)v).Length);
        }
    }

    static object Copy(object v)
    {
        // Clone is shallow: elements are shared, not copied.
        if (v is Array) return ((Array)v).Clone();
        if (v is IList || v is IDictionary)
        {
            Type t = v.GetType();
            // Without a parameterless constructor the same instance is returned, so the snapshot
            // and the field share one collection.
            if (t.GetConstructor(Type.EmptyTypes) == null) return v;
            object c = Activator.CreateInstance(t);
            if (v is IList) foreach (object o in (IList)v) ((IList)c).Add(o);
            else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)c).Add(e.Key, e.Value);
            return c;
        }
        return v;
    }
}
