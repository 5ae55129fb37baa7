using System;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for AddressTemplateServicePage.
	/// </summary>
	public class AddressTemplateServicePage : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// These fields are bound to the controls in the markup by matching ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbAddrTmpltService;
		protected Welririx.UI.Web.Controls.GroupArea gaServiceDef;
		protected Welririx.UI.Web.Controls.EditBox ebService;
		protected Welririx.UI.Web.Controls.EditBox ebDistrict;
		protected Welririx.UI.Web.Controls.EditBox ebAccountClass;
		protected Welririx.UI.Web.Controls.GroupArea gaAddrTmpltServices;
		protected Welririx.UI.Web.Controls.CheckBox chkIncInBuilderAccount;
		protected Welririx.UI.Web.Controls.EditBox ebClass1;
		protected Welririx.UI.Web.Controls.EditBox ebClass2;
		protected Welririx.UI.Web.Controls.EditBox ebConsumptionBillable;
		protected Welririx.UI.Web.Controls.EditBox ebImperviousArea;
		protected Welririx.UI.Web.Controls.EditBox ebServiceType;
	
		#region HandlerMethod
	    /// <summary>
	    /// Attached to Load by InitializeComponent below; does nothing on load.
	    /// </summary>
	    private void Page_Load(object sender, EventArgs e)
		{
		}

	    /// <summary>
	    /// InitializeComponent runs before base.OnInit, so the Load handler is attached well before
	    /// Load is raised.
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
		#endregion HandlerMethod
	}
}
