<%@ Control Language="C#" %>
<w:Grid ID="gdAddressTemplateServices" runat="server" BindingPath="AddressTemplateServiceCollection" KeyField="AddressTemplateServiceKey" OrderIndexColumn="DisplayOrder" AddEvent="OnClickAddAddressTemplateService" EditEvent="OnClickEditAddressTemplateService" DeleteEvent="OnClickDeleteAddressTemplateService">
	<w:GridColumn ID="gcDisplayOrder" runat="server" DataField="DisplayOrder" HeaderText="Order" />
	<w:GridColumn ID="gcService" runat="server" DataField="ServiceOptions.ServiceDefinition.Service" HeaderText="Service" />
	<w:GridColumn ID="gcDistrict" runat="server" DataField="ServiceOptions.ServiceDistrict.Code" HeaderText="District" />
	<w:GridColumn ID="gcAccountClass" runat="server" DataField="ServiceOptions.Class.Code" HeaderText="Account class" />
	<w:GridColumn ID="gcIsForBuilders" runat="server" DataField="IsForBuilders" HeaderText="Builders" />
	<w:GridColumn ID="gcIsForOwners" runat="server" DataField="IsForOwners" HeaderText="Owners" />
	<w:GridColumn ID="gcIsForTenants" runat="server" DataField="IsForTenants" HeaderText="Tenants" />
</w:Grid>
