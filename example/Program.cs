// The host loop: starts the game and reads a person's commands, one a line.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        // Without --data, the data folder is "data" under the current directory.
        string server = null, net = null, data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        int width = 720, height = 1280;
        // Arguments are read in pairs, and the i + 1 < args.Length test ignores a trailing flag
        // that has no value.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server") server = args[i + 1].TrimEnd('/');
            else if (args[i] == "--net") net = args[i + 1];
            else if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--screen")
            {
                // "1080x1920" gives 1080 by 1920; a value with no 'x' throws here, before the try
                // block, so the program ends with that exception.
                string[] wh = args[i + 1].Split('x');
                width = int.Parse(wh[0]);
                height = int.Parse(wh[1]);
            }
            else { Console.Error.WriteLine("usage: [--server URL] [--net STATUS] [--data DIR] [--screen WxH]"); return 1; }
        }
        Driver.Start(data, server, width, height, net);
        string line;
        // The loop reads until end of input, which ends the program with code 0 just as "quit"
        // does.
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            try
            {
                switch (w[0])
                {
                    // A missing argument throws IndexOutOfRangeException, which is caught below
                    // and printed after "? ".
                    case "tap": Driver.Tap(w[1]); break;
                    case "drag": Driver.Drag(w[1], F(w[2]), F(w[3])); break;
                    case "key": Driver.Key(w[1]); break;
                    // The remaining words are rejoined with single spaces, so "host M a  b" passes
                    // "a b" as the argument.
                    case "host": Driver.HostMessage(w[1], w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : ""); break;
                    case "wait": Driver.Wait(F(w[1])); break;
                    case "show": Console.Write(Driver.Show()); break;
                    case "quit": return 0;
                    default: Console.WriteLine("commands: tap NAME, drag NAME X Y, key NAME, host METHOD [ARG], wait SECONDS, show, quit"); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// InvariantCulture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
