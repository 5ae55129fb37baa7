<%@ Page Language="C#" Inherits="Welririx.Billing.ManageAddressTemplate" %>
<w:GroupArea ID="gaAddressTemplate" runat="server" Title="Address Template">
	<w:EditBox ID="ebTemplateID" runat="server" Caption="Template ID" BindingPath="AddressTemplate.TemplateID" Required="true" />
	<w:EditBox ID="ebDesc" runat="server" Caption="Description" BindingPath="AddressTemplate.Description" />
	<w:Label ID="lblAccountFields" runat="server" Text="Account fields" />
	<w:EditBox ID="ebBillingCycle" runat="server" Caption="Billing cycle" BindingPath="AddressTemplate.BillingCycle" />
	<w:EditBox ID="ebArea" runat="server" Caption="Area" BindingPath="AddressTemplate.Area" />
	<w:EditBox ID="ebAccountClass" runat="server" Caption="Account class" BindingPath="AddressTemplate.AccountClass" />
	<w:EditBox ID="ebGroup" runat="server" Caption="Group" BindingPath="AddressTemplate.Group" />
	<w:EditBox ID="ebSubGroup" runat="server" Caption="Sub group" BindingPath="AddressTemplate.SubGroup" />
</w:GroupArea>
<w:NavigationBar ID="nbAddressTemplate" runat="server"><w:Button ID="btnSave" runat="server" Text="Save" EventName="OnSaveAddressTemplate" /></w:NavigationBar>
<w:UserControlContainer ID="uccAddressTemplateServices" runat="server" />
