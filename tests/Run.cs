/*
 * Runs the built example app under dotnet with a scripted stdin and returns its stdout, recording
 * the exit code. Each instance owns one temporary directory, shared by all its Start calls and
 * deleted on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Runs the example as a child process in a fresh working directory with a script of commands.
public class Run : IDisposable
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "cubetastic-" + Guid.NewGuid().ToString("N"));
	public int ExitCode;

	public Run() { Directory.CreateDirectory(Dir); }

	public string Start(string app, string script, params string[] env)
	{
		// Swaps tests/bin for example/bin in the test output path, so both builds need the same
		// folder layout.
		string exe = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("example", "bin")), "Cubetastic.Example.dll");
		ProcessStartInfo p = new ProcessStartInfo("dotnet", exe + " " + app)
		{
			WorkingDirectory = Dir,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		p.Environment["HOME"] = Dir;
		// env holds name/value pairs; an odd trailing name is ignored.
		for (int i = 0; i + 1 < env.Length; i += 2) p.Environment[env[i]] = env[i + 1];
		using (Process proc = Process.Start(p))
		{
			proc.StandardInput.Write(script.Replace("; ", "\n") + "\n");
			proc.StandardInput.Close();
			// Draining stderr asynchronously keeps the child from blocking on a full pipe while
			// stdout is read to the end.
			proc.ErrorDataReceived += (s, e) => { };
			proc.BeginErrorReadLine();
			string output = proc.StandardOutput.ReadToEnd();
			proc.WaitForExit();
			ExitCode = proc.ExitCode;
			return output;
		}
	}

	public string File(string name) { return Path.Combine(Dir, name); }

	public void Dispose() { try { Directory.Delete(Dir, true); } catch (IOException) { } }
}
