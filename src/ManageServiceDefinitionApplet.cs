/*
 * Lists the service definitions of one category in a search grid and returns the chosen
 * definition's ServiceOptionsKey to the caller. InitView saves the category in view state before
 * building the view, because CategoryOperatives reads it back there and again on each
 * PerformSearch. SearchSelectButtonClicked reads the first selected grid row and closes the modal
 * view with that key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing {

	/// <summary>
	/// Picker of the service definitions (service, district, account class) of one category; Select
	/// closes it with the chosen ServiceOptionsKey.
	/// </summary>
	public class ManageServiceDefinitionApplet : SearchApplet {

		private const string m_SERVICEDEFINITIONPAGE = "ManageServiceDefinition.ascx";
		private const string m_PRODUCTFAMILY = "Billing";
		private const string m_SVCATEGORY = "Category";

		protected override string PageUrl {
			get { return PagePath + "/" + m_SERVICEDEFINITIONPAGE; }
		}

		public Result InitView(string p_sCategory) {
			Result result = Result.Success;
			this.SaveStateValue(m_SVCATEGORY, p_sCategory);
			result += base.SetViewTabTitle("Service Definitions");
			result += base.InitView(true, true, PageUrl, this.CategoryOperatives());
			return result;
		}

		public override Result PerformSearch() {
			return base.PerformSearch(this.CategoryOperatives(), false);
		}

		public override Result SearchSelectButtonClicked() {
			Result result = Result.Success;
			GridState gridState = this.GetControlValueContaining("gdServiceDefinition") as GridState;
			// Only the first selected row counts. With no grid state or no selection, a message
			// box opens and the view stays open.
			if(gridState != null && gridState.SelectedRows.Count > 0) {
				GridState.GridRow row = (GridState.GridRow)gridState.SelectedRows[0];
				result += this.CloseModalView(Converter.CastToInt(row.Cells["ServiceOptions.ServiceOptionsKey"].Value));
			}
			else {
				result += this.OpenMessageBox("Choose a service definition first.");
			}
			return result;
		}

		private DBOperativeCollection CategoryOperatives() {
			DBOperativeCollection dbOpCol = new DBOperativeCollection();
			// Keys of 1 or less are excluded, as in the billing queries.
			dbOpCol.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "ServiceOptions.ServiceOptionsKey", ComparisonOperator.Greater, 1));
			// The category is read from state on every call, so each search keeps the filter that
			// InitView set.
			dbOpCol.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "ServiceOptions.ServiceCategory", ComparisonOperator.Like, Converter.CastToString(this.GetStateValue(m_SVCATEGORY))));
			return dbOpCol;
		}
	}
}
