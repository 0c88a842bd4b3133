using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using BackendServer;
using UnityEngine.Headless;
using Xunit;

// The engine stand-in and the app keep global static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts every test on a clean machine: new PlayerPrefs, caches and files, no live objects, the
/// app's statics as in a new process; and, for tests through the scene, the backend stand-in and
/// the scene the player builds.
/// </summary>
public static class TestSupport
{
	/// <summary>Runs a command the user types; a wrong path or a failed command fails the test.</summary>
	public static string Do(string command)
	{
		string output = HeadlessPlayer.Execute(command);
		Assert.DoesNotContain("no object", output);
		Assert.DoesNotContain("ambiguous path", output);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	private static IDisposable _server;
	private static bool _serverTried;
	private static string _serverData;
	private static string _dataPath;
	private static List<KeyValuePair<FieldInfo, object>> _initialStatics;
	private static List<object[]> _initialItems = new List<object[]>();

	public static void FreshEngine()
	{
		// The service-config host is reached through the backend stand-in, as the README's
		// http_proxy does for the player.
		HttpClient.DefaultProxy = new WebProxy("http://localhost:8090");

		if (_dataPath == null)
		{
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteDataPath();
		}
		DeleteDataPath();
		_dataPath = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
		Engine.DataPath = _dataPath;
		Engine.Reset();
		ResetStatics(typeof(FormLogin).Assembly);
	}

	/// <summary>
	/// serverData: a data folder for the backend stand-in instead of its own (the backend is then
	/// restarted on it, and on its own data again by the next call without one).
	/// </summary>
	public static void StartScene(string serverData = null)
	{
		FreshEngine();
		StartServer(serverData);
		Scene.Build();
		HeadlessPlayer.Settle();
	}

	/// <summary>
	/// The app quits and starts again on the same device: PlayerPrefs (saved on quit, as Unity
	/// does) and files stay.
	/// </summary>
	public static void RestartApp()
	{
		UnityEngine.PlayerPrefs.Save();
		Engine.Reset();
		ResetStatics(typeof(FormLogin).Assembly);
		Scene.Build();
		HeadlessPlayer.Settle();
	}

	public static void StartServer(string serverData = null)
	{
		if (_serverTried && serverData == _serverData)
		{
			return;
		}
		_serverTried = true;
		_serverData = serverData;
		try
		{
			RestartServer();
		}
		catch (InvalidOperationException) when (serverData == null)
		{
			// A backend stand-in started by hand already serves the port with its own data.
		}
	}

	/// <summary>
	/// Restarts the backend stand-in the tests started: the session tokens it issued are forgotten.
	/// </summary>
	public static void RestartServer()
	{
		_server?.Dispose();
		_server = null;
		try
		{
			_server = Backend.Start(8090, _serverData);
		}
		catch (System.Net.Sockets.SocketException e)
		{
			throw new InvalidOperationException("Port 8090 is taken, e.g. by a backend stand-in started by hand; this test needs the tests' own.", e);
		}
	}

	private static void DeleteDataPath()
	{
		if (_dataPath != null && Directory.Exists(_dataPath))
		{
			Directory.Delete(_dataPath, true);
		}
	}

	/// <summary>
	/// A Unity process starts with the app's statics at their initial values; Engine.Reset cannot
	/// give that back (Downloader's queue flags and lists, HttpRequest's container, singletons), so
	/// the first call notes every writable static field and later calls put those values back,
	/// emptying the collections among them.
	/// </summary>
	private static void ResetStatics(Assembly assembly)
	{
		if (_initialStatics == null)
		{
			_initialStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						object value = field.GetValue(null);
						_initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, value));
						// What a static constructor put in a collection (ShaderMapping's table) is
						// part of the initial state too.
						_initialItems.Add(value is IDictionary table ? table.Keys.Cast<object>().Select(key => (object)new DictionaryEntry(key, table[key])).ToArray()
							: value is IEnumerable items && !(value is string) ? items.Cast<object>().ToArray() : null);
					}
				}
			}
			return;
		}

		for (int i = 0; i < _initialStatics.Count; i++)
		{
			KeyValuePair<FieldInfo, object> initial = _initialStatics[i];
			initial.Key.SetValue(null, initial.Value);
			MethodInfo clear = initial.Value is IEnumerable && !(initial.Value is string) ? initial.Value.GetType().GetMethod("Clear", Type.EmptyTypes) : null;
			if (clear != null)
			{
				clear.Invoke(initial.Value, null);
				foreach (object item in _initialItems[i])
				{
					if (initial.Value is IDictionary table)
					{
						table.Add(((DictionaryEntry)item).Key, ((DictionaryEntry)item).Value);
					}
					else
					{
						(initial.Value.GetType().GetMethod("Add") ?? initial.Value.GetType().GetMethod("Enqueue")).Invoke(initial.Value, new[] { item });
					}
				}
			}
		}
	}
}
