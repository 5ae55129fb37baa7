/*
 * Loads billing service definitions from the ServiceOptions table, one by key or a list by
 * service, district and account class, and copies one definition into another. ServiceOptions
 * keeps its definition and code values in its own ServiceDefinition and ServiceCode objects, which
 * Fill and CopyFrom overwrite in place, while its three service fields are replaced by other
 * objects. LoadByKey needs ServiceOptionsKey set first; it queries that row and passes it to Fill.
 * ServiceOptionsCollection.LoadServices runs Fill on a new ServiceOptions for each matching row.
 * Fill in turn loads each service field whose key is above 1, and its failures are added to the
 * Result it returns.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing {

	/// <summary>The service that a service definition bills, and whether it is for accounts or addresses.</summary>
	public class ServiceDefinition {
		public string Service { get; set; } = NullDefault.StringDefault;
		public ServiceDefinitionCategory ServiceCategory { get; set; } = ServiceDefinitionCategory.Address;
	}

	/// <summary>A code of a service definition: its district, account class or a service class.</summary>
	public class ServiceCode {
		public string Code { get; set; } = NullDefault.StringDefault;
	}

	/// <summary>A service definition: one service for one district and account class, with its fields.</summary>
	public interface IServiceOptions {
		int ServiceOptionsKey { get; set; }
		ServiceDefinition ServiceDefinition { get; }
		ServiceCode ServiceDistrict { get; }
		ServiceCode Class { get; }
		ServiceCode ServiceClass1 { get; }
		ServiceCode ServiceClass2 { get; }
		IServiceField ServiceField1 { get; }
		IServiceField ServiceField2 { get; }
		IServiceField ServiceField3 { get; }
		ServiceDefinitionAssetType AssetType { get; set; }
		ServiceDefinitionType ServiceType { get; set; }
		double ConsumptionPercentage { get; set; }
		bool IsBillImperviousAreaOnly { get; set; }
		bool IsForBuilders { get; set; }
		bool IsForOwners { get; set; }
		bool IsForTenants { get; set; }

		Result LoadByKey();
		Result CopyFrom(IServiceOptions source);
	}

	/// <summary>
	/// The getter-only code properties always return the same objects, so a caller holding
	/// ServiceDistrict or Class sees the values of every later load or copy.
	/// </summary>
	public class ServiceOptions : IServiceOptions {
		private readonly ServiceDefinition m_serviceDefinition = new ServiceDefinition();
		private readonly ServiceCode m_serviceDistrict = new ServiceCode();
		private readonly ServiceCode m_class = new ServiceCode();
		private readonly ServiceCode m_serviceClass1 = new ServiceCode();
		private readonly ServiceCode m_serviceClass2 = new ServiceCode();
		// Service fields are definition data that this module only reads, so copies share them.
		private IServiceField m_serviceField1 = new ServiceField();
		private IServiceField m_serviceField2 = new ServiceField();
		private IServiceField m_serviceField3 = new ServiceField();

		public int ServiceOptionsKey { get; set; }
		public ServiceDefinition ServiceDefinition { get { return m_serviceDefinition; } }
		public ServiceCode ServiceDistrict { get { return m_serviceDistrict; } }
		public ServiceCode Class { get { return m_class; } }
		public ServiceCode ServiceClass1 { get { return m_serviceClass1; } }
		public ServiceCode ServiceClass2 { get { return m_serviceClass2; } }
		public IServiceField ServiceField1 { get { return m_serviceField1; } }
		public IServiceField ServiceField2 { get { return m_serviceField2; } }
		public IServiceField ServiceField3 { get { return m_serviceField3; } }
		public ServiceDefinitionAssetType AssetType { get; set; }
		public ServiceDefinitionType ServiceType { get; set; }
		public double ConsumptionPercentage { get; set; }
		public bool IsBillImperviousAreaOnly { get; set; }
		public bool IsForBuilders { get; set; }
		public bool IsForOwners { get; set; }
		public bool IsForTenants { get; set; }

		/// <summary>Loads the definition with its service fields.</summary>
		public Result LoadByKey() {
			Result result = Result.Success;
			// The key goes in as parameter @p0 and is not built into the SQL. Left unset, it is 0.
			List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM ServiceOptions WHERE ServiceOptionsKey = @p0", ServiceOptionsKey);
			if(rows.Count == 0) {
				// When no row has the key, every value of this object stays as it was.
				result += Result.NoDataFound;
			}
			else {
				// Only the first row is used; the query filters on the key column.
				result += Fill(rows[0]);
			}
			return result;
		}

		public Result CopyFrom(IServiceOptions source) {
			Result result = Result.Success;
			// A null source throws here, before anything has been copied.
			ServiceOptionsKey = source.ServiceOptionsKey;
			// The codes are copied into this object's own instances, so later changes to the
			// source's codes do not show here. The service fields are taken by reference. This
			// method always returns Success.
			m_serviceDefinition.Service = source.ServiceDefinition.Service;
			m_serviceDefinition.ServiceCategory = source.ServiceDefinition.ServiceCategory;
			m_serviceDistrict.Code = source.ServiceDistrict.Code;
			m_class.Code = source.Class.Code;
			m_serviceClass1.Code = source.ServiceClass1.Code;
			m_serviceClass2.Code = source.ServiceClass2.Code;
			m_serviceField1 = source.ServiceField1;
			m_serviceField2 = source.ServiceField2;
			m_serviceField3 = source.ServiceField3;
			AssetType = source.AssetType;
			ServiceType = source.ServiceType;
			ConsumptionPercentage = source.ConsumptionPercentage;
			IsBillImperviousAreaOnly = source.IsBillImperviousAreaOnly;
			IsForBuilders = source.IsForBuilders;
			IsForOwners = source.IsForOwners;
			IsForTenants = source.IsForTenants;
			return result;
		}

		/// <summary>Takes the values of a ServiceOptions row and loads its service fields.</summary>
		internal Result Fill(Dictionary<string, object> row) {
			Result result = Result.Success;
			// Each column is read by the Dictionary indexer, so a row that lacks any of these
			// names throws KeyNotFoundException.
			ServiceOptionsKey = Converter.CastToInt(row["ServiceOptionsKey"]);
			m_serviceDefinition.Service = Converter.CastToString(row["Service"]);
			m_serviceDefinition.ServiceCategory = RowValue.ToEnum<ServiceDefinitionCategory>(row["ServiceCategory"]);
			m_serviceDistrict.Code = Converter.CastToString(row["District"]);
			m_class.Code = Converter.CastToString(row["AccountClass"]);
			m_serviceClass1.Code = Converter.CastToString(row["ServiceClass1"]);
			m_serviceClass2.Code = Converter.CastToString(row["ServiceClass2"]);
			AssetType = RowValue.ToEnum<ServiceDefinitionAssetType>(row["AssetType"]);
			ServiceType = RowValue.ToEnum<ServiceDefinitionType>(row["ServiceType"]);
			ConsumptionPercentage = Converter.CastToDouble(row["ConsumptionPercentage"]);
			IsBillImperviousAreaOnly = RowValue.ToBool(row["IsBillImperviousAreaOnly"]);
			IsForBuilders = RowValue.ToBool(row["IsForBuilders"]);
			IsForOwners = RowValue.ToBool(row["IsForOwners"]);
			IsForTenants = RowValue.ToBool(row["IsForTenants"]);
			// The scalar values are set before the service fields load, so a failed field load
			// still leaves them filled. Each field is replaced even when its key is 1 or less.
			result += LoadServiceField(row["ServiceField1Key"], out m_serviceField1);
			result += LoadServiceField(row["ServiceField2Key"], out m_serviceField2);
			result += LoadServiceField(row["ServiceField3Key"], out m_serviceField3);
			return result;
		}

		/// <summary>A service field with the key; loaded only when the key names a real field (above 1).</summary>
		private static Result LoadServiceField(object key, out IServiceField serviceField) {
			Result result = Result.Success;
			serviceField = new ServiceField();
			serviceField.ServiceFieldKey = Converter.CastToInt(key);
			// Keys of 1 or less give an empty ServiceField that carries that key and is not
			// loaded. For example, key 1 skips LoadByKey, while key 7 calls it.
			if(serviceField.ServiceFieldKey > 1) {
				Result loaded = serviceField.LoadByKey();
				// Only a result with HasFailed is passed on; any other result from LoadByKey is
				// dropped.
				if(loaded.HasFailed) {
					result += loaded;
				}
			}
			return result;
		}
	}

	public interface IServiceOptionsCollection : IEnumerable<IServiceOptions> {
		int Count { get; }
		IServiceOptions this[int index] { get; }

		/// <summary>Loads the definitions with this service, district and account class, ignoring case.</summary>
		Result LoadServices(string service, string district, string accountClass);
	}

	public class ServiceOptionsCollection : ComponentList<IServiceOptions>, IServiceOptionsCollection {

		public Result LoadServices(string service, string district, string accountClass) {
			Result result = Result.Success;
			// Clearing comes first, so a query that finds nothing leaves the list empty and no
			// earlier definitions remain.
			result += Clear();
			// ServiceOptionsKey > 1 leaves out keys 0 and 1, which is the same threshold
			// LoadServiceField uses. COLLATE NOCASE makes the three comparisons case-insensitive,
			// so "water" matches "WATER". Ordering by key keeps the index order stable between
			// loads.
			List<Dictionary<string, object>> rows = Database.Query("SELECT * FROM ServiceOptions WHERE ServiceOptionsKey > 1 AND Service = @p0 COLLATE NOCASE AND District = @p1 COLLATE NOCASE AND AccountClass = @p2 COLLATE NOCASE ORDER BY ServiceOptionsKey",
				service, district, accountClass);
			foreach(Dictionary<string, object> row in rows) {
				ServiceOptions serviceOptions = new ServiceOptions();
				// The object is added whatever Fill returns, so a definition whose service field
				// failed to load still appears in the list. The failure shows only in the returned
				// Result.
				result += serviceOptions.Fill(row);
				result += Add(serviceOptions);
			}
			return result;
		}
	}
}
