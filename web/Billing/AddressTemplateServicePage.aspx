<%@ Page Language="C#" Inherits="Welririx.Billing.AddressTemplateServicePage" %>
<w:NavigationBar ID="nbAddrTmpltService" runat="server"><w:Button ID="btnSave" runat="server" Text="Save" EventName="OnSaveAddressTemplateService" ValidatesPageControls="false" /><w:Button ID="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" /></w:NavigationBar>
<w:GroupArea ID="gaServiceDef" runat="server" Title="Service definition">
	<w:EditBox ID="ebService" runat="server" Caption="Service" BindingPath="AddressTemplateService.ServiceOptions.ServiceDefinition.Service" PopupEvent="OnClickPopupServiceDefinition" />
	<w:EditBox ID="ebDistrict" runat="server" Caption="District" BindingPath="AddressTemplateService.ServiceOptions.ServiceDistrict.Code" />
	<w:EditBox ID="ebAccountClass" runat="server" Caption="Account class" BindingPath="AddressTemplateService.ServiceOptions.Class.Code" />
	<w:Label ID="lblLoadOrEditService" runat="server" Text="Load" ClickEvent="OnClickLoadOrEditServiceDefinition" />
</w:GroupArea>
<w:GroupArea ID="gaAddrTmpltServices" runat="server" Title="Service">
	<w:CheckBox ID="chkIncInBuilderAccount" runat="server" Caption="Include in builder account" BindingPath="AddressTemplateService.ServiceOptions.IsForBuilders" />
	<w:EditBox ID="ebClass1" runat="server" Caption="Class 1" />
	<w:EditBox ID="ebClass2" runat="server" Caption="Class 2" />
	<w:EditBox ID="ebConsumptionBillable" runat="server" Caption="Consumption billable %" />
	<w:EditBox ID="ebImperviousArea" runat="server" Caption="Impervious area %" />
	<w:EditBox ID="ebServiceType" runat="server" Caption="Service type" />
</w:GroupArea>
<w:UserControlContainer ID="UCCServiceField" runat="server" />
<w:UserControlContainer ID="UCCQuantityGarbageField" runat="server" />
