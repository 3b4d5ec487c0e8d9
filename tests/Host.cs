using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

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

    public string Pref(string key) { return Prefs.TryGetValue(key, out string v) ? v : null; }

    // prefs: "Key type value", e.g. "Coins int 250".
    public static string PrefsFile(string[] prefs)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs.Select(p => string.Join("\t", p.Split(' ', 3))));
        return file;
    }

    // An exception in a script is logged by the engine, as Unity does; here it fails the test.
    public static Host Finish(string file, string output, string errors)
    {
        if (errors.Contains("Error: ")) throw new Exception(errors);
        Host host = new Host { Output = output, Errors = errors };
        foreach (string line in File.ReadAllLines(file))
            host.Prefs[line.Split('\t')[0]] = line.Split('\t')[2];
        File.Delete(file);
        return host;
    }

    public static Host Run(string script, params string[] prefs)
    {
        string file = PrefsFile(prefs);
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(typeof(Program).Assembly.Location);
        start.ArgumentList.Add(file);
        using Process process = Process.Start(start);
        process.StandardInput.Write(script);
        process.StandardInput.Close();
        var errors = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0) throw new Exception(errors.Result);
        return Finish(file, output, errors.Result);
    }
}

/// <summary>
/// Runs the host inside the test, in a fresh load context so every static starts anew, for a test
/// that must set a stand-in's outcome by its own call first.
/// </summary>
public class InProcess : AssemblyLoadContext
{
    static readonly string Dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);

    InProcess() : base(true) { }

    protected override Assembly Load(AssemblyName name)
    {
        return name.Name == "Stubs" || name.Name == "Game" || name.Name == "Example" ? LoadFromAssemblyPath(Path.Combine(Dir, name.Name + ".dll")) : null;
    }

    // setField(type, field, value) sets a stand-in's static, e.g. IAPManager.testPurchasesSucceed.
    public static Host Run(string script, Action<Action<string, string, object>> setup, params string[] prefs)
    {
        InProcess context = new InProcess();
        string file = Host.PrefsFile(prefs);
        Assembly stubs = context.LoadFromAssemblyName(new AssemblyName("Stubs"));
        setup((type, name, value) =>
        {
            FieldInfo field = stubs.GetType(type).GetField(name);
            field.SetValue(null, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
        });
        StringWriter output = new StringWriter(), errors = new StringWriter();
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out, oldError = Console.Error;
        Console.SetIn(new StringReader(script));
        Console.SetOut(output);
        Console.SetError(errors);
        try
        {
            context.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Program").GetMethod("Main").Invoke(null, new object[] { new[] { file } });
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
            Console.SetError(oldError);
            context.Unload();
        }
        return Host.Finish(file, output.ToString(), errors.ToString());
    }
}
