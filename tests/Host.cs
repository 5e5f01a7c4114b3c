using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Tests;

/// <summary>Runs the host as a user does: its own process and working directory, commands on standard input.</summary>
static class Host
{
    public static string NewDirectory() => Directory.CreateTempSubdirectory("host").FullName;

    public static string Run(params string[] commands)
    {
        var directory = NewDirectory();
        try { return RunIn(directory, commands); }
        finally { Directory.Delete(directory, true); }
    }

    public static string RunIn(string directory, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            WorkingDirectory = directory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardInputEncoding = new UTF8Encoding(false),
            StandardOutputEncoding = Encoding.UTF8,
        };
        using var host = Process.Start(start);
        host.StandardInput.Write(string.Join("\n", commands) + "\n");
        host.StandardInput.Close();
        var output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    /// <summary>What each `look` printed, with the log lines that follow it.</summary>
    public static string[] Screens(string output) => output.Split("== screen")[1..];
}
