using System;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing {

	/// <summary>
	/// Code behind for the Manage Address Template Applet
	/// </summary>
	public class ManageAddressTemplate  : InfoViewerPage {

		/// <summary>
		/// Controls are declared without initialisers; the page framework binds each one by
		/// matching its field name to a control ID in the markup, so renaming a field breaks that
		/// binding.
		/// </summary>
		protected NavigationBar nbAddressTemplate;
		protected EditBox ebTemplateID;
		protected EditBox ebBillingCycle;
		protected EditBox ebArea;
		protected EditBox ebAccountClass;
		protected EditBox ebGroup;
		protected EditBox ebSubGroup;
		protected EditBox ebDesc;
		protected UserControlContainer uccAddressTemplateServices;
		protected GroupArea gaAddressTemplate;
		protected Label lblAccountFields;

		#region Event Handlers

		private void Page_Load(object sender, EventArgs e) {
		}

		#endregion Event Handlers

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit so Page_Load is attached before the base
		/// class raises any init-time work.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion Web Form Designer generated code
	}
}
