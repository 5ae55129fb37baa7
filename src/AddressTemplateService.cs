/*
 * Reads and writes one address template service: its AddressTemplateService row, plus the garbage
 * fields, quantity fields and items stored under it. LoadByKey fills the row values through Fill,
 * which also loads the service options, then rebuilds both field lists.
 * ManageAddressTemplateService inserts or updates the row. It then replaces the stored fields by
 * deleting them all and inserting the in-memory lists again, so field and item rows get new keys
 * on each save. RemoveAddressTemplateService deletes the fields before the row.
 * AddressTemplateServiceCollection lists services through the same Fill, without their fields.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing {

	/// <summary>A service of an address template: its definition, field values, and garbage and quantity fields.</summary>
	public interface IAddressTemplateService {
		/// <summary>Key of the service; 1 or less means a service not yet saved.</summary>
		int AddressTemplateServiceKey { get; set; }
		IAddressTemplate AddressTemplate { get; }
		int DisplayOrder { get; set; }
		IServiceOptions ServiceOptions { get; }
		bool IsForBuilders { get; set; }
		bool IsForOwners { get; set; }
		bool IsForTenants { get; set; }
		double ServiceField1Value { get; set; }
		double ServiceField2Value { get; set; }
		double ServiceField3Value { get; set; }
		ComponentList<IAddressTemplateGarbageField> AddressTemplateGarbageFields { get; }
		ComponentList<IAddressTemplateQtyField> AddressTemplateQuantityFields { get; }

		Result LoadByKey();
		Result Update();
		Result CopyFrom(IAddressTemplateService source);
		Result ManageAddressTemplateService();
		Result RemoveAddressTemplateService();
	}

	public class AddressTemplateService : IAddressTemplateService {
		/// <summary>
		/// Loading and copying set only AddressTemplateKey on this object. Update and the insert
		/// store that key as the row's template key.
		/// </summary>
		private readonly IAddressTemplate m_addressTemplate = new AddressTemplate();
		/// <summary>
		/// Fill copies the row's IsFor flags into this object. ManageAddressTemplateService copies
		/// its flags back to the service before saving.
		/// </summary>
		private readonly ServiceOptions m_serviceOptions = new ServiceOptions();
		private readonly ComponentList<IAddressTemplateGarbageField> m_addressTemplateGarbageFields = new ComponentList<IAddressTemplateGarbageField>();
		private readonly ComponentList<IAddressTemplateQtyField> m_addressTemplateQuantityFields = new ComponentList<IAddressTemplateQtyField>();

		/// <summary>
		/// ManageAddressTemplateService uses this key to choose between insert and update. After an
		/// insert it holds the new key, which every field and item row saved afterwards carries.
		/// </summary>
		public int AddressTemplateServiceKey { get; set; }
		/// <summary>The template the service belongs to; only its key is kept.</summary>
		public IAddressTemplate AddressTemplate { get { return m_addressTemplate; } }
		public int DisplayOrder { get; set; }
		public IServiceOptions ServiceOptions { get { return m_serviceOptions; } }
		public bool IsForBuilders { get; set; }
		public bool IsForOwners { get; set; }
		public bool IsForTenants { get; set; }
		public double ServiceField1Value { get; set; }
		public double ServiceField2Value { get; set; }
		public double ServiceField3Value { get; set; }
		public ComponentList<IAddressTemplateGarbageField> AddressTemplateGarbageFields { get { return m_addressTemplateGarbageFields; } }
		public ComponentList<IAddressTemplateQtyField> AddressTemplateQuantityFields { get { return m_addressTemplateQuantityFields; } }

		/// <summary>Loads the service with its service options, and its garbage and quantity fields with their items.</summary>
		public Result LoadByKey() {
			Result result = Result.Success;
			// This query has no key-above-1 filter, so any stored row with this key loads.
			List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM AddressTemplateService WHERE AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			if(rows.Count == 0) {
				result += Result.NoDataFound;
			}
			else {
				// The field lists are rebuilt only when the row exists. On no data found, the
				// earlier values and lists stay as they were.
				result += Fill(rows[0]);
				result += LoadGarbageFields();
				result += LoadQuantityFields();
			}
			return result;
		}

		/// <summary>Stores the service row's own values (not its fields).</summary>
		public Result Update() {
			Result result = Result.Success;
			// The template key and service options key are written as well, so changing either
			// before calling this moves the service to another template or options. The field
			// tables are not touched.
			Database.Execute("UPDATE AddressTemplateService SET AddressTemplateKey = @p0, ServiceOptionsKey = @p1, DisplayOrder = @p2, IsForBuilders = @p3, IsForOwners = @p4, IsForTenants = @p5, ServiceField1Value = @p6, ServiceField2Value = @p7, ServiceField3Value = @p8 WHERE AddressTemplateServiceKey = @p9",
				m_addressTemplate.AddressTemplateKey, m_serviceOptions.ServiceOptionsKey, DisplayOrder, IsForBuilders, IsForOwners, IsForTenants,
				ServiceField1Value, ServiceField2Value, ServiceField3Value, AddressTemplateServiceKey);
			return result;
		}

		/// <summary>Copies every value; the garbage and quantity fields are shared with the source.</summary>
		public Result CopyFrom(IAddressTemplateService source) {
			Result result = Result.Success;
			// The key is copied too. Saving the copy with ManageAddressTemplateService therefore
			// updates the source's row rather than inserting one, unless the key is first set to 1
			// or less.
			AddressTemplateServiceKey = source.AddressTemplateServiceKey;
			m_addressTemplate.AddressTemplateKey = source.AddressTemplate.AddressTemplateKey;
			DisplayOrder = source.DisplayOrder;
			// Only this step adds to the result; the assignments and ReplaceWith report nothing.
			result += m_serviceOptions.CopyFrom(source.ServiceOptions);
			IsForBuilders = source.IsForBuilders;
			IsForOwners = source.IsForOwners;
			IsForTenants = source.IsForTenants;
			ServiceField1Value = source.ServiceField1Value;
			ServiceField2Value = source.ServiceField2Value;
			ServiceField3Value = source.ServiceField3Value;
			// ReplaceWith takes the source's own field objects, and with them their item lists.
			// When SaveGarbageFields later writes this service's key into those objects, the
			// source's fields change as well.
			m_addressTemplateGarbageFields.ReplaceWith(source.AddressTemplateGarbageFields);
			m_addressTemplateQuantityFields.ReplaceWith(source.AddressTemplateQuantityFields);
			return result;
		}

		/// <summary>
		/// Inserts the service (key 1 or less) or updates it, taking the IsFor flags from its service
		/// options, then stores its garbage and quantity fields and items in place of the old ones.
		/// </summary>
		public Result ManageAddressTemplateService() {
			Result result = Result.Success;
			// The options' flags override any set directly on this service, so who a service is
			// for is changed through ServiceOptions.
			IsForBuilders = m_serviceOptions.IsForBuilders;
			IsForOwners = m_serviceOptions.IsForOwners;
			IsForTenants = m_serviceOptions.IsForTenants;
			// Keys of 1 or less count as unsaved. For example, a new service with key 0 is
			// inserted and takes the returned key, while a service with key 57 is updated in
			// place.
			if(AddressTemplateServiceKey <= 1) {
				AddressTemplateServiceKey = Database.Insert("INSERT INTO AddressTemplateService (AddressTemplateKey, ServiceOptionsKey, DisplayOrder, IsForBuilders, IsForOwners, IsForTenants, ServiceField1Value, ServiceField2Value, ServiceField3Value) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
					m_addressTemplate.AddressTemplateKey, m_serviceOptions.ServiceOptionsKey, DisplayOrder, IsForBuilders, IsForOwners, IsForTenants,
					ServiceField1Value, ServiceField2Value, ServiceField3Value);
			}
			else {
				result += Update();
			}
			// The insert branch adds nothing to result, so only the result of Update can stop the
			// fields from being rewritten.
			if(result.IsSuccess) {
				// RemoveFields must run before the saves. Each save inserts every in-memory field
				// and item as a new row, so without the delete a second copy of each would be
				// stored.
				result += RemoveFields();
				result += SaveGarbageFields();
				result += SaveQuantityFields();
			}
			return result;
		}

		/// <summary>Deletes the service with its fields and items.</summary>
		public Result RemoveAddressTemplateService() {
			Result result = Result.Success;
			// Fields and items go first. RemoveFields needs only AddressTemplateServiceKey, so the
			// field lists do not have to be loaded.
			result += RemoveFields();
			// Because of the filter, a service row keyed 1 or less is never deleted here.
			Database.Execute("DELETE FROM AddressTemplateService WHERE AddressTemplateServiceKey > 1 AND AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			return result;
		}

		/// <summary>Takes the values of a service row and loads its service options, whose IsFor flags are the row's.</summary>
		internal Result Fill(Dictionary<string, object> row) {
			Result result = Result.Success;
			AddressTemplateServiceKey = Converter.CastToInt(row["AddressTemplateServiceKey"]);
			m_addressTemplate.AddressTemplateKey = Converter.CastToInt(row["AddressTemplateKey"]);
			DisplayOrder = Converter.CastToInt(row["DisplayOrder"]);
			// RowValue.ToBool reads the stored flag as a number, where any nonzero value means
			// true.
			IsForBuilders = RowValue.ToBool(row["IsForBuilders"]);
			IsForOwners = RowValue.ToBool(row["IsForOwners"]);
			IsForTenants = RowValue.ToBool(row["IsForTenants"]);
			ServiceField1Value = Converter.CastToDouble(row["ServiceField1Value"]);
			ServiceField2Value = Converter.CastToDouble(row["ServiceField2Value"]);
			ServiceField3Value = Converter.CastToDouble(row["ServiceField3Value"]);
			m_serviceOptions.ServiceOptionsKey = Converter.CastToInt(row["ServiceOptionsKey"]);
			// A load that HasFailed is added to the result. In every case the row values above
			// stay set and the flags below are still copied.
			Result loaded = m_serviceOptions.LoadByKey();
			if(loaded.HasFailed) {
				result += loaded;
			}
			// These flags are copied after LoadByKey, so the service row's flags overwrite any
			// flags the options load set.
			m_serviceOptions.IsForBuilders = IsForBuilders;
			m_serviceOptions.IsForOwners = IsForOwners;
			m_serviceOptions.IsForTenants = IsForTenants;
			return result;
		}

		private Result LoadGarbageFields() {
			Result result = Result.Success;
			// The list is cleared first so repeated loads do not pile up. The row's own
			// AddressTemplateGarbageFieldKey is used only to query the items and is not kept on
			// the field, which is why saving deletes and inserts again.
			result += m_addressTemplateGarbageFields.Clear();
			foreach(Dictionary<string, object> fieldRow in Database.Query("SELECT * FROM AddressTemplateGarbageField WHERE AddressTemplateGarbageFieldKey > 1 AND AddressTemplateServiceKey = @p0 ORDER BY AddressTemplateGarbageFieldKey", AddressTemplateServiceKey)) {
				AddressTemplateGarbageField field = new AddressTemplateGarbageField();
				field.GarbageField.GarbageFieldKey = Converter.CastToInt(fieldRow["GarbageFieldKey"]);
				field.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
				field.NumberOfPickups = Converter.CastToInt(fieldRow["NumberOfPickups"]);
				// The items are queried once per field row, using that row's
				// AddressTemplateGarbageFieldKey value as it came from the row.
				foreach(Dictionary<string, object> itemRow in Database.Query("SELECT * FROM AddressTemplateGarbageItem WHERE AddressTemplateGarbageItemKey > 1 AND AddressTemplateGarbageFieldKey = @p0 ORDER BY AddressTemplateGarbageItemKey", fieldRow["AddressTemplateGarbageFieldKey"])) {
					AddressTemplateGarbageItem item = new AddressTemplateGarbageItem();
					item.GarbageItem.GarbageItemKey = Converter.CastToInt(itemRow["GarbageItemKey"]);
					item.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
					item.QuantityAtAddress = Converter.CastToInt(itemRow["QuantityAtAddress"]);
					// Items are added before the field joins the list. A field with no item rows
					// is still kept, with an empty item list.
					result += field.AddressTemplateGarbageItems.Add(item);
				}
				result += m_addressTemplateGarbageFields.Add(field);
			}
			return result;
		}

		private Result LoadQuantityFields() {
			Result result = Result.Success;
			result += m_addressTemplateQuantityFields.Clear();
			// This follows the same steps as LoadGarbageFields but reads no NumberOfPickups, since
			// quantity field rows are not read for one.
			foreach(Dictionary<string, object> fieldRow in Database.Query("SELECT * FROM AddressTemplateQtyField WHERE AddressTemplateQtyFieldKey > 1 AND AddressTemplateServiceKey = @p0 ORDER BY AddressTemplateQtyFieldKey", AddressTemplateServiceKey)) {
				AddressTemplateQtyField field = new AddressTemplateQtyField();
				field.QuantityField.QuantityFieldKey = Converter.CastToInt(fieldRow["QuantityFieldKey"]);
				field.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
				foreach(Dictionary<string, object> itemRow in Database.Query("SELECT * FROM AddressTemplateQtyItem WHERE AddressTemplateQtyItemKey > 1 AND AddressTemplateQtyFieldKey = @p0 ORDER BY AddressTemplateQtyItemKey", fieldRow["AddressTemplateQtyFieldKey"])) {
					AddressTemplateQtyItem item = new AddressTemplateQtyItem();
					item.QuantityItem.QuantityItemKey = Converter.CastToInt(itemRow["QuantityItemKey"]);
					item.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
					item.QuantityAtAddress = Converter.CastToInt(itemRow["QuantityAtAddress"]);
					result += field.AddressTemplateQtyItems.Add(item);
				}
				result += m_addressTemplateQuantityFields.Add(field);
			}
			return result;
		}

		private Result SaveGarbageFields() {
			Result result = Result.Success;
			foreach(IAddressTemplateGarbageField field in m_addressTemplateGarbageFields) {
				// Back references are set before inserting, so after a first insert every field
				// and item object holds the new service key.
				field.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
				// The returned key of the new field row is kept in fieldKey and becomes the
				// AddressTemplateGarbageFieldKey of the item rows. It is not stored on the field
				// object.
				int fieldKey = Database.Insert("INSERT INTO AddressTemplateGarbageField (AddressTemplateServiceKey, GarbageFieldKey, NumberOfPickups) VALUES (@p0, @p1, @p2)",
					AddressTemplateServiceKey, field.GarbageField.GarbageFieldKey, field.NumberOfPickups);
				foreach(IAddressTemplateGarbageItem item in field.AddressTemplateGarbageItems) {
					item.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
					// Item rows carry both keys. RemoveFields deletes items by service key, while
					// LoadGarbageFields reads them by field key.
					Database.Insert("INSERT INTO AddressTemplateGarbageItem (AddressTemplateServiceKey, AddressTemplateGarbageFieldKey, GarbageItemKey, QuantityAtAddress) VALUES (@p0, @p1, @p2, @p3)",
						AddressTemplateServiceKey, fieldKey, item.GarbageItem.GarbageItemKey, item.QuantityAtAddress);
				}
			}
			return result;
		}

		private Result SaveQuantityFields() {
			Result result = Result.Success;
			foreach(IAddressTemplateQtyField field in m_addressTemplateQuantityFields) {
				field.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
				// This mirrors SaveGarbageFields, with QuantityFieldKey in place of
				// GarbageFieldKey and no pickup count.
				int fieldKey = Database.Insert("INSERT INTO AddressTemplateQtyField (AddressTemplateServiceKey, QuantityFieldKey) VALUES (@p0, @p1)",
					AddressTemplateServiceKey, field.QuantityField.QuantityFieldKey);
				foreach(IAddressTemplateQtyItem item in field.AddressTemplateQtyItems) {
					item.AddressTemplateService.AddressTemplateServiceKey = AddressTemplateServiceKey;
					Database.Insert("INSERT INTO AddressTemplateQtyItem (AddressTemplateServiceKey, AddressTemplateQtyFieldKey, QuantityItemKey, QuantityAtAddress) VALUES (@p0, @p1, @p2, @p3)",
						AddressTemplateServiceKey, fieldKey, item.QuantityItem.QuantityItemKey, item.QuantityAtAddress);
				}
			}
			return result;
		}

		/// <summary>Deletes the stored garbage and quantity fields and items of the service.</summary>
		private Result RemoveFields() {
			Result result = Result.Success;
			// For each kind, items are deleted before fields, so between statements no item row is
			// left whose field row is already gone.
			Database.Execute("DELETE FROM AddressTemplateGarbageItem WHERE AddressTemplateGarbageItemKey > 1 AND AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			Database.Execute("DELETE FROM AddressTemplateGarbageField WHERE AddressTemplateGarbageFieldKey > 1 AND AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			Database.Execute("DELETE FROM AddressTemplateQtyItem WHERE AddressTemplateQtyItemKey > 1 AND AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			Database.Execute("DELETE FROM AddressTemplateQtyField WHERE AddressTemplateQtyFieldKey > 1 AND AddressTemplateServiceKey = @p0", AddressTemplateServiceKey);
			return result;
		}
	}

	/// <summary>The services of one address template (or of all templates when AddressTemplate is 0).</summary>
	public interface IAddressTemplateServiceCollection : IEnumerable<IAddressTemplateService> {
		/// <summary>Key of the template whose services Load reads; 0 reads every service.</summary>
		int AddressTemplate { get; set; }
		int Count { get; }

		Result SetOrderBy(string column, OrderByDirection direction);
		Result Load();
		Result Clear();
		Result Add(IAddressTemplateService service);
	}

	public class AddressTemplateServiceCollection : ComponentList<IAddressTemplateService>, IAddressTemplateServiceCollection {
		// ORDER BY takes a column name, not a value, so only these columns are accepted.
		private static readonly string[] m_ORDERCOLUMNS = { "AddressTemplateServiceKey", "AddressTemplateKey", "ServiceOptionsKey", "DisplayOrder" };
		/// <summary>
		/// Load always appends AddressTemplateServiceKey as a tie-breaker, so this default sorts by
		/// the key twice.
		/// </summary>
		private string m_orderBy = "AddressTemplateServiceKey";

		public int AddressTemplate { get; set; }

		public Result SetOrderBy(string column, OrderByDirection direction) {
			Result result = Result.Success;
			// Matching ignores case, but the list's own spelling is used. For example,
			// "displayorder" with Descending gives "DisplayOrder DESC".
			string found = Array.Find(m_ORDERCOLUMNS, c => c.Equals(column, StringComparison.OrdinalIgnoreCase));
			if(found == null) {
				// An unknown column keeps the previous order and reports an error that quotes the
				// given text.
				result += new Result(this, 0, ResultSeverity.Error, "Address template services cannot be ordered by " + column + ".");
			}
			else {
				m_orderBy = found + (direction == OrderByDirection.Descending ? " DESC" : " ASC");
			}
			return result;
		}

		/// <summary>Loads the services (keys above 1), each with its service options but not its fields.</summary>
		public Result Load() {
			Result result = Result.Success;
			// The list is cleared first, so a second Load replaces the list instead of appending
			// to it.
			result += Clear();
			// The condition @p0 = 0 lets a template key of 0 match every service. The trailing
			// AddressTemplateServiceKey keeps rows with equal sort values in a fixed order.
			List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM AddressTemplateService WHERE AddressTemplateServiceKey > 1 AND (@p0 = 0 OR AddressTemplateKey = @p0) ORDER BY " + m_orderBy + ", AddressTemplateServiceKey",
				AddressTemplate);
			foreach(Dictionary<string, object> row in rows) {
				AddressTemplateService service = new AddressTemplateService();
				// Fill loads each service's options, so there is one options load per row. The
				// field lists stay empty until that service's LoadByKey runs.
				result += service.Fill(row);
				result += Add(service);
			}
			return result;
		}
	}
}
