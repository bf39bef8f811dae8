using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

// Runs the example as a user does: one process with its own data folder, commands on standard
// input, and what it prints read back, up to each dump of the screen.
public sealed class GameProcess : IDisposable {
	public readonly string dataPath;
	public readonly List<string> log = new List<string>();

	private readonly Process _process;
	private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
	private readonly StringBuilder _errors = new StringBuilder();

	public GameProcess(string dataPath = null, bool playAccount = true) {
		this.dataPath = dataPath ?? NewDataPath();

		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "HiLow.Example.dll") + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.WorkingDirectory = this.dataPath;
		info.Environment["HILOW_DATA"] = this.dataPath;
		if (!playAccount) {
			info.Environment["HILOW_NO_PLAY_ACCOUNT"] = "1";
		}

		_process = Process.Start(info);
		_process.OutputDataReceived += (sender, e) => {
			if (e.Data != null) {
				_lines.Add(e.Data);
			} else {
				_lines.CompleteAdding();
			}
		};
		_process.ErrorDataReceived += (sender, e) => {
			lock (_errors) {
				_errors.AppendLine(e.Data);
			}
		};
		_process.BeginOutputReadLine();
		_process.BeginErrorReadLine();
	}

	public static string NewDataPath() {
		string path = Path.Combine(Path.GetTempPath(), "hilow-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	public void Send(params string[] commands) {
		foreach (string command in commands) {
			_process.StandardInput.WriteLine(command);
		}
	}

	// Everything printed before the dump goes to the log.
	public Screen Dump() {
		Send("dump");
		string line;
		while ((line = Next()) != "== dump") {
			log.Add(line);
		}
		List<string> lines = new List<string>();
		while ((line = Next()) != "== end") {
			lines.Add(line);
		}
		return new Screen(lines);
	}

	public bool Logged(string text) {
		return log.Any(l => l.Contains(text));
	}

	public int CountLogged(string text) {
		return log.Count(l => l.Contains(text));
	}

	public void Tap(Screen.Node node) {
		Send(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", node.x, node.y));
	}

	// Ends the program as a user does, by closing its input, and keeps what it printed.
	public void Quit() {
		_process.StandardInput.Close();
		string line;
		while ((line = Next()) != null) {
			log.Add(line);
		}
		_process.WaitForExit();
	}

	// A saved value once the commands sent so far have run.
	public JToken Saved(string key) {
		Dump();
		JObject prefs = JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json")));
		return JToken.Parse((string)prefs[key]);
	}

	private string Next() {
		string line;
		if (_lines.TryTake(out line, TimeSpan.FromSeconds(60))) {
			return line;
		}
		if (_lines.IsCompleted) {
			_process.WaitForExit();
			if (_process.ExitCode != 0) {
				throw new Exception("the game stopped: " + _errors);
			}
			return null;
		}
		throw new TimeoutException("the game printed nothing for a minute: " + _errors);
	}

	public void Dispose() {
		if (!_process.HasExited) {
			_process.Kill();
		}
		_process.Dispose();
	}
}
