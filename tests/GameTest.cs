using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrakeToWin.Tests
{
	/// <summary>
	/// Base of every test: the game keeps its state in statics and on disk, so each test starts
	/// from a fresh persistent data folder, an empty scene and the statics as they were at load.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		static readonly List<KeyValuePair<FieldInfo, object>> initialStatics = Snapshot();

		protected readonly string dataPath;
		/// <summary>Standard error of the test: the stand-in logs there what a message method threw.</summary>
		protected readonly StringWriter errors = new StringWriter();
		/// <summary>Set by a test whose path logs an exception on purpose.</summary>
		protected bool exceptionsExpected;
		readonly TextWriter standardError = Console.Error;

		protected GameTest()
		{
			dataPath = Path.Combine(Path.GetTempPath(), "btw-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
			FrameLoop.Reset();
			Social.Reset();
			Console.SetError(errors);
			foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
			{
				if (entry.Value is IDictionary dictionary) dictionary.Clear();
				else if (entry.Value is IList list && !(entry.Value is Array)) list.Clear();
				else entry.Key.SetValue(null, entry.Value);
			}
		}

		public virtual void Dispose()
		{
			FrameLoop.Reset();
			Console.SetError(standardError);
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
			if (!exceptionsExpected) Assert.DoesNotContain("Exception: ", errors.ToString());
		}

		static List<KeyValuePair<FieldInfo, object>> Snapshot()
		{
			List<KeyValuePair<FieldInfo, object>> fields = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type type in typeof(LaunchContextBehaviour).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral || field.IsInitOnly) continue;
					object value = typeof(Delegate).IsAssignableFrom(field.FieldType) ? null : field.GetValue(null);
					fields.Add(new KeyValuePair<FieldInfo, object>(field, value));
				}
			}
			return fields;
		}

		protected static void Frames(int count) { FrameLoop.RunFrames(count); }

		protected static void Seconds(float seconds) { FrameLoop.RunSeconds(seconds); }

		/// <summary>A scene object as the scene would hold it: inactive until its fields are set.</summary>
		protected static GameObject Make(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}
	}
}
