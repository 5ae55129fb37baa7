using System;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.Search;


namespace Welririx.Billing
{
	/// <summary>
	/// Search applet for looking up address templates.
	/// </summary>
	public class AddressTemplateLookupApplet : SearchApplet
	{
		#region Member Declarations
		private const string m_ADDRESSTEMPLATELOOKUPPAGE = "AddressTemplateLookup.ascx";
		private const string m_ADDRESSTEMPLATETEMPLATEIDSEARCHAPPLETMoniker = "Welririx.Billing.AddressTemplateTemplateIDSearchApplet";
		/// <summary>
		/// Matched against control names by GetControlValueContaining; must stay in step with the
		/// edit box ID in AddressTemplateLookup.ascx.
		/// </summary>
		private const string m_TemplateIDEditBox = "ebTemplateID";
		private const string m_PRODUCTFAMILY = "Billing";
		#endregion Member Declarations

		#region ResultCodesApplet Structure
	    /// <summary>
		/// Result codes used by this applet.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const Int64 NOTFOUNDControl	= 0;
		}
		#endregion ResultCodesApplet Structure

		#region Properties
		/// <summary>
		/// This property returns the specific address page to load
		/// </summary>
		override protected string PageUrl
		{
			get
			{
				// For example, a PagePath of "Billing/AddressTemplateApplet" gives
				// "Billing/AddressTemplateApplet/AddressTemplateLookup.ascx".
				return PagePath + "/" + m_ADDRESSTEMPLATELOOKUPPAGE;
			}
		}
		#endregion Properties

		#region HouseKeeping Methods
		/// <summary>
        /// Override function that cleans up any state settings.
		/// </summary>
		override protected void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Overrides the base method that initalizes the view.
		/// 
		/// This method is called the first time the applet is loaded.
		/// </summary>
		/// <returns>Result of the call</returns>
		override public Result InitView()
		{
			Result result = Result.Success;
			result += base.InitView(false, this.PageUrl);
			return result;
		}

		/// <summary>
		/// Called on the first load of the applet.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess)
			{
				result += base.SetViewTabTitle(ServerApplication.Strings.LoadLocalString("LookupAddressTemplates", this));
				// Each step runs only if the ones before it succeeded, so a failed step leaves the
				// later title and nav bar changes undone.
				if (result.IsSuccess)
				{
					result += this.SetNavigationBarButtons();
				}
			}
			return result;
		}

		/// <summary>
		/// Performs a logical search on the grid.
		/// </summary>
		/// <returns></returns>
		override public Result PerformSearch()
		{
			Result result		= Result.Success;
			DBOperativeCollection dbOperativeCollection = new DBOperativeCollection();
			
			// Every search adds AddressTemplateKey > 1 on top of the form criteria, so templates
			// with a key of 1 or lower are never listed.
			dbOperativeCollection.Add(new IDOperativeByCommonID(m_PRODUCTFAMILY, "AddressTemplate.AddressTemplateKey", ComparisonOperator.GreaterThan, 1));
			result += base.PerformSearch(dbOperativeCollection, false);

			return result;
		}

		/// <summary>
		/// Called when the template ID popup is clicked, pops up
		/// the AddressTemplateTemplateIDSearchApplet
		/// </summary>
		/// <returns>Result of the call</returns>
		public Result OnClickPopupAddressTemplateIDs()
		{
			Result result  = Result.Success;
			// The ID already typed in the box, possibly empty, is passed on to the picker.
			string templateID = Converter.CastToString(base.GetControlValueContaining(AddressTemplateLookupApplet.m_TemplateIDEditBox));
			result += base.CallChildApplet(AddressTemplateLookupApplet.m_ADDRESSTEMPLATETEMPLATEIDSEARCHAPPLETMoniker, new EventDelegate(this.OnCloseAddressTemplateID), templateID);
			return result;
		}

		/// <summary>
		/// Handles the closing of the Address-->TemplateID popup.
		/// </summary>
		/// <param name="p_objAddressTemplateID">Grid state of the selected template.</param>
		/// <returns>Result of the call</returns>
		public Result OnCloseAddressTemplateID(params object[] p_objAddressTemplateID)
		{
			Result result  = Result.Success;
			// No arguments, or a first argument that is not a GridState, leaves the form
			// unchanged.
			if (p_objAddressTemplateID.Length > 0)
			{
				GridState gridState = p_objAddressTemplateID[0] as GridState;
				if (gridState != null)
				{
					// Only the first selected row is used, and at least one row must be selected.
					GridState.GridRow selectedRow = (GridState.GridRow) gridState.SelectedRows[0];
					string templateID  = Converter.CastToString(selectedRow.Cells["AddressTemplate.TemplateID"].Value);
					// Writes the chosen ID into the control named by VContext.SourceID.
					result += base.SetControlValue(base.VContext.SourceID, templateID);
				}
            }
			return result;

		}

		/// <summary>
		/// Hides the select button on the navbar.
		/// </summary>
		/// <returns>Result of the call</returns>
		private Result SetNavigationBarButtons()
		{
			Result result = Result.Success;
			NavigationBar navBar = this.FindControl("SearchDefaultNavBar") as NavigationBar;

			if (navBar != null) 
				{
				// The cast in foreach throws if the nav bar holds any control that is not an
				// Welririx Button.
				foreach (Welririx.UI.Web.Controls.Button btnnav in navBar.Controls)
				{
					if (btnnav.ID.Equals("SearchSelectButton"))
					{
						btnnav.Visible = false;
					}
				}
			}
			else
			{
				// A missing nav bar is reported as a critical result instead of throwing.
				result += new Result(
					this,
					AddressTemplateLookupApplet.ResultCodesApplet.NOTFOUNDControl,
					ResultSeverity.Critical,
					ServerApplication.Strings.LoadLocalString("SetNavigationBarButtonsNavBarCoundNotBeReferenced", this));
			}
			return result;
		}

		#endregion HouseKeeping
	}
}
