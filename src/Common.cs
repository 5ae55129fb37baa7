using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing {

	/// <summary>What a service definition bills by: nothing extra, quantity fields or garbage fields.</summary>
	public enum ServiceDefinitionAssetType { None, Quantity, Garbage }

	/// <summary>Whether a service definition belongs to an account or to an address.</summary>
	public enum ServiceDefinitionCategory { Account, Address }

	/// <summary>How a service definition is billed.</summary>
	public enum ServiceDefinitionType { None, Consumption, Consumption_And_Impervious_Area, Impervious_Area }

	/// <summary>A list of components: Clear, Add, Count, an index and enumeration.</summary>
	public class ComponentList<T> : IEnumerable<T> {
		private readonly List<T> m_items = new List<T>();

		public int Count {
			get { return m_items.Count; }
		}

		public T this[int index] {
			get { return m_items[index]; }
		}

		public Result Clear() {
			Result result = Result.Success;
			m_items.Clear();
			return result;
		}

		public Result Add(T item) {
			Result result = Result.Success;
			m_items.Add(item);
			return result;
		}

		public IEnumerator<T> GetEnumerator() {
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return m_items.GetEnumerator();
		}

		/// <summary>Makes this list hold the given items (safe when they come from this list).</summary>
		internal void ReplaceWith(IEnumerable<T> items) {
			List<T> copy = new List<T>(items);
			m_items.Clear();
			m_items.AddRange(copy);
		}

		/// <summary>Replaces the items with one new item per row of the query.</summary>
		protected Result LoadRows(string sql, object key, Func<Dictionary<string, object>, T> newItem) {
			Result result = Result.Success;
			m_items.Clear();
			foreach(Dictionary<string, object> row in Database.Query(sql, key)) {
				m_items.Add(newItem(row));
			}
			return result;
		}
	}

	/// <summary>Reads the values of a database row that Converter does not cover.</summary>
	internal static class RowValue {
		public static bool ToBool(object value) {
			return Converter.CastToInt(value) != 0;
		}

		/// <summary>The enum value named by the text; the enum's first value when there is none.</summary>
		public static T ToEnum<T>(object value) where T : struct {
			T result;
			return Enum.TryParse(Converter.CastToString(value), true, out result) ? result : default(T);
		}
	}
}
