using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
	private static IDisposable _server;
	private static bool _serverTried;
	private static string _dataPath;
	private static List<KeyValuePair<FieldInfo, object>> _initialStatics;

	public static void FreshEngine()
	{
		// The service-config host is reached through the backend stand-in, as the README's
		// http_proxy does for the player.
		HttpClient.DefaultProxy = new WebProxy("http://localhost:8090");

		if (_dataPath != null && Directory.Exists(_dataPath))
		{
			Directory.Delete(_dataPath, true);
		}
		_dataPath = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
		Engine.DataPath = _dataPath;
		Engine.Reset();
		ResetStatics(typeof(FormLogin).Assembly);
	}

	public static void StartScene()
	{
		FreshEngine();
		StartServer();
		Scene.Build();
		HeadlessPlayer.Settle();
	}

	public static void StartServer()
	{
		if (_serverTried)
		{
			return;
		}
		_serverTried = true;
		try
		{
			_server = Backend.Start(8090);
		}
		catch (System.Net.Sockets.SocketException)
		{
			// The port is taken: a backend stand-in started by hand already serves it.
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
						_initialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
					}
				}
			}
			return;
		}

		foreach (KeyValuePair<FieldInfo, object> initial in _initialStatics)
		{
			initial.Key.SetValue(null, initial.Value);
			if (initial.Value is IEnumerable && !(initial.Value is string))
			{
				initial.Value.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(initial.Value, null);
			}
		}
	}
}
