/*
 * Defines the parts of a service definition that are read from the billing tables: numeric service
 * fields with their allowed values, garbage fields with their container items, and quantity fields
 * with their items. ServiceField loads itself by key. Each collection loads through
 * ComponentList.LoadRows, reading the rows whose parent key matches its key property, skipping
 * keys of 1 or less and ordering by key, or by Value for field values. No type here writes to the
 * database; the address template classes refer to these by key.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing {

	#region Service fields

	/// <summary>A numeric field of a service definition; key 1 or less means no such field.</summary>
	public interface IServiceField {
		int ServiceFieldKey { get; set; }
		string Title { get; set; }
		double DefaultValue { get; set; }
		/// <summary>True when the value must be one of the field's listed values.</summary>
		bool IsValidateValue { get; set; }

		Result LoadByKey();
	}

	public class ServiceField : IServiceField {
		public int ServiceFieldKey { get; set; }
		public string Title { get; set; } = NullDefault.StringDefault;
		public double DefaultValue { get; set; }
		public bool IsValidateValue { get; set; }

		public Result LoadByKey() {
			Result result = Result.Success;
			// Unlike the collection queries, this one has no key-above-1 filter.
			List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM ServiceField WHERE ServiceFieldKey = @p0", ServiceFieldKey);
			if(rows.Count == 0) {
				// When no row matches, Title, DefaultValue and IsValidateValue keep their earlier
				// values.
				result += Result.NoDataFound;
			}
			else {
				// ServiceFieldKey is not read back from the row, since it is the key just queried.
				Title = Converter.CastToString(rows[0]["Title"]);
				DefaultValue = Converter.CastToDouble(rows[0]["DefaultValue"]);
				IsValidateValue = RowValue.ToBool(rows[0]["IsValidateValue"]);
			}
			return result;
		}
	}

	/// <summary>One allowed value of a service field.</summary>
	public interface IServiceFieldValue {
		double Value { get; set; }
	}

	public class ServiceFieldValue : IServiceFieldValue {
		public double Value { get; set; }
	}

	public interface IServiceFieldValueCollection : IEnumerable<IServiceFieldValue> {
		/// <summary>Key of the service field whose values Load reads.</summary>
		int ServiceField { get; set; }
		Result Load();
	}

	public class ServiceFieldValueCollection : ComponentList<IServiceFieldValue>, IServiceFieldValueCollection {
		/// <summary>
		/// Set this before Load. The values come back in ascending order, for example 2.5, 10, 40.
		/// </summary>
		public int ServiceField { get; set; }

		public Result Load() {
			// LoadRows clears the list first, so calling Load again replaces the values rather
			// than adding to them.
			return LoadRows("SELECT * FROM ServiceFieldValue WHERE ServiceFieldValueKey > 1 AND ServiceFieldKey = @p0 ORDER BY Value", ServiceField,
				row => new ServiceFieldValue { Value = Converter.CastToDouble(row["Value"]) });
		}
	}

	#endregion Service fields

	#region Garbage fields

	/// <summary>A garbage field of a service definition.</summary>
	public interface IGarbageField {
		int GarbageFieldKey { get; set; }
		string Title { get; set; }
		string Description { get; set; }
		string Contents { get; set; }
		/// <summary>
		/// This is separate from the NumberOfPickups that AddressTemplateGarbageField stores for
		/// each address template service.
		/// </summary>
		int NumberOfPickups { get; set; }
	}

	public class GarbageField : IGarbageField {
		public int GarbageFieldKey { get; set; }
		public string Title { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;
		public string Contents { get; set; } = NullDefault.StringDefault;
		public int NumberOfPickups { get; set; }
	}

	public interface IGarbageFieldCollection : IEnumerable<IGarbageField> {
		/// <summary>Key of the service options whose garbage fields Load reads.</summary>
		int ServiceOptions { get; set; }
		int Count { get; }
		Result Load();
	}

	public class GarbageFieldCollection : ComponentList<IGarbageField>, IGarbageFieldCollection {
		/// <summary>
		/// Set this to a ServiceOptionsKey before calling Load.
		/// </summary>
		public int ServiceOptions { get; set; }

		public Result Load() {
			// Each row becomes a new GarbageField with all five columns read.
			return LoadRows("SELECT * FROM GarbageField WHERE GarbageFieldKey > 1 AND ServiceOptionsKey = @p0 ORDER BY GarbageFieldKey", ServiceOptions,
				row => new GarbageField {
					GarbageFieldKey = Converter.CastToInt(row["GarbageFieldKey"]),
					Title = Converter.CastToString(row["Title"]),
					Description = Converter.CastToString(row["Description"]),
					Contents = Converter.CastToString(row["Contents"]),
					NumberOfPickups = Converter.CastToInt(row["NumberOfPickups"])
				});
		}
	}

	/// <summary>A container size of a garbage field; MaximumQuantity 0 means no maximum.</summary>
	public interface IGarbageItem {
		int GarbageItemKey { get; set; }
		/// <summary>
		/// CapacityUOM holds the unit of Capacity as the stored text.
		/// </summary>
		double Capacity { get; set; }
		string CapacityUOM { get; set; }
		int MinimumQuantity { get; set; }
		int MaximumQuantity { get; set; }
		int DefaultQuantity { get; set; }
	}

	public class GarbageItem : IGarbageItem {
		public int GarbageItemKey { get; set; }
		public double Capacity { get; set; }
		public string CapacityUOM { get; set; } = NullDefault.StringDefault;
		public int MinimumQuantity { get; set; }
		public int MaximumQuantity { get; set; }
		public int DefaultQuantity { get; set; }
	}

	public interface IGarbageItemCollection : IEnumerable<IGarbageItem> {
		/// <summary>Key of the garbage field whose items Load reads.</summary>
		int GarbageField { get; set; }
		int Count { get; }
		Result Load();
	}

	public class GarbageItemCollection : ComponentList<IGarbageItem>, IGarbageItemCollection {
		public int GarbageField { get; set; }

		public Result Load() {
			// Items of one garbage field come back in key order. A field with no item rows leaves
			// the list empty, with Count 0.
			return LoadRows("SELECT * FROM GarbageItem WHERE GarbageItemKey > 1 AND GarbageFieldKey = @p0 ORDER BY GarbageItemKey", GarbageField,
				row => new GarbageItem {
					GarbageItemKey = Converter.CastToInt(row["GarbageItemKey"]),
					Capacity = Converter.CastToDouble(row["Capacity"]),
					CapacityUOM = Converter.CastToString(row["CapacityUOM"]),
					MinimumQuantity = Converter.CastToInt(row["MinimumQuantity"]),
					MaximumQuantity = Converter.CastToInt(row["MaximumQuantity"]),
					DefaultQuantity = Converter.CastToInt(row["DefaultQuantity"])
				});
		}
	}

	#endregion Garbage fields

	#region Quantity fields

	/// <summary>A quantity field of a service definition.</summary>
	public interface IQuantityField {
		int QuantityFieldKey { get; set; }
		string Title { get; set; }
		string Description { get; set; }
	}

	public class QuantityField : IQuantityField {
		public int QuantityFieldKey { get; set; }
		public string Title { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;
	}

	public interface IQuantityFieldCollection : IEnumerable<IQuantityField> {
		/// <summary>Key of the service options whose quantity fields Load reads.</summary>
		int ServiceOptions { get; set; }
		int Count { get; }
		Result Load();
	}

	public class QuantityFieldCollection : ComponentList<IQuantityField>, IQuantityFieldCollection {
		/// <summary>
		/// Set this to a ServiceOptionsKey before calling Load.
		/// </summary>
		public int ServiceOptions { get; set; }

		public Result Load() {
			// Only the key, title and description are read for each quantity field.
			return LoadRows("SELECT * FROM QuantityField WHERE QuantityFieldKey > 1 AND ServiceOptionsKey = @p0 ORDER BY QuantityFieldKey", ServiceOptions,
				row => new QuantityField {
					QuantityFieldKey = Converter.CastToInt(row["QuantityFieldKey"]),
					Title = Converter.CastToString(row["Title"]),
					Description = Converter.CastToString(row["Description"])
				});
		}
	}

	/// <summary>An item of a quantity field; MaximumQuantity 0 means no maximum. MinumumQuantity is spelt as the applets use it.</summary>
	public interface IQuantityItem {
		int QuantityItemKey { get; set; }
		string Title { get; set; }
		string Description { get; set; }
		int MinumumQuantity { get; set; }
		int MaximumQuantity { get; set; }
		int DefaultQuantity { get; set; }
	}

	public class QuantityItem : IQuantityItem {
		public int QuantityItemKey { get; set; }
		public string Title { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;
		public int MinumumQuantity { get; set; }
		public int MaximumQuantity { get; set; }
		public int DefaultQuantity { get; set; }
	}

	public interface IQuantityItemCollection : IEnumerable<IQuantityItem> {
		/// <summary>Key of the quantity field whose items Load reads.</summary>
		int QuantityField { get; set; }
		int Count { get; }
		Result Load();
	}

	public class QuantityItemCollection : ComponentList<IQuantityItem>, IQuantityItemCollection {
		/// <summary>
		/// Set this to a QuantityFieldKey before calling Load.
		/// </summary>
		public int QuantityField { get; set; }

		public Result Load() {
			return LoadRows("SELECT * FROM QuantityItem WHERE QuantityItemKey > 1 AND QuantityFieldKey = @p0 ORDER BY QuantityItemKey", QuantityField,
				row => new QuantityItem {
					QuantityItemKey = Converter.CastToInt(row["QuantityItemKey"]),
					Title = Converter.CastToString(row["Title"]),
					Description = Converter.CastToString(row["Description"]),
					MinumumQuantity = Converter.CastToInt(row["MinimumQuantity"]),
					MaximumQuantity = Converter.CastToInt(row["MaximumQuantity"]),
					DefaultQuantity = Converter.CastToInt(row["DefaultQuantity"])
				});
		}
	}

	#endregion Quantity fields
}
