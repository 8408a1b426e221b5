// Stand-in for UnityScript's runtime (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang): generators, dynamic addition and Array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		T _current;
		public T Current => _current;
		object IEnumerator.Current => _current;
		public virtual bool MoveNext() => false;
		protected bool Yield(int state, T value) { _state = state; _current = value; return true; }
		protected bool YieldDefault(int state) { _state = state; _current = default; return true; }
		public void Reset() => throw new NotSupportedException();
		public void Dispose() { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string a, string b) => a + b;
		public static string op_Addition(string a, object b) => a + b;
		public static string op_Addition(object a, string b) => a + b;
		public static object op_Addition(object a, object b)
		{
			if (a is string || b is string) return (a as string ?? a?.ToString()) + (b as string ?? b?.ToString());
			if (a is int x && b is int y) return x + y;
			if ((a is float || a is int) && (b is float || b is int)) return Convert.ToSingle(a) + Convert.ToSingle(b);
			if (a is IConvertible && b is IConvertible && IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) + Convert.ToDouble(b);
			throw new InvalidOperationException("Operator + cannot be used with " + a?.GetType() + " and " + b?.GetType());
		}
		static bool IsNumber(object o) => o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal;
	}
}

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items;
		public Array() { items = new List<object>(); }
		public Array(params object[] values) { items = new List<object>(values); }
		public object this[int i] { get => items[i]; set { while (items.Count <= i) items.Add(null); items[i] = value; } }
		public int length { get => items.Count; set { while (items.Count > value) items.RemoveAt(items.Count - 1); while (items.Count < value) items.Add(null); } }
		public void Add(object value) => items.Add(value);
		public int push(object value) { items.Add(value); return items.Count; }
		public IEnumerator GetEnumerator() => items.GetEnumerator();
		public override string ToString() => string.Join(",", items);
	}
}
