// Stand-in for the ES2 save system, a paid add-on that can't be had: each value persists as a
// key=value line in one plain text file in the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public static class ES2
{
    public const string path = "save.txt";

    public static bool Exists(string key)
    {
        return Read().ContainsKey(key);
    }

    // Throws KeyNotFoundException for a key never saved.
    public static T Load<T>(string key)
    {
        return (T)Convert.ChangeType(Read()[key], typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Save<T>(T value, string key)
    {
        Dictionary<string, string> values = Read();
        values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
    }

    private static Dictionary<string, string> Read()
    {
        if (!File.Exists(path))
            return new Dictionary<string, string>();
        return File.ReadLines(path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
    }
}
