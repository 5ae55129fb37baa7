/*
 * Runs a search over address templates in the Billing product family and shows the results in the
 * AddressTemplateTemplateIDSearch.ascx control under PagePath. InitView builds the first filter
 * set, while PerformSearch rebuilds the filters on its own when a search is rerun.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.Search;

namespace Welririx.Billing {

	/// <summary>
	/// Summary description for AddressTemplateTemplateIDSearchApplet.
	/// </summary>
	public class AddressTemplateTemplateIDSearchApplet : SearchApplet {

		private const string m_ADDRESSTEMPLATESEARCHPAGE = "AddressTemplateTemplateIDSearch.ascx";
		private const string m_PRODUCTFAMILY = "Billing";

		#region Properties

		protected override string PageUrl {
			get { return PagePath + "/" + m_ADDRESSTEMPLATESEARCHPAGE; }
		}

		#endregion Properties

		#region Methods 

		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
		}

		public Result InitView(string p_sTemplateID) {
			Result result = Result.Success;
			DBOperativeCollection dbOpCol = new DBOperativeCollection();
			// Keeps only keys greater than 1, so a template with key 1 is left out and key 2 is
			// shown.
			dbOpCol.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "AddressTemplate.AddressTemplateKey", ComparisonOperator.Greater, 1));
			// p_sTemplateID must not be null, since Trim is called on it; the Like filter is added
			// only when the trimmed value differs from NullDefault.StringDefault.
			if(!p_sTemplateID.Trim().Equals(NullDefault.StringDefault)){
				dbOpCol.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "AddressTemplate.TemplateID", ComparisonOperator.Like, p_sTemplateID));
			}
			result += base.InitView(true, true, PageUrl, dbOpCol);
			return result;
		}	
		
	
		protected override Result InitialLoad() {
			Result result = Result.Success;

			result += base.InitialLoad();

			return result;
		}

		public override Result PerformSearch() {
			Result result = Result.Success;

			//Search values.
			DBOperativeCollection dbOpCol = new DBOperativeCollection(); 
			// Only the key filter is rebuilt here, so the template ID filter from InitView is not
			// reapplied.
			dbOpCol.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "AddressTemplate.AddressTemplateKey", ComparisonOperator.Greater, 1));
			//Result
			result += base.PerformSearch(dbOpCol, false);
			return result;
		}

		#endregion Methods
	}
}
