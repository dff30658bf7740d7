// Stand-in for UnityScript's dynamic Array (UnityScript.Lang.Array), as the compiled scripts use it.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> m_Items = new List<object>();

		public Array() { }

		/// <summary>The cast from a .NET array copies its items.</summary>
		public static explicit operator Array(System.Array items)
		{
			Array a = new Array();
			foreach (object item in items) a.m_Items.Add(item);
			return a;
		}

		public int length { get { return m_Items.Count; } }

		public object this[int index] { get { return m_Items[index]; } }

		public int Push(object value) { m_Items.Add(value); return m_Items.Count; }
		public int push(object value) { return Push(value); }

		/// <summary>Takes the last item off.</summary>
		public object Pop()
		{
			object last = m_Items[m_Items.Count - 1];
			m_Items.RemoveAt(m_Items.Count - 1);
			return last;
		}

		public void RemoveAt(int index) { m_Items.RemoveAt(index); }
		public void Clear() { m_Items.Clear(); }

		public IEnumerator GetEnumerator() { return m_Items.ToArray().GetEnumerator(); }
	}
}
