/*
 * Holds the eight columns of one AddressTemplate row and moves them between this object and the
 * table. LoadByKey and LoadByID pass their query rows to Fill, which either takes the first row or
 * reports no data found. Add inserts a row and adopts the key it returns. Update writes every
 * column back under the current key. Clear resets the key to NullDefault.IntDefault and each
 * string to NullDefault.StringDefault.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.Billing {

	/// <summary>An address template: the account values and services that an address starts with.</summary>
	public interface IAddressTemplate {
		int AddressTemplateKey { get; set; }
		string TemplateID { get; set; }
		string Description { get; set; }
		string BillingCycle { get; set; }
		string Area { get; set; }
		string AccountClass { get; set; }
		string Group { get; set; }
		string SubGroup { get; set; }

		Result LoadByKey();
		Result LoadByID();
		Result Add();
		Result Update();
		Result Clear();
	}

	public class AddressTemplate : IAddressTemplate {

		public int AddressTemplateKey { get; set; }
		public string TemplateID { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;
		public string BillingCycle { get; set; } = NullDefault.StringDefault;
		public string Area { get; set; } = NullDefault.StringDefault;
		public string AccountClass { get; set; } = NullDefault.StringDefault;
		public string Group { get; set; } = NullDefault.StringDefault;
		public string SubGroup { get; set; } = NullDefault.StringDefault;

		public Result LoadByKey() {
			// This query matches on the key alone, so unlike LoadByID it does not skip keys of 1
			// or less.
			return Fill(Database.Query("SELECT * FROM AddressTemplate WHERE AddressTemplateKey = @p0", AddressTemplateKey));
		}

		/// <summary>Loads the template whose ID matches TemplateID, ignoring case and surrounding spaces.</summary>
		public Result LoadByID() {
			// Rows keyed 1 or less are left out. If several templates match after trimming and
			// upper-casing, Fill takes whichever row the query returns first.
			return Fill(Database.Query("SELECT * FROM AddressTemplate WHERE AddressTemplateKey > 1 AND UPPER(TRIM(TemplateID)) = UPPER(TRIM(@p0))", TemplateID));
		}

		public Result Add() {
			Result result = Result.Success;
			// Group is quoted in the SQL text. The value that Database.Insert returns replaces
			// AddressTemplateKey, so a later Update or LoadByKey addresses the new row.
			AddressTemplateKey = Database.Insert("INSERT INTO AddressTemplate (TemplateID, Description, BillingCycle, Area, AccountClass, \"Group\", SubGroup) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
				TemplateID, Description, BillingCycle, Area, AccountClass, Group, SubGroup);
			return result;
		}

		public Result Update() {
			Result result = Result.Success;
			// Every column is written, so any property still at its default overwrites the stored
			// value. The key is used only in the WHERE clause.
			Database.Execute("UPDATE AddressTemplate SET TemplateID = @p0, Description = @p1, BillingCycle = @p2, Area = @p3, AccountClass = @p4, \"Group\" = @p5, SubGroup = @p6 WHERE AddressTemplateKey = @p7",
				TemplateID, Description, BillingCycle, Area, AccountClass, Group, SubGroup, AddressTemplateKey);
			return result;
		}

		public Result Clear() {
			Result result = Result.Success;
			AddressTemplateKey = NullDefault.IntDefault;
			TemplateID = NullDefault.StringDefault;
			Description = NullDefault.StringDefault;
			BillingCycle = NullDefault.StringDefault;
			Area = NullDefault.StringDefault;
			AccountClass = NullDefault.StringDefault;
			Group = NullDefault.StringDefault;
			SubGroup = NullDefault.StringDefault;
			return result;
		}

		/// <summary>Takes the first row; no row gives no-data-found and changes nothing.</summary>
		private Result Fill(List<Dictionary<string, object>> rows) {
			Result result = Result.Success;
			if(rows.Count == 0) {
				result += Result.NoDataFound;
			}
			else {
				Dictionary<string, object> row = rows[0];
				// The Group column is read under its plain name, even though the SQL statements
				// quote it.
				AddressTemplateKey = Converter.CastToInt(row["AddressTemplateKey"]);
				TemplateID = Converter.CastToString(row["TemplateID"]);
				Description = Converter.CastToString(row["Description"]);
				BillingCycle = Converter.CastToString(row["BillingCycle"]);
				Area = Converter.CastToString(row["Area"]);
				AccountClass = Converter.CastToString(row["AccountClass"]);
				Group = Converter.CastToString(row["Group"]);
				SubGroup = Converter.CastToString(row["SubGroup"]);
			}
			return result;
		}
	}
}
