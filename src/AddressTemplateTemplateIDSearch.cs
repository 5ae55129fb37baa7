using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Search;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.Billing {

	/// <summary>
	/// Summary description for AddressTemplateTemplateIDSearch.
	/// </summary>
	public class AddressTemplateTemplateIDSearch : System.Web.UI.UserControl {

		/// <summary>
		/// These fields are bound by name to the control IDs in the search markup; each grid column
		/// field must match a column ID there.
		/// </summary>
		protected SearchGridLayout sglTemplateID;
		protected GroupArea gaTemplateID;
		protected EditBox ebTemplateID;
		protected EditBox ebDesc;
		protected Grid gdTemplateID;
		protected GridColumn gcAddressTemplateKey;
		protected GridColumn gcTemplateID;
		protected GridColumn gcDescription;

		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e) {
		}
		#endregion Event Handlers

		#region Web Form Designer generated code

		/// <summary>
		/// Handlers are wired before base.OnInit so the Load subscription exists before the base
		/// user control initialises.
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
