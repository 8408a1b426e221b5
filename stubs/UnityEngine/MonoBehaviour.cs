// Stand-in for Unity's engine (UnityEngine): MonoBehaviour, coroutines, the frame loop and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public static void print(object message) => Console.WriteLine(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var ms = Engine.Methods(GetType(), methodName).Where(m => typeof(IEnumerator).IsAssignableFrom(m.ReturnType)).ToList();
			var m = ms.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? ms.FirstOrDefault();
			if (m == null) { Console.Error.WriteLine("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(this, Engine.Args(m, value)); }
			catch (Exception ex) { Engine.Report(ex); return null; }
			return Engine.StartRoutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) => Engine.StopWhere(c => c.owner == (object)this && c.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopWhere(c => c.owner == (object)this && c.root == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopWhere(c => c == routine);
		public void StopAllCoroutines() => Engine.StopWhere(c => c.owner == (object)this);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitFor;
		internal int waitFrame;
		internal double waitUntil;
	}

	// The engine's bookkeeping: behaviours, coroutines and reflection calls.
	internal static class Engine
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static double now;

		internal static void Report(Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
			Console.Error.WriteLine(ex.GetType().FullName + ": " + ex.Message + "\n" + ex.StackTrace);
		}

		// Instance methods of that name, public or not, declared on the type or its bases (most derived first).
		internal static MethodInfo[] Methods(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				list.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
			return cache[(t, name)] = list.ToArray();
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			if (ps.Length == 0) return null;
			var t = ps[0].ParameterType;
			if (value == null) return new[] { t.IsValueType ? Activator.CreateInstance(t) : null };
			if (t.IsInstanceOfType(value)) return new[] { value };
			if (t == typeof(bool)) return new object[] { Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0 };
			return new[] { Convert.ChangeType(value, t, CultureInfo.InvariantCulture) };
		}

		// Calls a message method (0 or 1 parameter) if the behaviour has one; returns its result.
		internal static object Call(MonoBehaviour mb, string name, object arg = null, bool passArg = false)
		{
			var ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return null;
			var m = ms.FirstOrDefault(x => x.GetParameters().Length == (passArg && arg != null ? 1 : 0)) ?? ms[0];
			try { return m.Invoke(mb, Args(m, arg)); }
			catch (Exception ex) { Report(ex); return null; }
		}

		internal static void Added(MonoBehaviour mb)
		{
			behaviours.Add(mb);
			if (mb.gameObject.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
		}

		static bool Alive(MonoBehaviour mb) => !mb.destroyed && !mb.gameObject.destroyed;
		static bool Active(MonoBehaviour mb) => Alive(mb) && mb.enabled && mb.gameObject.activeInHierarchy;

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
		{
			if (e == null) return null;
			var c = new Coroutine { owner = owner, name = name, root = e };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopWhere(Func<Coroutine, bool> match)
		{
			foreach (var c in coroutines.Where(match).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		// Runs the coroutine up to its next yield; nested enumerators run inside it.
		static void Step(Coroutine c)
		{
			try
			{
				while (!c.done)
				{
					var top = c.stack.Peek();
					if (!top.MoveNext())
					{
						c.stack.Pop();
						if (c.stack.Count == 0) c.done = true;
						continue;
					}
					if (c.done) break;
					var y = top.Current;
					if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
					c.waitFor = y;
					c.waitFrame = Time.frameCount;
					if (y is WaitForSeconds w) c.waitUntil = now + w.seconds;
					return;
				}
			}
			catch (Exception ex) { Report(ex); c.done = true; }
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitFor is Coroutine other) return other.done;
			if (Time.frameCount <= c.waitFrame) return false;
			return !(c.waitFor is WaitForSeconds) || now + 1e-5 >= c.waitUntil;
		}

		/// <summary>
		/// Each frame runs Start and Awake for newly active behaviours, then Update, then ready
		/// coroutines, then physics, then LateUpdate; this loop calls no FixedUpdate, OnEnable,
		/// OnDisable or OnDestroy, all of which Unity sends.
		/// </summary>
		internal static void RunFrame(float seconds)
		{
			Time.deltaTime = seconds;
			now += seconds;
			Time.time = (float)now;
			Time.frameCount++;
			var snap = behaviours.ToList();
			foreach (var mb in snap)
			{
				if (mb.started || !Active(mb)) continue;
				mb.started = true;
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				if (Call(mb, "Start") is IEnumerator e && Alive(mb)) StartRoutine(mb, e, null);
			}
			foreach (var mb in snap) if (mb.started && Active(mb)) Call(mb, "Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (!Alive(c.owner)) { c.done = true; coroutines.Remove(c); }
				else if (Ready(c)) Step(c);
			}
			// Physics steps once per frame by the frame's full time, after Update and coroutines;
			// Unity steps it at a fixed timestep before Update.
			Physics.Simulate(seconds);
			foreach (var mb in snap) if (mb.started && Active(mb)) Call(mb, "LateUpdate");
			behaviours.RemoveAll(mb => !Alive(mb));
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

	public static class Application
	{
		// Not Unity's: the host drives the game by calling this once per frame.
		public static void RunFrame(float seconds) => Engine.RunFrame(seconds);
		public static bool isEditor => false;
		/// <summary>
		/// The platform is read from the UNITY_PLATFORM environment variable, case-insensitively,
		/// and falls back to Android, whereas Unity reports the platform actually running; isEditor
		/// is likewise fixed at false.
		/// </summary>
		public static RuntimePlatform platform =>
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;
	}
}
