<%@ Control Language="C#" Inherits="Welririx.Billing.AddressTemplateTemplateIDSearch" %>
<w:SearchGridLayout ID="sglTemplateID" runat="server">
	<w:GroupArea ID="gaTemplateID" runat="server" Title="Template ID">
		<w:EditBox ID="ebTemplateID" runat="server" Caption="Template ID" BindingPath="AddressTemplate.TemplateID" />
		<w:EditBox ID="ebDesc" runat="server" Caption="Description" BindingPath="AddressTemplate.Description" />
	</w:GroupArea>
	<w:GroupArea ID="gaTemplateIDResults" runat="server" Title="Results">
		<w:Grid ID="gdTemplateID" runat="server" KeyField="AddressTemplate.AddressTemplateKey" Selectable="true">
			<w:GridColumn ID="gcAddressTemplateKey" runat="server" DataField="AddressTemplate.AddressTemplateKey" HeaderText="Key" Visible="false" />
			<w:GridColumn ID="gcTemplateID" runat="server" DataField="AddressTemplate.TemplateID" HeaderText="Template ID" />
			<w:GridColumn ID="gcDescription" runat="server" DataField="AddressTemplate.Description" HeaderText="Description" />
		</w:Grid>
	</w:GroupArea>
</w:SearchGridLayout>
