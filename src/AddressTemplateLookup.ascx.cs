/*
 * Code-behind for a user control that holds address template search fields and a results grid.
 * ASP.NET assigns each protected field to the control in the markup that has the same ID, so a
 * field renamed without its markup ID stays null. During initialization the class subscribes
 * Page_Load to Load, and Page_Load does nothing.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for AddressTemplateLookup.
	/// </summary>
	public class AddressTemplateLookup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.SearchGridLayout sglContainer;
		protected Welririx.UI.Web.Controls.GroupArea gaAddrTmpltLookupOptions;
		protected Welririx.UI.Web.Controls.EditBox ebTemplateID;
		protected Welririx.UI.Web.Controls.EditBox ebDesc;
		protected Welririx.UI.Web.Controls.EditBox ebBillingCycle;
		protected Welririx.UI.Web.Controls.EditBox ebArea;
		protected Welririx.UI.Web.Controls.EditBox ebAccountClass;
		protected Welririx.UI.Web.Controls.EditBox ebGroup;
		protected Welririx.UI.Web.Controls.EditBox ebSubGroup;
		protected Welririx.UI.Web.Controls.GroupArea gaLookupResults;
		protected Welririx.UI.Web.Controls.Grid gdLookupAddrTmplt;
		protected Welririx.UI.Web.Controls.GridColumn gcAddressTemplateKey;
		protected Welririx.UI.Web.Controls.GridColumn gcTemplateID;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcBillingCycle;
		protected Welririx.UI.Web.Controls.GridColumn gcAccountClass;
		protected Welririx.UI.Web.Controls.GridColumn gcArea;
		protected Welririx.UI.Web.Controls.GridColumn gcGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcSubGroup;
	
		/// <summary>
		/// Runs on every request, postbacks included, and its body is empty.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
	    /// <summary>
	    /// InitializeComponent runs before base.OnInit, so the Load handler is attached well before
	    /// the Load event is raised later in the lifecycle.
	    /// </summary>
	    override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
        
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion Web Form Designer generated code
	}
}
