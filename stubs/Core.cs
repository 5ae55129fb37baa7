// Stand-in for the application platform (Welririx.Core), which is not to be had: results, null
// defaults, conversions, the string table and the current user.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Resources;

namespace Welririx.Core {

	/// <summary>Severity of one part of a Result; NoDataFound marks a load that found no row.</summary>
	public enum ResultSeverity { Information, NoDataFound, Error, Critical }

	/// <summary>Outcome of a call: a success unless an Error or Critical part was added.</summary>
	public class Result {
		private readonly List<Result> m_parts = new List<Result>();
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }

		private Result() { }

		public Result(object source, long code, ResultSeverity severity, string message) {
			Severity = severity;
			Message = message;
			m_parts.Add(this);
		}

		public static Result Success { get { return new Result(); } }

		public static Result NoDataFound { get { return new Result(null, 0, ResultSeverity.NoDataFound, "No data found."); } }

		public static Result operator +(Result a, Result b) {
			Result sum = new Result();
			if(a != null) sum.m_parts.AddRange(a.m_parts);
			if(b != null) sum.m_parts.AddRange(b.m_parts);
			return sum;
		}

		public bool HasFailed { get { return m_parts.Exists(p => p.Severity >= ResultSeverity.Error); } }
		public bool IsSuccess { get { return !HasFailed; } }
		public bool IsNoDataFound { get { return m_parts.Exists(p => p.Severity == ResultSeverity.NoDataFound); } }

		/// <summary>The messages of the failed parts.</summary>
		public List<string> ErrorMessages {
			get { return m_parts.FindAll(p => p.Severity >= ResultSeverity.Error).ConvertAll(p => p.Message); }
		}
	}

	public static class NullDefault {
		public const string StringDefault = "";
		public const int IntDefault = 0;
		public const double DoubleDefault = 0;
		public const bool BoolDefault = false;
		public const short ShortDefault = 0;
	}

	public static class Converter {
		public static string CastToString(object value) {
			if(value == null || value is DBNull) return NullDefault.StringDefault;
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int CastToInt(object value) {
			return (int)CastToDouble(value);
		}

		public static double CastToDouble(object value) {
			if(value is bool) return (bool)value ? 1 : 0;
			double result;
			return double.TryParse(CastToString(value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : NullDefault.DoubleDefault;
		}
	}

	/// <summary>Marks a method whose Result must be checked.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ReqRetValAttribute : Attribute { }

	public static class ServerApplication {
		private static readonly StringTable m_strings = new StringTable();
		public static StringTable Strings { get { return m_strings; } }
	}

	/// <summary>Reads the calling project's string table: the resource "Strings" in the caller's assembly.</summary>
	public class StringTable {
		private static string Find(object caller, string id) {
			System.Reflection.Assembly assembly = (caller as Type ?? caller.GetType()).Assembly;
			try {
				return new ResourceManager(assembly.GetName().Name + ".Strings", assembly).GetString(id, CultureInfo.InvariantCulture);
			}
			catch(MissingManifestResourceException) {
				return null;
			}
		}

		public string LoadLocalString(string id, object caller, params object[] args) {
			string text = Find(caller, id) ?? id;
			return args.Length > 0 ? string.Format(text, args) : text;
		}

		public Result LoadLocalString(ref string text, object caller, string id) {
			string found = Find(caller, id);
			if(found == null) return new Result(caller, 0, ResultSeverity.Information, id);
			text = found;
			return Result.Success;
		}
	}
}

namespace Welririx.Core.Security {
	/// <summary>The signed-in user; HasAccess is true for the levels listed in appSettings "AccessLevels".</summary>
	public class User {
		public bool HasAccess(int level) {
			string levels = ConfigurationManager.AppSettings["AccessLevels"] ?? "";
			return Array.IndexOf(levels.Replace(" ", "").Split(','), level.ToString()) >= 0;
		}
	}
}
