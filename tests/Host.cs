using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the built host as its own process, with a fresh prefs file and a script on standard input.
/// </summary>
public class Host
{
    public string Output;
    public string Errors;
    public Dictionary<string, string> Prefs = new Dictionary<string, string>();

    // Each `show` begins with its state line.
    public string[] Screens { get { return Output.Split("state ").Skip(1).Select(s => "state " + s).ToArray(); } }

    // prefs: "Key type value", e.g. "Coins int 250".
    public static Host Run(string script, params string[] prefs)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs.Select(p => string.Join("\t", p.Split(' ', 3))));
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(typeof(Program).Assembly.Location);
        start.ArgumentList.Add(file);
        using Process process = Process.Start(start);
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        Host host = new Host();
        var errors = process.StandardError.ReadToEndAsync();
        host.Output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        host.Errors = errors.Result;
        foreach (string line in File.ReadAllLines(file))
        {
            string[] part = line.Split('\t');
            host.Prefs[part[0]] = part[2];
        }
        File.Delete(file);
        if (process.ExitCode != 0) throw new Exception(host.Errors);
        return host;
    }

    public string Pref(string key) { return Prefs.TryGetValue(key, out string v) ? v : null; }
}
