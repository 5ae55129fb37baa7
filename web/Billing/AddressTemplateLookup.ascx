<%@ Control Language="C#" Inherits="Welririx.Billing.AddressTemplateLookup" %>
<w:SearchGridLayout ID="sglContainer" runat="server">
	<w:GroupArea ID="gaAddrTmpltLookupOptions" runat="server" Title="Lookup Address Templates">
		<w:EditBox ID="ebTemplateID" runat="server" Caption="Template ID" BindingPath="AddressTemplate.TemplateID" PopupEvent="OnClickPopupAddressTemplateIDs" />
		<w:EditBox ID="ebDesc" runat="server" Caption="Description" BindingPath="AddressTemplate.Description" />
		<w:EditBox ID="ebBillingCycle" runat="server" Caption="Billing cycle" BindingPath="AddressTemplate.BillingCycle" />
		<w:EditBox ID="ebArea" runat="server" Caption="Area" BindingPath="AddressTemplate.Area" />
		<w:EditBox ID="ebAccountClass" runat="server" Caption="Account class" BindingPath="AddressTemplate.AccountClass" />
		<w:EditBox ID="ebGroup" runat="server" Caption="Group" BindingPath="AddressTemplate.Group" />
		<w:EditBox ID="ebSubGroup" runat="server" Caption="Sub group" BindingPath="AddressTemplate.SubGroup" />
	</w:GroupArea>
	<w:GroupArea ID="gaLookupResults" runat="server" Title="Results">
		<w:Grid ID="gdLookupAddrTmplt" runat="server" KeyField="AddressTemplate.AddressTemplateKey" OpenApplet="Welririx.Billing.ManageAddressTemplateApplet">
			<w:GridColumn ID="gcAddressTemplateKey" runat="server" DataField="AddressTemplate.AddressTemplateKey" HeaderText="Key" Visible="false" />
			<w:GridColumn ID="gcTemplateID" runat="server" DataField="AddressTemplate.TemplateID" HeaderText="Template ID" />
			<w:GridColumn ID="gcDescription" runat="server" DataField="AddressTemplate.Description" HeaderText="Description" />
			<w:GridColumn ID="gcBillingCycle" runat="server" DataField="AddressTemplate.BillingCycle" HeaderText="Billing cycle" />
			<w:GridColumn ID="gcAccountClass" runat="server" DataField="AddressTemplate.AccountClass" HeaderText="Account class" />
			<w:GridColumn ID="gcArea" runat="server" DataField="AddressTemplate.Area" HeaderText="Area" />
			<w:GridColumn ID="gcGroup" runat="server" DataField="AddressTemplate.Group" HeaderText="Group" />
			<w:GridColumn ID="gcSubGroup" runat="server" DataField="AddressTemplate.SubGroup" HeaderText="Sub group" />
		</w:Grid>
	</w:GroupArea>
</w:SearchGridLayout>
