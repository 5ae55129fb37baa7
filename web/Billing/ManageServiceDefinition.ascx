<%@ Control Language="C#" %>
<w:SearchGridLayout ID="sglServiceDefinition" runat="server">
	<w:GroupArea ID="gaServiceDefinitionOptions" runat="server" Title="Service definitions">
		<w:EditBox ID="ebService" runat="server" Caption="Service" BindingPath="ServiceOptions.Service" />
		<w:EditBox ID="ebDistrict" runat="server" Caption="District" BindingPath="ServiceOptions.District" />
		<w:EditBox ID="ebAccountClass" runat="server" Caption="Account class" BindingPath="ServiceOptions.AccountClass" />
	</w:GroupArea>
	<w:GroupArea ID="gaServiceDefinitionResults" runat="server" Title="Results">
		<w:Grid ID="gdServiceDefinition" runat="server" KeyField="ServiceOptions.ServiceOptionsKey" Selectable="true">
			<w:GridColumn ID="gcServiceOptionsKey" runat="server" DataField="ServiceOptions.ServiceOptionsKey" HeaderText="Key" Visible="false" />
			<w:GridColumn ID="gcService" runat="server" DataField="ServiceOptions.Service" HeaderText="Service" />
			<w:GridColumn ID="gcDistrict" runat="server" DataField="ServiceOptions.District" HeaderText="District" />
			<w:GridColumn ID="gcAccountClass" runat="server" DataField="ServiceOptions.AccountClass" HeaderText="Account class" />
		</w:Grid>
	</w:GroupArea>
</w:SearchGridLayout>
