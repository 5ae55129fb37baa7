/*
 * Drives a modal dialog that adds or edits one service entry of an address template. It keeps a
 * single IAddressTemplateService component in CompList under m_ADDRESSTEMPLATESERVICE, and that
 * component is the state the handlers read and write. SetDefaultValues has to run first because it
 * creates and registers the component; InitView then opens the window and stamps the service key,
 * template key and next display order onto it. InitialLoad renders a stored service at once,
 * building its service fields and its quantity or garbage rows at run time with DynamicGUI; a new
 * service waits until the user picks or loads a service definition, which
 * ValidateServiceDefinition checks and then renders. On save, the typed service field values and
 * the item quantities are validated, and ManageAddressTemplateService runs and the view closes
 * only when all of them pass.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.Billing
{
    /// <summary>
    /// The class declares only constants and methods. Per-dialog state lives in the CompList
    /// component and in the page's controls, so most handlers start by fetching that component and
    /// add a NULLComponent error when it is missing.
    /// </summary>
    public class AddressTemplateServiceApplet : ChildVisualApplet
    {
        /// <summary>
        /// These codes are attached to the error Results this applet builds. NULLComponent means a
        /// component could not be created or is absent from CompList. FAILEDOperation means a step
        /// such as a Load, a view swap or the base initialisation failed. NULLControl means
        /// FindControl did not return the expected group area or label.
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent = 0;
            public const long FAILEDOperation = 1;
            public const long NULLControl = 2;
        }

        const string m_QUANTITYFIELDS = "QuantityFieldCollection";
        const string m_QUANTITYITEMS = "QuantityItemCollection";
        const string m_GARBAGEITEMS = "GarbageItemCollection";
        /// <summary>
        /// This is the CompList ID of the address template service component. SetDefaultValues
        /// registers the component under it, and every later lookup through CompList.GetByID uses
        /// the same string, so the two must stay identical.
        /// </summary>
        const string m_ADDRESSTEMPLATESERVICE = "AddressTemplateService";
        const string m_SERVICEOPTION = "ServiceOption";
        const string m_ADDRESSTEMPLATEGRBAGEFIELDS = "AddressTemplateGarbageFieldCollection";
        const string m_ADDRESSTEMPLATEGARBAGEITEMS = "AddressTemplateGarbageItemCollection";
        const string m_ADDRESSTEMPLATEQTYITEMS = "AddressTemplateQtyCollection";
        /// <summary>
        /// NewComponent creates business components from these monikers. The service, item and
        /// field monikers are also passed to AddEditBox as the binding target, next to binding
        /// paths such as "AddressTemplateGarbageItem.QuantityAtAddress", so renaming one changes
        /// both creation and binding.
        /// </summary>
        const string m_ADDRESSTEMPLATESERVICEMoniker = "Welririx.Billing.AddressTemplateService";
        const string m_ADDRESSTEMPLATESERVICESMoniker = "Welririx.Billing.AddressTemplateServiceCollection";
        const string m_QUANTITYFIELDSMoniker = "Welririx.Billing.QuantityFieldCollection";
        const string m_QUANTITYITEMSMoniker = "Welririx.Billing.QuantityItemCollection";
        const string m_GARBAGEITEMSMoniker = "Welririx.Billing.GarbageItemCollection";
        const string m_SERVICEFIELDMoniker = "welririx.Billing.ServiceField";
        const string m_SERVICEFIELDVALUESMoniker = "welririx.Billing.ServiceFieldValueCollection";
        const string m_SERVICEOPTIONSMoniker = "welririx.Billing.ServiceOptions";
        const string m_SERVICEOPTIONSSMoniker = "Welririx.Billing.ServiceOptionsCollection";
        const string m_ADDRESSTEMPLATEQUANTITYFIELDMoniker = "Welririx.Billing.AddressTemplateQtyField";
        const string m_ADDRESSTEMPLATEQUANTITYITEMMoniker = "Welririx.Billing.AddressTemplateQtyItem";
        const string m_ADDRESSTEMPLATEGARBAGEFIELDMoniker = "Welririx.Billing.AddressTemplateGarbageField";
        const string m_ADDRESSTEMPLATEGARBAGEITEMMoniker = "Welririx.Billing.AddressTemplateGarbageItem";
        const string m_ADDRESSTEMPLATESERVICEPAGE = "AddressTemplateServicePage.aspx";
        /// <summary>
        /// This path starts with a slash because it is appended straight to PagePath. The other
        /// control paths are written with their own "/" at the call site.
        /// </summary>
        const string m_ADDRESSTEMPLATESERVICEBLANKPage = "/AddressTemplateServiceBlank.ascx";

        /// <summary>
        /// These are the width, height and title given to OpenModalWindow by both InitView
        /// overloads, so both entry points open the same-sized window.
        /// </summary>
        const int m_WIDTH = 533;
        const int m_HEIGHT = 525;
        const string m_PAGETITLE = "Service";

        /// <summary>
        /// These are message IDs, not message texts. DisplayMessage resolves each one through
        /// LoadLocalString and, when it is called with values, formats them into the resolved text.
        /// Examples are the list of allowed service field values or a range such as "1 and 5".
        /// </summary>
        const string m_INVALIDSERVICEFIELDVALUE = "InvalidServiceFieldValue";
        const string m_SERVICEALREADYEXISTS = "ServiceAlreadyExists";
        const string m_SERVICEDEFNOTFOUND = "ServiceDefNotFound";
        const string m_INVALIDRANGEVALUE = "InvalidRangeValue";
        const string m_VALUEOUTOFRANGE = "ValueOutOfRange";
        const string m_ACCOUNTBASEDSERVICE = "AccountBasedService";
        const string m_NOTCLICKEDLOADLINK = "NOTCLICKEDLoadLink";
        const string m_REQUIREDSERVICE = "REQUIREDService";

        /// <summary>
        /// These are IDs of fixed controls on the service page. They are read and written through
        /// GetControlValueContaining, SetControlValueContaining, SetControlAttribute and
        /// FindControl; the rows built at run time use generated IDs instead.
        /// </summary>
        const string m_SERVICETYPEEditBox = "ebServiceType";
        const string m_CONSUMPTIONBILLABLEEditBox = "ebConsumptionBillable";
        const string m_LOADOREDITSERVICELable = "lblLoadOrEditService";
        const string m_SERVICECLASS1EditBox = "ebClass1";
        const string m_SERVICECLASS2EditBox = "ebClass2";
        const string m_IMPERVIOUSAREAEditBox = "ebImperviousArea";
        const string m_SERVICEEditBox = "ebService";

        /// <summary>
        /// The URL is built from PagePath, a slash and the page name. For a PagePath of
        /// "Billing/Setup" it would be "Billing/Setup/AddressTemplateServicePage.aspx".
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath +"/" + m_ADDRESSTEMPLATESERVICEPAGE;
            }		
        }

        /// <summary>
        /// The service component is created only after the base defaults succeed. If the base step
        /// fails, nothing is registered, and every later handler that looks the component up
        /// reports NULLComponent instead of working on it.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Result oResult = Result.Success;

            // Each step's Result is folded into oResult with +=. The IsSuccess checks that follow
            // test that combined value, so they decide whether the later steps run.
            oResult += base.SetDefaultValues();

            if(oResult.IsSuccess)
            {
                IAddressTemplateService objAddressTemplateService = NewComponent(m_ADDRESSTEMPLATESERVICEMoniker, CurrentUser) as IAddressTemplateService;
                if(objAddressTemplateService != null)
                {
                    CompList.Add(objAddressTemplateService, m_ADDRESSTEMPLATESERVICE);
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateService object in SetDefaultValues().");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to execute SetDefaultValues().");
            }

            return oResult;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// This overload only opens the window. It sets no keys on the component, so the component
        /// keeps whatever keys it already holds when InitialLoad renders.
        /// </summary>
        public override Welririx.Core.Result InitView()
        {
            Result oResult = Result.Success;

            oResult += OpenModalWindow(PageUrl, m_WIDTH, m_HEIGHT, m_PAGETITLE);

            return oResult;
        }

        /// <summary>
        /// This overload opens the window and then writes the keys onto the CompList component, so
        /// the first render sees them. The service key is always assigned. The template key and
        /// display order are assigned only for a template key other than 1.
        /// </summary>
        public Result InitView(int p_iAddressTemplateServiceKey, int p_iAddressTemplateKey)
        {
            Result oResult = Result.Success;

            oResult += OpenModalWindow(PageUrl, m_WIDTH, m_HEIGHT, m_PAGETITLE);

            if(oResult.IsSuccess)
            {
                IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

                if (objAddressTemplateService != null)
                {
                    objAddressTemplateService.AddressTemplateServiceKey = p_iAddressTemplateServiceKey;

                    // A template key of 1 is treated as the default. In that case the component's
                    // own template key is left as it is, and no display order is computed.
                    const int iDEFAULTADDRESSTEMPLATEKEY = 1;
                    if (p_iAddressTemplateKey != iDEFAULTADDRESSTEMPLATEKEY)
                    {
                        objAddressTemplateService.AddressTemplate.AddressTemplateKey = p_iAddressTemplateKey;

                        int iDisplayOrder = 1;

                        // GetMaxDisplayOrder overwrites the initial 1 through its out parameter.
                        // If services of template 7 hold display orders 2 and 5, iDisplayOrder
                        // becomes 6. If the lookup fails, DisplayOrder is not assigned.
                        oResult += GetMaxDisplayOrder(p_iAddressTemplateKey, out iDisplayOrder);

                        if (oResult.IsSuccess)
                        {
                            objAddressTemplateService.DisplayOrder = iDisplayOrder;
                        }
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService in CompList in InitView().");
                }

            }
            else
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to open modal window in InitView().");
            }
			
            return oResult;
        }

        /// <summary>
        /// The base load runs first. The address template service view is rendered only if that
        /// load succeeded, so the controls RenderAddressTemplateService looks for are in place by
        /// then.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result oResult = Result.Success;

            oResult += base.InitialLoad();
			
            if (oResult.IsSuccess)
            {
                oResult += RenderAddressTemplateService();
            }

            return oResult;
        }

        /// <summary>
        /// Toggles a new service between the Load and Edit states. On Load it validates the typed
        /// service definition, copies its class codes, consumption percentage and service type into
        /// the boxes, renames the link to Edit and locks the definition boxes. On Edit it renames
        /// the link back to Load, empties both field collections and unlocks the boxes so another
        /// definition can be loaded.
        /// </summary>
        public Result OnClickLoadOrEditServiceDefinition()
        {
            Result oResult = Result.Success;

            IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

            if (objAddressTemplateService != null)
            {
                const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;

                // Only service keys of 1 or below take part. For a stored service
                // RenderAddressTemplateService hides this link, and a click here leaves everything
                // unchanged and returns success.
                if (objAddressTemplateService.AddressTemplateServiceKey <= iDEFAULTADDRESSTEMPLATESERVICEKEY)
                {
                    // The link text is upper-cased before comparing, so "Load" matches LOAD. Any
                    // other text, including "Edit", takes the unload branch below.
                    string sLoadOrEdit = Converter.CastToString(GetControlValueContaining(m_LOADOREDITSERVICELable)).ToUpper();

                    const string LOAD = "LOAD";
                    if (sLoadOrEdit.Equals(LOAD))
                    {
                        // An empty service name does not start a lookup. Instead the
                        // REQUIREDService message is attached to the service edit box.
                        if (!objAddressTemplateService.ServiceOptions.ServiceDefinition.Service.Equals(NullDefault.StringDefault))
                        {
                            bool bIsValidServiceDefinition = true;

                            // ValidateServiceDefinition copies the matching service options into
                            // the component and renders the field sections. It reports the
                            // definition as valid only when one was found, is not account based
                            // and is not yet on this template.
                            oResult += ValidateServiceDefinition(objAddressTemplateService, out bIsValidServiceDefinition);

                            if (oResult.IsSuccess)
                            {
                                if (bIsValidServiceDefinition)
                                {
                                    oResult += SetControlValueContaining(m_SERVICECLASS1EditBox, objAddressTemplateService.ServiceOptions.ServiceClass1.Code);

                                    oResult += SetControlValueContaining(m_SERVICECLASS2EditBox, objAddressTemplateService.ServiceOptions.ServiceClass2.Code);

                                    oResult += SetControlValueContaining(m_CONSUMPTIONBILLABLEEditBox, objAddressTemplateService.ServiceOptions.ConsumptionPercentage);

                                    oResult += SetControlValueContaining(m_SERVICETYPEEditBox, Converter.CastToString(objAddressTemplateService.ServiceOptions.ServiceType));

                                    // The link changes to Edit only on this path.
                                    // OnSaveAddressTemplateService treats that text as proof that
                                    // a new service's definition was loaded.
                                    oResult += SetControlValueContaining(m_LOADOREDITSERVICELable, "Edit");

                                    if (oResult.IsSuccess)
                                    {
                                        oResult += SetControlsVisibility(objAddressTemplateService);
                                    }
                                    // The impervious area box gets 100 when the definition bills
                                    // impervious area only, and 0 otherwise.
                                    if (objAddressTemplateService.ServiceOptions.IsBillImperviousAreaOnly)
                                    {

                                        oResult += SetControlValueContaining(m_IMPERVIOUSAREAEditBox, 100);
                                    }
                                    else
                                    {
                                        oResult += SetControlValueContaining(m_IMPERVIOUSAREAEditBox, 0);
                                    }
                                    if (oResult.IsSuccess)
                                    {
                                        // False disables the Service, District and Account Class boxes.
                                        oResult += EnableServiceDefEditBoxes(false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            oResult += DisplayMessage(m_REQUIREDSERVICE, m_SERVICEEditBox, NullDefault.StringDefault);
                        }
                    }
                    else
                    {
                        // Unloading clears both field collections. The save routines walk these
                        // collections, so without the Clear the rows registered for the previously
                        // loaded definition would be validated and saved with the next one.
                        oResult += SetControlValueContaining(m_LOADOREDITSERVICELable, "Load");

                        oResult += objAddressTemplateService.AddressTemplateGarbageFields.Clear();

                        oResult += objAddressTemplateService.AddressTemplateQuantityFields.Clear();

                        if (oResult.IsSuccess)
                        {
                            oResult += EnableServiceDefEditBoxes(true);
                        }
                    }
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService in CompList in OnClickLoadOrEditServiceDefinition().");
            }

            return oResult;
        }

        /// <summary>
        /// Opens ManageServiceDefinitionApplet as a child applet with the argument "Address".
        /// OnSelectServiceDefinition is registered as the callback, so the chosen definition
        /// arrives there and not here.
        /// </summary>
        public Result OnClickPopupServiceDefinition()
        {
            Result oResult = Result.Success;

            oResult += CallChildApplet("Welririx.Billing.ManageServiceDefinitionApplet", new EventDelegate(OnSelectServiceDefinition), "Address");

            if (!oResult.IsSuccess)
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to perform operation in OnClickPopupServiceDefinition().");
            }
           
            return oResult;
        }

        /// <summary>
        /// Validates the up to three service field boxes and then saves. A stored service (key
        /// above 1) is saved straight away. A new service is saved only after its definition was
        /// loaded, which is shown by the link no longer reading Load; otherwise the
        /// NOTCLICKEDLoadLink message box appears and nothing is saved.
        /// </summary>
        public Result OnSaveAddressTemplateService()
        {
            Result oResult = Result.Success;

            IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

            if (objAddressTemplateService != null)
            {
                bool bIsValidDefaultValue = true;
                double[] dDefaultValues = new double[3];
                // Index i maps to box ebServiceField{i} and to slot i-1 of dDefaultValues. A box
                // that is not on the page is skipped and its slot keeps the array's 0.0. The loop
                // stops at the first failed Result or rejected value, and that blocks the save.
                for (int i = 1; i <= 3; i++)
                {
                    if (GetControlValueContaining("ebServiceField" + i) != null)
                    {
                        oResult += ValidateServiceFieldValues(i, ref bIsValidDefaultValue, ref dDefaultValues[i - 1]);
                    }

                    if (!oResult.IsSuccess || !bIsValidDefaultValue)
                    {
                        break;
                    }
                }

                if (oResult.IsSuccess)
                {
                    if (bIsValidDefaultValue)
                    {
                        const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;

                        // Keys above 1 identify a stored service, which needs no Load step before
                        // saving.
                        if (objAddressTemplateService.AddressTemplateServiceKey > iDEFAULTADDRESSTEMPLATESERVICEKEY)
                        {
                            oResult += SaveAddressTemplateService(objAddressTemplateService, dDefaultValues);
                        }
                        else
                        {
                            string sLoadOrEdit = Converter.CastToString(GetControlValueContaining(m_LOADOREDITSERVICELable)).ToUpper();

                            const string LOAD = "LOAD";
                            if (sLoadOrEdit.Equals(LOAD))
                            {
                                oResult += DisplayMessage(m_NOTCLICKEDLOADLINK, NullDefault.StringDefault, NullDefault.StringDefault);
                            }
                            else
                            {
                                oResult += SaveAddressTemplateService(objAddressTemplateService, dDefaultValues);
                            }

                        }
                    }
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService in CompList in OnSaveAddressTemplateService().");
            }

            return oResult;
        }

        /// <summary>
        /// Callback for the definition picker. The first argument is taken as a service options
        /// key; it is assigned to the component's ServiceOptions, which are then reloaded by that
        /// key. A null or empty argument list returns success and changes nothing.
        /// </summary>
        public Result OnSelectServiceDefinition(params object[] p_objServiceOption)
        {
            Result oResult = Result.Success;

            if ((p_objServiceOption != null) && (p_objServiceOption.Length > 0))
            {
                IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

                if (objAddressTemplateService != null)
                {
                    // Converter.CastToInt turns the callback argument into the options key before
                    // LoadByKey runs. The loaded options are what a later Load click validates.
                    objAddressTemplateService.ServiceOptions.ServiceOptionsKey = Converter.CastToInt(p_objServiceOption[0]);

                    oResult += objAddressTemplateService.ServiceOptions.LoadByKey();

                    if (!oResult.IsSuccess)
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load ServiceOption in OnSelectServiceDefinition().");
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object ServiceOption in Complist in OnSelectServiceDefinition().");
                }
            }

            return oResult;
        }

        /// <summary>
        /// Named by LoadServiceField as "OnTextChangeServiceField" + 1, so it fires when the first
        /// service field box changes. Any invalid-value message is attached to the box; the default
        /// value filled in by the validation is discarded here.
        /// </summary>
        public Result OnTextChangeServiceField1()
        {
            Result oResult = Result.Success;

            bool bIsValidDefaultValue = true;
            double dDefaultValue = NullDefault.DoubleDefault;
            oResult += ValidateServiceFieldValues(1, ref bIsValidDefaultValue, ref dDefaultValue);

            if (!oResult.IsSuccess)
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to perform operation in OnTextChangeServiceField1().");
            }

            return oResult;
        }

        /// <summary>
        /// Same check as OnTextChangeServiceField1, but for service field 2, which LoadServiceField
        /// wires to this handler by name.
        /// </summary>
        public Result OnTextChangeServiceField2()
        {
            Result oResult = Result.Success;

            double dDefaultValue = NullDefault.DoubleDefault;
            bool bIsValidDefaultValue = true;
            oResult += ValidateServiceFieldValues(2, ref bIsValidDefaultValue, ref dDefaultValue);

            if (!oResult.IsSuccess)
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to perform operation in OnTextChangeServiceField2().");
            }

            return oResult;
        }

        /// <summary>
        /// Same check for service field 3. Save runs this validation again for all three boxes, so
        /// this handler only gives early feedback.
        /// </summary>
        public Result OnTextChangeServiceField3()
        {
            Result oResult = Result.Success;

            double dDefaultValue = NullDefault.DoubleDefault;
            bool bIsValidDefaultValue = true;
            oResult += ValidateServiceFieldValues(3, ref bIsValidDefaultValue, ref dDefaultValue);

            if (!oResult.IsSuccess)
            {
                oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to perform operation in OnTextChangeServiceField3().");
            }

            return oResult;
        }


        #region Private
        /// <summary>
        /// Walks the allowed values until one equals the input exactly, as a double. Every value
        /// passed before a match is appended with ", " so the caller can list the choices. The flag
        /// is only ever set true here; the caller must start it false.
        /// </summary>
        private Result CheckServiceFieldValue(IServiceFieldValueCollection p_objServiceFieldValues, double p_dValueToCompare, ref bool p_bValidValue, ref string p_sValueToSelect)
        {
            Result oResult = Result.Success;

            foreach (IServiceFieldValue objServiceFieldValue in p_objServiceFieldValues)
            {
                if (objServiceFieldValue.Value == p_dValueToCompare)
                {
                    p_bValidValue = true;
                    break;
                }
                p_sValueToSelect = p_sValueToSelect + Converter.CastToString(objServiceFieldValue.Value) + ", ";
            }
            // The trim and the removal of the last character run only when something was appended.
            // With allowed values printing as 10, 20 and 30 and an input of 25, the list "10, 20,
            // 30, " becomes "10, 20, 30," after Trim and "10, 20, 30" after the Remove.
            if (p_sValueToSelect != NullDefault.StringDefault)
            {
                p_sValueToSelect = p_sValueToSelect.Trim();

                //Remove last delimiter ",".
                p_sValueToSelect = p_sValueToSelect.Remove(p_sValueToSelect.Length - 1, 1);
            }

            return oResult;
        }

        /// <summary>
        /// Builds one row for each of the three service fields whose key is above 1, using a shared
        /// title width. A stored service (key not 1) shows its saved ServiceFieldNValue. Otherwise
        /// the field's DefaultValue is shown. When no field qualifies, a single "None" label is
        /// added instead.
        /// </summary>
        private Result CreateServiceField(DynamicGUI p_dgAddrTmpltServices)
        {
            Result oResult = Result.Success;

            IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

            if (objAddressTemplateService != null)
            {
                int iServiceFieldTitleLength = NullDefault.IntDefault;
                int iServiceFieldCtrlRowPosition = NullDefault.IntDefault;

                // The title width is computed once for all three fields, so their edit boxes line
                // up at the same offset.
                oResult += GetLengthForServiceField(objAddressTemplateService.ServiceOptions, ref iServiceFieldTitleLength);

                //-- Load each service field control.
                const int iDEFAULTSERVICEFIELDKEY = 1;
                const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
                if (oResult.IsSuccess && objAddressTemplateService.ServiceOptions.ServiceField1.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
                {
                    if (objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 1, objAddressTemplateService.ServiceOptions.ServiceField1.Title, Converter.CastToString(objAddressTemplateService.ServiceField1Value), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }
                    else
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 1, objAddressTemplateService.ServiceOptions.ServiceField1.Title, Converter.CastToString(objAddressTemplateService.ServiceOptions.ServiceField1.DefaultValue), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }

                    // The row position moves on only after a row was added, so fields without a
                    // key leave no gap. With only fields 1 and 3 configured, field 3 lands on the
                    // row right after field 1.
                    iServiceFieldCtrlRowPosition = iServiceFieldCtrlRowPosition + 1;
                }

                if (oResult.IsSuccess && objAddressTemplateService.ServiceOptions.ServiceField2.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
                {
                    if (objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 2, objAddressTemplateService.ServiceOptions.ServiceField2.Title, Converter.CastToString(objAddressTemplateService.ServiceField2Value), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }
                    else
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 2, objAddressTemplateService.ServiceOptions.ServiceField2.Title, Converter.CastToString(objAddressTemplateService.ServiceOptions.ServiceField2.DefaultValue), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }

                    iServiceFieldCtrlRowPosition = iServiceFieldCtrlRowPosition + 1;
                }

                if (oResult.IsSuccess && objAddressTemplateService.ServiceOptions.ServiceField3.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
                {
                    if (objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 3, objAddressTemplateService.ServiceOptions.ServiceField3.Title, Converter.CastToString(objAddressTemplateService.ServiceField3Value), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }
                    else
                    {
                        oResult += LoadServiceField(p_dgAddrTmpltServices, 3, objAddressTemplateService.ServiceOptions.ServiceField3.Title, Converter.CastToString(objAddressTemplateService.ServiceOptions.ServiceField3.DefaultValue), iServiceFieldTitleLength, iServiceFieldCtrlRowPosition);
                    }
                }

                //-- If all service fields are null, display None.
                if (oResult.IsSuccess && objAddressTemplateService.ServiceOptions.ServiceField1.ServiceFieldKey <= iDEFAULTSERVICEFIELDKEY && objAddressTemplateService.ServiceOptions.ServiceField2.ServiceFieldKey <= iDEFAULTSERVICEFIELDKEY  && objAddressTemplateService.ServiceOptions.ServiceField3.ServiceFieldKey <= iDEFAULTSERVICEFIELDKEY)
                {
                    oResult += p_dgAddrTmpltServices.AddTextTemplate ("ttServiceField", "{0}", 100, true);

                    //-- Set the parent of the label 'None' to the 'Parent' text template.
                    p_dgAddrTmpltServices.SetParent("ttServiceField");

                    oResult += p_dgAddrTmpltServices.AddLabel ("lblNone", " None");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService from CompList in CreateServiceField().");
            }

            return oResult;
        }

        /// <summary>
        /// Enables or disables the Service, District and Account Class boxes. When a box is found
        /// as a server control, its Enabled property is set directly. When FindControl returns
        /// nothing, the "enabled" attribute is set through SetControlAttribute on the decorated
        /// name, and only that path adds to the Result.
        /// </summary>
        private Result EnableServiceDefEditBoxes(bool p_bIsEnabled)
        {
            Result oResult = Result.Success;

            EditBox objebService = FindControl(m_SERVICEEditBox) as EditBox;
            if (objebService != null)
            {
                objebService.Enabled = p_bIsEnabled;
            }
            else
            {
                oResult += SetControlAttribute(GetDecoratedName(m_SERVICEEditBox), "enabled", p_bIsEnabled);
            }
            EditBox objebDistrict = FindControl("ebDistrict") as EditBox;
            if (objebDistrict != null)
            {
                objebDistrict.Enabled = p_bIsEnabled;
            }
            else
            {
                oResult += SetControlAttribute(GetDecoratedName("ebDistrict"), "enabled", p_bIsEnabled);
            }
            EditBox objebAccountClass = FindControl("ebAccountClass") as EditBox;
            if (objebAccountClass != null)
            {
                objebAccountClass.Enabled = p_bIsEnabled;
            }
            else
            {
                oResult += SetControlAttribute(GetDecoratedName("ebAccountClass"), "enabled", p_bIsEnabled);
            }

            return oResult;
        }

        /// <summary>
        /// Resolves p_sMsgID to a local string, starting from the ID itself in case LoadLocalString
        /// leaves the text unchanged. With a control ID, the values are formatted in and a
        /// CmdSetValidationMsg is queued for that control. Without one, the text goes to a message
        /// box unformatted, even when values are supplied.
        /// </summary>
        private Result DisplayMessage(string p_sMsgID, string p_strControlID, string p_sMessageValues)
        {
            Result oResult = Result.Success;

            // Load the error message.
            string sErrorMessage = p_sMsgID;
            oResult += Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sErrorMessage, this, p_sMsgID);

            if (!p_strControlID.Equals(NullDefault.StringDefault))
            {
                if (!p_sMessageValues.Equals(NullDefault.StringDefault))
                {
                    sErrorMessage = string.Format(sErrorMessage, p_sMessageValues);
                }

                oResult += this.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, sErrorMessage));
            }
            else
            {
                oResult += OpenMessageBox(sErrorMessage);
            }

            return oResult;
        }

        /// <summary>
        /// Looks up the saved quantity of one garbage item under an address template garbage field.
        /// A match is written to p_iGarbageItemValue. Otherwise a new item is created and the
        /// caller's value stays untouched. Callers pass NullDefault.IntDefault as that value.
        /// </summary>
        private Result GetAddressTemplateGarbageItemValue(int p_iGarbageItemKey, ref int p_iGarbageItemValue, IAddressTemplateGarbageField p_objAddressTemplateGarbageField, int p_iGarbageFieldKey, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            bool bIsAddressTemplateGarbageItemFound = false;

            foreach (IAddressTemplateGarbageItem objAddressTemplateGarbageItem in p_objAddressTemplateGarbageField.AddressTemplateGarbageItems)
            {
                if (objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey == p_iGarbageItemKey)
                {
                    p_iGarbageItemValue = objAddressTemplateGarbageItem.QuantityAtAddress;

                    bIsAddressTemplateGarbageItemFound = true;

                    break;
                }
            }

            if (!bIsAddressTemplateGarbageItemFound)
            {
                IAddressTemplateGarbageItem objAddressTemplateGarbageItem = NewComponent(m_ADDRESSTEMPLATEGARBAGEITEMMoniker, CurrentUser) as IAddressTemplateGarbageItem;
                if (objAddressTemplateGarbageItem != null)
                {
                    objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey = p_iGarbageItemKey;

                    // The new item is added to the entry in the service's own
                    // AddressTemplateGarbageFields whose key matches, not to the parameter object,
                    // because the save step walks the service's collection. If no entry has the
                    // key, the new item is not added anywhere.
                    foreach (IAddressTemplateGarbageField objAddressTemplateGarbageFieldTemp in p_objAddressTemplateService.AddressTemplateGarbageFields)
                    {
                        if (objAddressTemplateGarbageFieldTemp.GarbageField.GarbageFieldKey == p_iGarbageFieldKey)
                        {
                            oResult += objAddressTemplateGarbageFieldTemp.AddressTemplateGarbageItems.Add(objAddressTemplateGarbageItem);

                            break;
                        }
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateGarbageItem object in GetAddressTemplateGarbageItemValue().");
                }
            }
            return oResult;
        }

        /// <summary>
        /// Quantity counterpart of GetAddressTemplateGarbageItemValue. In addition, an item key not
        /// above NullDefault.IntDefault skips both the lookup and the creation, and the method
        /// returns success with the ref value unchanged.
        /// </summary>
        private Result GetAddressTemplateQuantityItemValue(int p_iQuantityItemKey, ref int p_iQuantityItemValue, IAddressTemplateQtyField p_objAddressTemplateQtyField, int p_iQtyFieldKey, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            bool bIsAddressTemplateQtyItemFound = false;
            if (p_iQuantityItemKey > NullDefault.IntDefault)
            {				
                foreach (IAddressTemplateQtyItem objAddressTemplateQtyItem in p_objAddressTemplateQtyField.AddressTemplateQtyItems)
                {
                    if (objAddressTemplateQtyItem.QuantityItem.QuantityItemKey == p_iQuantityItemKey)
                    {
                        p_iQuantityItemValue = objAddressTemplateQtyItem.QuantityAtAddress;
                        bIsAddressTemplateQtyItemFound = true;
                        break;
                    }
                }
                if (!bIsAddressTemplateQtyItemFound)
                {
                    IAddressTemplateQtyItem objAddressTemplateQtyItem = NewComponent(m_ADDRESSTEMPLATEQUANTITYITEMMoniker, CurrentUser) as IAddressTemplateQtyItem;
                    if (objAddressTemplateQtyItem != null)
                    {
                        objAddressTemplateQtyItem.QuantityItem.QuantityItemKey = p_iQuantityItemKey;
                        foreach (IAddressTemplateQtyField objAddressTemplateQtyFieldTemp in p_objAddressTemplateService.AddressTemplateQuantityFields)
                        {
                            if (objAddressTemplateQtyFieldTemp.QuantityField.QuantityFieldKey == p_iQtyFieldKey)
                            {
                                oResult += objAddressTemplateQtyFieldTemp.AddressTemplateQtyItems.Add(objAddressTemplateQtyItem);
                                break;
                            }
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateQtyItem object in GetAddressTemplateQuantityItemValue().");
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Measures the widest garbage field label and the widest item label, in characters, for
        /// the layout code. Each field's items are loaded here as well, and RenderGarbageField
        /// loads the same items again when it draws them.
        /// </summary>
        private Result GetLengthForGarbageField(IGarbageFieldCollection p_objGarbageFields, ref int p_iGarbageFieldLength, ref int p_iGarbageItemLength)
        {
            Result oResult = Result.Success;

            const string SEPARATOR = " - ";
            foreach (IGarbageField objGarbageField in p_objGarbageFields)
            {
                // The raw length is title plus " - " plus description, and the stored width adds
                // 20 more. Title 5 and description 10 give 18, which is stored as 38. Because the
                // stored width is padded, a later field replaces it only when its raw length
                // exceeds 38.
                if ((objGarbageField.Title.Length + SEPARATOR.Length + objGarbageField.Description.Length) > p_iGarbageFieldLength)
                {
                    const int BULLETCONTENTLENGTH = 20;

                    p_iGarbageFieldLength = objGarbageField.Title.Length + SEPARATOR.Length + objGarbageField.Description.Length + BULLETCONTENTLENGTH;
                }

                IGarbageItemCollection objGarbageItems = NewComponent(m_GARBAGEITEMSMoniker, CurrentUser) as IGarbageItemCollection;
                if (objGarbageItems != null)
                {
                    objGarbageItems.GarbageField = objGarbageField.GarbageFieldKey;
                    oResult += objGarbageItems.Load();
                    if (oResult.IsSuccess)
                    {
                        const int SPACECHAR = 1;
                        foreach (IGarbageItem objGarbageItem in objGarbageItems)
                        {
                            // An item label is its capacity, one space and its unit. A capacity
                            // printing as 96 with unit "Gallons" measures 2 + 1 + 7 = 10.
                            if (Converter.CastToString(objGarbageItem.Capacity).Length + SPACECHAR + objGarbageItem.CapacityUOM.Length > p_iGarbageItemLength)
                            {
                                p_iGarbageItemLength = Converter.CastToString(objGarbageItem.Capacity).Length + SPACECHAR + objGarbageItem.CapacityUOM.Length;
                            }
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load GarbageItems in GetLengthForGarbageField().");
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create GarbageItemCollection object in GetLengthForGarbageField().");
                }
            }

            return oResult;
        }

        /// <summary>
        /// Same measuring pass as for garbage fields, but with smaller pads. A field title of 6 and
        /// a description of 8 give 6 + 3 + 8 = 17, stored as 20.
        /// </summary>
        private Result GetLengthForQuantityField(IQuantityFieldCollection p_objQuantityFields, ref int p_iQtyFieldLength, ref int p_iQtyItemLength)
        {
            Result oResult = Result.Success;

            const string SEPARATOR = " - ";
            foreach (IQuantityField objQuantityField in p_objQuantityFields)
            {
                if ((objQuantityField.Title.Length + SEPARATOR.Length + objQuantityField.Description.Length) > p_iQtyFieldLength)
                {
                    const int EXTRALENGHT = 3;

                    p_iQtyFieldLength = objQuantityField.Title.Length + SEPARATOR.Length + objQuantityField.Description.Length + EXTRALENGHT;
                }

                IQuantityItemCollection objQuantityItems = NewComponent(m_QUANTITYITEMSMoniker, CurrentUser) as IQuantityItemCollection;
                if (objQuantityItems != null)
                {
                    objQuantityItems.QuantityField = objQuantityField.QuantityFieldKey;
                    oResult += objQuantityItems.Load();
                    if (oResult.IsSuccess)
                    {
                        const int EXTRALENGHT = 5;
                        foreach (IQuantityItem objQuantityItem in objQuantityItems)
                        {
                            // The test adds the separator length of 3, while the stored width adds
                            // 5. An item title of 8 passes at 11 and is stored as 13.
                            if ((objQuantityItem.Title.Length + SEPARATOR.Length) > p_iQtyItemLength)
                            {
                                p_iQtyItemLength = objQuantityItem.Title.Length + EXTRALENGHT;
                            }
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load QuantityItems in GetLengthForQuantityField().");
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create QuantityItemCollection object in GetLengthForQuantityField().");
                }
            }

            return oResult;
        }

        /// <summary>
        /// Returns the longest configured service field title plus one. Only fields with a key
        /// above 1 count. Titles of 6, 9 and 4 characters give 7 after field 1 and 10 after field
        /// 2; field 3 leaves it at 10. LoadServiceField turns that into a width of 10 * 8 + 40 =
        /// 120.
        /// </summary>
        private Result GetLengthForServiceField(IServiceOptions p_objServiceOption, ref int p_iServiceFieldTitleLength)
        {
            Result oResult = Result.Success;

            p_iServiceFieldTitleLength = NullDefault.IntDefault;

            const int iDEFAULTSERVICEFIELDKEY = 1;
            if (p_objServiceOption.ServiceField1.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
            {
                const int LENGTHPAD = 1;

                p_iServiceFieldTitleLength = p_objServiceOption.ServiceField1.Title.Length + LENGTHPAD;
            }

            if (p_objServiceOption.ServiceField2.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
            {
                if (p_iServiceFieldTitleLength < p_objServiceOption.ServiceField2.Title.Length)
                {
                    const int LENGTHPAD = 1;

                    p_iServiceFieldTitleLength = p_objServiceOption.ServiceField2.Title.Length + LENGTHPAD;
                }
            }

            if (p_objServiceOption.ServiceField3.ServiceFieldKey > iDEFAULTSERVICEFIELDKEY)
            {
                if (p_iServiceFieldTitleLength < p_objServiceOption.ServiceField3.Title.Length)
                {
                    const int LENGTHPAD = 1;

                    p_iServiceFieldTitleLength = p_objServiceOption.ServiceField3.Title.Length + LENGTHPAD;
                }
            }

            return oResult;
        }

        /// <summary>
        /// Returns one more than the highest DisplayOrder among the services of the given template.
        /// No AddressTemplate filter is set before Load, unlike in ValidateExistingAddTempServices,
        /// so the template match happens inside the loop.
        /// </summary>
        private Result GetMaxDisplayOrder(int p_iAddressTemplateKey, out int p_iDisplayOrder)
        {
            Result oResult = Result.Success;

            int iMaxDisplayOrder = NullDefault.IntDefault;

            IAddressTemplateServiceCollection objAddressTemplateServices = NewComponent(m_ADDRESSTEMPLATESERVICESMoniker, CurrentUser) as IAddressTemplateServiceCollection;
            if (objAddressTemplateServices != null)
            {
                oResult += objAddressTemplateServices.Load();
                if (oResult.IsSuccess)
                {
                    foreach (IAddressTemplateService objAddressTemplateService in objAddressTemplateServices)
                    {
                        if (objAddressTemplateService.DisplayOrder > iMaxDisplayOrder && objAddressTemplateService.AddressTemplate.AddressTemplateKey == p_iAddressTemplateKey)
                        {
                            iMaxDisplayOrder = objAddressTemplateService.DisplayOrder;
                        }
                    }
                }
            }

            // When nothing matches, or the collection component could not be created, the result
            // is NullDefault.IntDefault + 1. In the second case no error is added to the Result.
            p_iDisplayOrder = iMaxDisplayOrder + 1;

            return oResult;
        }

        /// <summary>
        /// Adds one service field row: a bulleted text template holding the title label, and then a
        /// numeric edit box. The box is bound to the component's ServiceField{n}Value and raises
        /// OnTextChangeServiceField{n} on change, so each of the three fields gets its own
        /// validation handler.
        /// </summary>
        private Result LoadServiceField(DynamicGUI p_dgAddrTmpltServices, int p_iServiceField, string p_sServiceFieldTitle, string p_sServiceFieldValue, int p_iServiceFieldTitleLength, int p_iPosition)
        {
            Result oResult = Result.Success;

            // For service field 2 the path is "AddressTemplateService.ServiceField2Value", the
            // same property CreateServiceField reads and SetServiceFieldDefaultValues writes.
            string sBindingPath = "AddressTemplateService.ServiceField" + p_iServiceField + "Value";

            //-- Default Parent.
            p_dgAddrTmpltServices.SetToDefaultParent();

            //-- The complete names are displayed without wordwrap.

            oResult += p_dgAddrTmpltServices.AddTextTemplate ("ttServiceField" + p_iServiceField, "{img:BulletImage.gif}{0}", (p_iServiceFieldTitleLength * 8) + 40 , false, 1, p_iPosition);

            //-- Set the parent of labels and edit boxes to the 'Parent' text template.
            p_dgAddrTmpltServices.SetParent("ttServiceField" + p_iServiceField);

            oResult += p_dgAddrTmpltServices.AddLabel ("lblServiceField" + p_iServiceField, p_sServiceFieldTitle, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, p_sServiceFieldTitle, true);

            //-- Default Parent.
            p_dgAddrTmpltServices.SetToDefaultParent();

            // The edit box is added after the parent is reset, so it sits beside the text template
            // on the same row position instead of inside it.
            oResult += p_dgAddrTmpltServices.AddEditBox ("ebServiceField" + p_iServiceField, p_sServiceFieldValue, false, 5, m_ADDRESSTEMPLATESERVICEMoniker, sBindingPath, EditBox.TextFormats.Numeric, true, true, 75, NullDefault.StringDefault, NullDefault.StringDefault, "OnTextChangeServiceField" + p_iServiceField, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, 1, false, 2, 2, p_iPosition);

            return oResult;
        }

        /// <summary>
        /// Renders the stored state or prepares a blank one. For any key other than 1, the service
        /// is loaded, its definition boxes are locked, its field sections, service type and box
        /// visibility are set, and the Load/Edit link is hidden so the definition cannot be
        /// swapped. For key 1, both the consumption and impervious area boxes are hidden until a
        /// definition is loaded.
        /// </summary>
        private Result RenderAddressTemplateService()
        {
            Result oResult = Result.Success;

            IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

            if (objAddressTemplateService != null)
            {
                const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;

                if (objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                {
                    oResult += objAddressTemplateService.LoadByKey();
                    if (oResult.IsSuccess)
                    {
                        oResult += EnableServiceDefEditBoxes(false);

                        if (oResult.IsSuccess)
                        {
                            oResult += RenderServiceQtyAndGarbageFieldSection(objAddressTemplateService);
                        }

                        if (oResult.IsSuccess)
                        {
                            oResult += SetServiceTypeValue(objAddressTemplateService);
                        }

                        if (oResult.IsSuccess)
                        {
                            oResult += SetControlsVisibility(objAddressTemplateService);
                        }

                        if (oResult.IsSuccess)
                        {
                            Label objlblLooadOrEditService = FindControl(m_LOADOREDITSERVICELable) as Label;
                            if (objlblLooadOrEditService != null)
                            {
                                objlblLooadOrEditService.Visible = false;
                            }
                            else
                            {
                                oResult += new Result(this, AppletResultCodes.NULLControl, ResultSeverity.Error, "Unable to find Lable control named lblLoadOrEditService in RenderAddressTemplateService().");
                            }
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load AddressTemplateService in RenderAddressTemplateService().");
                    }
                }
                else
                {
                    // The consumption box is hidden first. The impervious area box is hidden only
                    // if that step succeeded.
                    oResult += SetControlAttribute(m_CONSUMPTIONBILLABLEEditBox, "Visible", false);
                    if (oResult.IsSuccess)
                    {
                        oResult += SetControlAttribute(m_IMPERVIOUSAREAEditBox, "Visible", false);
                    }
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService in CompList in RenderAddressTemplateService().");
            }

            return oResult;

        }

        /// <summary>
        /// Draws each garbage field in two group areas. The first, gaGarbageFieldT{key}, holds the
        /// title line. The second, gaGarbageField{key}, is indented in a new column and holds the
        /// contents line and the item rows. Using the field key in every ID keeps the controls of
        /// different fields distinct.
        /// </summary>
        private Result RenderGarbageField(DynamicGUI p_dgAddrTmpltServices, IGarbageFieldCollection p_objGarbageFields, int p_iGarbageFieldLength, int p_iGarbageItemLength, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            // This row position is never advanced. Each title sits in its own group area, so every
            // field title uses the same row within its area.
            int iGarbageFieldCtrlRowPosition = NullDefault.IntDefault;

            //-- Load each garbage field.
            foreach (IGarbageField objGarbageField in p_objGarbageFields)
            {
                const int FIELDCONTROLSVIEWROW = 1;
                int iFieldContentsCtrlPosition = NullDefault.IntDefault;
                int iFieldContentsCtrlRowPosition = FIELDCONTROLSVIEWROW;

                const string FIELDFORMAT = "{img:BulletImage.gif}{0}";
                const string BULLET = "Billing\\Setup\\AddressTemplate\\Bullet2.gif";
                const string BULLETLEFTMARGIN = "{img:" + BULLET + "}";

                const string FORMAT = BULLETLEFTMARGIN + " {0}";

                string sGarbageFieldKey = Converter.CastToString(objGarbageField.GarbageFieldKey);

                //-- Bullet aligned at start.
                const int BULLETLEFTMARGINCHARLEN = 8;  //To accommodate for extra characters for img tag.
                GroupArea objGarbageFieldTextTemplatedGA = new GroupArea();
                objGarbageFieldTextTemplatedGA.ID = "gaGarbageFieldT" + sGarbageFieldKey;//IE issue fix.
                p_dgAddrTmpltServices.SetToDefaultParent();//IE issue fix.
                oResult += p_dgAddrTmpltServices.AddGroupArea(objGarbageFieldTextTemplatedGA);
                p_dgAddrTmpltServices.SetParent("gaGarbageFieldT" + sGarbageFieldKey);
                // The title template is the field width times 8 characters' worth; a field width
                // of 38 gives 304.
                oResult += p_dgAddrTmpltServices.AddTextTemplate("ttGarbageField" + sGarbageFieldKey, FIELDFORMAT, ((p_iGarbageFieldLength) * BULLETLEFTMARGINCHARLEN), false, FIELDCONTROLSVIEWROW, iGarbageFieldCtrlRowPosition);
                if (oResult.IsSuccess)
                {
                    //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                    p_dgAddrTmpltServices.SetParent("ttGarbageField" + sGarbageFieldKey);

                    const string SEPARATOR = " - ";
                    // An empty description shows just the title. Otherwise the label reads "Title
                    // - Description", and the same text is passed again as the label's final text
                    // argument.
                    if ((objGarbageField.Description).Equals(NullDefault.StringDefault))
                    {
                        oResult += p_dgAddrTmpltServices.AddLabel("lblGarbageField" + sGarbageFieldKey, objGarbageField.Title, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objGarbageField.Title, true);
                    }
                    else
                    {
                        oResult += p_dgAddrTmpltServices.AddLabel("lblGarbageField" + sGarbageFieldKey, objGarbageField.Title + SEPARATOR + objGarbageField.Description, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objGarbageField.Title + SEPARATOR + objGarbageField.Description, true);
                    }
                }

                iFieldContentsCtrlRowPosition = iFieldContentsCtrlRowPosition + 1;

                //-- Default Parent.
                p_dgAddrTmpltServices.SetToDefaultParent();//IE issue fix.

                GroupArea objGarbageFieldGA = new GroupArea();
                objGarbageFieldGA.ID = "gaGarbageField" + sGarbageFieldKey;//IE issue fix.
                objGarbageFieldGA.IndentAutoLayout = true;
                objGarbageFieldGA.LayoutStyle = GroupArea.AutoLayoutStyle.NewColumn;
                objGarbageFieldGA.FollowsBottomEdge = false;
                oResult += p_dgAddrTmpltServices.AddGroupArea(objGarbageFieldGA);
                p_dgAddrTmpltServices.SetParent("gaGarbageField" + sGarbageFieldKey);

                IGarbageItemCollection objGarbageItems = NewComponent(m_GARBAGEITEMSMoniker, CurrentUser) as IGarbageItemCollection;
                if (objGarbageItems != null)
                {
                    objGarbageItems.GarbageField = objGarbageField.GarbageFieldKey;
                    oResult += objGarbageItems.Load();
                    if (oResult.IsSuccess)
                    {
                        const string CONTENTS = "Contents";
                        const string SEPARATOR = " - ";

                        // A field with no items gets no contents line, no pickups box and no item
                        // rows. Because RenderGarbageitem is what registers the field with the
                        // service, such a field is also left out of the save.
                        if (objGarbageItems.Count > 0)
                        {
                            const int PRINTCOLH2 = 2;
                            const int CONTENTCHARLEN = 9;

                            // The contents width is ("Contents" + " - " + contents) times 9.
                            // Contents of 10 characters give (8 + 3 + 10) * 9 = 189.
                            oResult += p_dgAddrTmpltServices.AddTextTemplate("ttGarbageFieldContent" + sGarbageFieldKey, FORMAT, (CONTENTS.Length + SEPARATOR.Length + objGarbageField.Contents.Length) * CONTENTCHARLEN, false, PRINTCOLH2, iFieldContentsCtrlPosition);
                            if (oResult.IsSuccess)
                            {
                                //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                                p_dgAddrTmpltServices.SetParent("ttGarbageFieldContent" + sGarbageFieldKey);

                                p_dgAddrTmpltServices.AddLabel("lblGarbageFieldContent" + sGarbageFieldKey, CONTENTS + SEPARATOR + objGarbageField.Contents, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objGarbageField.Contents, true);
                            }

                            iFieldContentsCtrlPosition = iFieldContentsCtrlPosition + 1;

                            // The field's group area becomes the parent again, so
                            // RenderGarbageitem's rows land under it and not inside the contents
                            // template.
                            p_dgAddrTmpltServices.SetParent("gaGarbageField" + sGarbageFieldKey);
                            oResult += RenderGarbageitem(p_dgAddrTmpltServices, objGarbageItems, objGarbageField, p_iGarbageItemLength, iFieldContentsCtrlPosition, p_objAddressTemplateService);
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to Load GarbageItems in RenderGarbageField().");
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create GarbageItemCollection object in RenderGarbageField().");
                }
            }

            return oResult;
        }

        /// <summary>
        /// Loads the garbage fields of the component's service options. If there are any, the
        /// quantity/garbage user control is swapped in and its gaGarbageQuantityField area is
        /// cleared, titled and filled. The quantity section uses the same placeholder and area, and
        /// RenderServiceQtyAndGarbageFieldSection picks only one of the two per asset type.
        /// </summary>
        private Result RenderGarbageFieldsSection(IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            IGarbageFieldCollection objGarbageFields = NewComponent("Welririx.Billing.GarbageFieldCollection", CurrentUser) as IGarbageFieldCollection;
            if (objGarbageFields != null)
            {
                objGarbageFields.ServiceOptions = p_objAddressTemplateService.ServiceOptions.ServiceOptionsKey;
                oResult += objGarbageFields.Load();
                if (oResult.IsSuccess)
                {
                    if (objGarbageFields.Count > 0)
                    {
                        oResult += this.SwapView("UCCQuantityGarbageField", PagePath + "/AddressTemplateQuantityItem.ascx");
                        if (oResult.IsSuccess)
                        {
                            GroupArea objGaGarbageQtyField = FindControl("gaGarbageQuantityField") as GroupArea;
                            if (objGaGarbageQtyField != null)
                            {
                                int iGarbageFieldLength = NullDefault.IntDefault;
                                int iGarbageItemLength = NullDefault.IntDefault;

                                objGaGarbageQtyField.Title = "GARBAGE FIELDS";
                                objGaGarbageQtyField.IconUrl = @"Billing\Setup\AddressTemplate\32x32_AddressTemplateGarbageFields.gif";
                                // Clearing removes rows from an earlier render, such as one for a
                                // definition loaded before an Edit/Load cycle, so they do not pile
                                // up.
                                objGaGarbageQtyField.Controls.Clear();

                                DynamicGUI dgAddrTmpltGarbageFields = new DynamicGUI(objGaGarbageQtyField);
                                dgAddrTmpltGarbageFields.SetToDefaultParent();
                                if (oResult.IsSuccess)
                                {
                                    oResult += GetLengthForGarbageField(objGarbageFields, ref iGarbageFieldLength, ref iGarbageItemLength);
                                }

                                if (oResult.IsSuccess)
                                {
                                    oResult += RenderGarbageField(dgAddrTmpltGarbageFields, objGarbageFields, iGarbageFieldLength, iGarbageItemLength, p_objAddressTemplateService);
                                }
                            }
                            else
                            {
                                oResult += new Result(this, AppletResultCodes.NULLControl, ResultSeverity.Error, "Null control gaGarbageQuantityField in RenderGarbageFieldsSection().");
                            }

                        }
                        else
                        {
                            oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to Swap AddressTemplateQuantityItem.ascx page in RenderGarbageFieldsSection().");
                        }
                    }
                    else
                    {
                        //-- If this is a new Address Template Service, then display the blank page.to prevent cross browser IE issue.
                        const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
                        // The blank control is swapped in only for a new service. A stored service
                        // without garbage fields keeps whatever the placeholder already shows.
                        if(p_objAddressTemplateService.AddressTemplateServiceKey <= iDEFAULTADDRESSTEMPLATESERVICEKEY)
                            oResult += this.SwapView("UCCQuantityGarbageField", PagePath + m_ADDRESSTEMPLATESERVICEBLANKPage);
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load GarbageFields in RenderGarbageFieldsSection().");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create GarbageFields object in RenderGarbageFieldsSection().");
            }

            return oResult;
        }

        /// <summary>
        /// First registers an address template garbage field for this field through
        /// SetAddressTemplateGarbageFields and adds the Number of Pickups row. Then, for each item,
        /// it adds a capacity label, a quantity box and a red range label. iGarbageItemRowCounter
        /// numbers the controls within one item's line (2, 3, 4), while
        /// p_iGarbageItemCtrlRowPosition moves on once per item.
        /// </summary>
        private Result RenderGarbageitem(DynamicGUI p_dgAddrTmpltServices, IGarbageItemCollection p_objGarbageItems, IGarbageField p_objGarbageField, int p_iGarbageItemLength, int p_iGarbageItemCtrlRowPosition, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            const int ALIGN2 = 2;
            int iGarbageItemRowCounter = ALIGN2;

            // Add the number of pickups for the garbage field.
            IAddressTemplateGarbageField objAddressTemplateGarbageField = NewComponent(m_ADDRESSTEMPLATEGARBAGEFIELDMoniker, CurrentUser) as IAddressTemplateGarbageField;
            if (objAddressTemplateGarbageField != null)
            {
                // Pickups are seeded from the garbage field itself. For a new service the value
                // stays. For a stored service, CopyFrom replaces it with the saved entry, or it is
                // set to NullDefault.IntDefault when no saved entry exists.
                objAddressTemplateGarbageField.NumberOfPickups = p_objGarbageField.NumberOfPickups;

                oResult += SetAddressTemplateGarbageFields(p_objAddressTemplateService, objAddressTemplateGarbageField, p_objGarbageField.GarbageFieldKey);
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateGarbageFieldobject in RenderGarbageitem().");
            }

            // Everything below reads objAddressTemplateGarbageField. It is skipped when that
            // component could not be created, because that case already added an error.
            if (oResult.IsSuccess)
            {
                p_dgAddrTmpltServices.SetParent("gaGarbageField" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));

                const string NUMBEROFPICKUPS = "Number Of Pickups";
                int iNoOfPickupsLen = NUMBEROFPICKUPS.Length;

                // The item width is raised to at least the 17 characters of "Number Of Pickups".
                // The pickups template is that width times 10, so 17 gives 170.
                if (iNoOfPickupsLen > p_iGarbageItemLength)
                {
                    p_iGarbageItemLength = iNoOfPickupsLen;
                }

                const string BULLET = "Billing\\Setup\\AddressTemplate\\Bullet2.gif";
                const string BULLETLEFTMARGIN = "{img:" + BULLET + "}";
                const string FORMAT = BULLETLEFTMARGIN + " {0}";
                const int BULLETLEFTMARGINCHARLEN = 8;  //To accommodate for extra characters for img tag.

                oResult += p_dgAddrTmpltServices.AddTextTemplate("ttGarbageItemNumberOfPickups" + Converter.CastToString(p_objGarbageField.GarbageFieldKey), FORMAT, (p_iGarbageItemLength) * (BULLETLEFTMARGINCHARLEN + 2), false, ALIGN2, p_iGarbageItemCtrlRowPosition);
                if (oResult.IsSuccess)
                {
                    //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                    p_dgAddrTmpltServices.SetParent("ttGarbageItemNumberOfPickups" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));

                    const int LBLLEN = 120;         //To position the textbox.
                    oResult += p_dgAddrTmpltServices.AddLabel("lblGarbageItemNumberOfPickups" + Converter.CastToString(p_objGarbageField.GarbageFieldKey), "Number of Pickups", NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, LBLLEN, "Number of pickups per pay period done for this address garbage field");
                }

                iGarbageItemRowCounter = iGarbageItemRowCounter + 1;

                p_dgAddrTmpltServices.SetParent("gaGarbageField" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));

                const int MAXOFPICKUPS = 999; //Max of 3 digits.
                const int NULLPICKUPKEY = 0;
                if (oResult.IsSuccess)
                {
                    const string bindingPathNoOfPickups = "AddressTemplateGarbageField.NumberOfPickups";
                    // The box ID uses the key stored on the address template field.
                    // SetQtyAtAddressToAddressTemplateGarbageItems reads "ebNumberOfPickups" plus
                    // the same key back, so both must come from GarbageField.GarbageFieldKey.
                    oResult += p_dgAddrTmpltServices.AddEditBox("ebNumberOfPickups" + Converter.CastToString(objAddressTemplateGarbageField.GarbageField.GarbageFieldKey), Converter.CastToString(objAddressTemplateGarbageField.NumberOfPickups), false, 3, m_ADDRESSTEMPLATEGARBAGEFIELDMoniker, bindingPathNoOfPickups, EditBox.TextFormats.Integer, true, true, 50, MAXOFPICKUPS.ToString(), NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NULLPICKUPKEY, false, NullDefault.ShortDefault, iGarbageItemRowCounter, p_iGarbageItemCtrlRowPosition);
                }

                p_iGarbageItemCtrlRowPosition = p_iGarbageItemCtrlRowPosition + 1;
            }

            if (oResult.IsSuccess)
            {
                foreach (IGarbageItem objGarbageItem in p_objGarbageItems)
                {
                    iGarbageItemRowCounter = ALIGN2;
                    string sMaxQuantity = NullDefault.StringDefault;
                    string sGarbageItemKey = Converter.CastToString(objGarbageItem.GarbageItemKey);

                    p_dgAddrTmpltServices.SetParent("gaGarbageField" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));

                    // The width grows to fit "Contents - " plus the contents text. Since
                    // p_iGarbageItemLength is passed by value, the growth lasts for the items of
                    // this field only.
                    if (("Contents - ").Length + p_objGarbageField.Contents.Length > p_iGarbageItemLength)
                    {
                        p_iGarbageItemLength = ("Contents - ").Length + p_objGarbageField.Contents.Length;
                    }

                    const string BULLET = "Billing\\Setup\\AddressTemplate\\Bullet2.gif";
                    const string BULLETLEFTMARGIN = "{img:" + BULLET + "}";
                    const string FORMAT = BULLETLEFTMARGIN + " {0}";
                    const int BULLETLEFTMARGINCHARLEN = 8;  //To accommodate for extra characters for img tag.
                    oResult += p_dgAddrTmpltServices.AddTextTemplate("ttGarbageItem" + sGarbageItemKey, FORMAT, (p_iGarbageItemLength) * BULLETLEFTMARGINCHARLEN, false, ALIGN2, p_iGarbageItemCtrlRowPosition);
                    if (oResult.IsSuccess)
                    {
                        //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                        p_dgAddrTmpltServices.SetParent("ttGarbageItem" + sGarbageItemKey);
                        oResult += p_dgAddrTmpltServices.AddLabel("lblGarbageItem" + sGarbageItemKey, Converter.CastToString(objGarbageItem.Capacity) + " " + objGarbageItem.CapacityUOM, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, Converter.CastToString(objGarbageItem.Capacity) + " " + objGarbageItem.CapacityUOM, true);
                    }

                    iGarbageItemRowCounter = iGarbageItemRowCounter + 1;
                    //-- Default Parent.
                    p_dgAddrTmpltServices.SetParent("gaGarbageField" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));  //IE issue fix.

                    // A maximum of 0 is passed to the edit box as 9999. The range label below
                    // shows the same case as "?".
                    sMaxQuantity = Converter.CastToString(objGarbageItem.MaximumQuantity) == "0" ? "9999" : Converter.CastToString(objGarbageItem.MaximumQuantity);
                    string sMinQuantity = Converter.CastToString(objGarbageItem.MinimumQuantity);
                    const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
                    const string bindingPathGarbageItemValue = "AddressTemplateGarbageItem.QuantityAtAddress";
                    // A stored service shows the saved quantity, and
                    // GetAddressTemplateGarbageItemValue adds any missing item to the service's
                    // collection. A new service shows the item's DefaultQuantity and adds a new
                    // item to objAddressTemplateGarbageField; that field object was itself added
                    // to the service's collection, so the save step reaches the item.
                    if (p_objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                    {
                        int iGarbageItemValue = NullDefault.IntDefault;

                        oResult += GetAddressTemplateGarbageItemValue(objGarbageItem.GarbageItemKey, ref iGarbageItemValue, objAddressTemplateGarbageField, p_objGarbageField.GarbageFieldKey, p_objAddressTemplateService);

                        if (oResult.IsSuccess)
                        {
                            oResult += p_dgAddrTmpltServices.AddEditBox("ebGarbageItemQtyAtAddress" + sGarbageItemKey, Converter.CastToString(iGarbageItemValue), false, 4, m_ADDRESSTEMPLATEGARBAGEITEMMoniker, bindingPathGarbageItemValue, EditBox.TextFormats.Integer, true, true, 50, sMaxQuantity, sMinQuantity, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, 1, false, NullDefault.ShortDefault, iGarbageItemRowCounter, p_iGarbageItemCtrlRowPosition);
                        }
                    }
                    else
                    {
                        oResult += p_dgAddrTmpltServices.AddEditBox("ebGarbageItemQtyAtAddress" + sGarbageItemKey, Converter.CastToString(objGarbageItem.DefaultQuantity), false, 4, m_ADDRESSTEMPLATEGARBAGEITEMMoniker, bindingPathGarbageItemValue, EditBox.TextFormats.Integer, true, true, 50, sMaxQuantity, sMinQuantity, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, 1, false, NullDefault.ShortDefault, iGarbageItemRowCounter, p_iGarbageItemCtrlRowPosition);

                        //Set Value.
                        IAddressTemplateGarbageItem objAddressTemplateGarbageItem = NewComponent(m_ADDRESSTEMPLATEGARBAGEITEMMoniker, CurrentUser) as IAddressTemplateGarbageItem;
                        if (objAddressTemplateGarbageItem != null)
                        {
                            objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey = objGarbageItem.GarbageItemKey;
                            objAddressTemplateGarbageItem.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                            oResult += objAddressTemplateGarbageField.AddressTemplateGarbageItems.Add(objAddressTemplateGarbageItem);
                        }
                    }

                    if (oResult.IsSuccess)
                    {
                        iGarbageItemRowCounter = iGarbageItemRowCounter + 1;

                        const int UPPERLIMIT = 0;
                        // The range label is drawn as "(min-max)" in red, with "?" for no maximum.
                        // The save step reads it back, drops the first and last characters and
                        // splits on '-' to rebuild the bounds, so this text and that parsing must
                        // change together.
                        if (objGarbageItem.MaximumQuantity == UPPERLIMIT)
                        {
                            sMaxQuantity = "?";
                        }
                        else
                        {
                            sMaxQuantity = Converter.CastToString(objGarbageItem.MaximumQuantity);
                        }

                        p_dgAddrTmpltServices.SetParent("gaGarbageField" + Converter.CastToString(p_objGarbageField.GarbageFieldKey));

                        oResult += p_dgAddrTmpltServices.AddLabel("lblGarbageItemField" + sGarbageItemKey, "<font color=red>(" + Converter.CastToString(objGarbageItem.MinimumQuantity) + "-" + sMaxQuantity + ")</font>", true, NullDefault.StringDefault, NullDefault.StringDefault, true, 50, iGarbageItemRowCounter, p_iGarbageItemCtrlRowPosition);

                        p_iGarbageItemCtrlRowPosition = p_iGarbageItemCtrlRowPosition + 1;
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Quantity counterpart of RenderGarbageFieldsSection. It loads the quantity fields of the
        /// service options, swaps in the shared quantity/garbage control, retitles and clears
        /// gaGarbageQuantityField, measures the widths and renders. A new service without quantity
        /// fields gets the blank control.
        /// </summary>
        private Result RenderQtyFieldsSection(IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            IQuantityFieldCollection objQuantityFields = NewComponent(m_QUANTITYFIELDSMoniker, CurrentUser) as IQuantityFieldCollection;
            if (objQuantityFields != null)
            {
                objQuantityFields.ServiceOptions = p_objAddressTemplateService.ServiceOptions.ServiceOptionsKey;
                oResult += objQuantityFields.Load();
                if (oResult.IsSuccess)
                {
                    if (objQuantityFields.Count > 0)
                    {
                        oResult += this.SwapView("UCCQuantityGarbageField", PagePath + "/AddressTemplateQuantityItem.ascx");
                        if (oResult.IsSuccess)
                        {
                            GroupArea objGaQuantityField = FindControl("gaGarbageQuantityField") as GroupArea;
                            if (objGaQuantityField != null)
                            {
                                int iQtyFieldCtrlRowPosition = NullDefault.IntDefault;
                                int iQtyFieldLength = NullDefault.IntDefault;
                                int iQtyItemLength = NullDefault.IntDefault;

                                objGaQuantityField.Title = "QUANTITY FIELDS";
                                objGaQuantityField.IconUrl = @"Billing\Setup\AddressTemplate\32x32_AddressTemplateQuantityFields.gif";
                                objGaQuantityField.Controls.Clear();

                                DynamicGUI dgAddTempQtyFields = new DynamicGUI(objGaQuantityField);
                                dgAddTempQtyFields.SetToDefaultParent();
                        
                                oResult += GetLengthForQuantityField(objQuantityFields, ref iQtyFieldLength, ref iQtyItemLength);
                                if (oResult.IsSuccess)
                                {
                                    // Every quantity field title starts at row position 0.
                                    oResult += RenderQuantityField(dgAddTempQtyFields, objQuantityFields, iQtyFieldLength, iQtyFieldCtrlRowPosition, iQtyItemLength, p_objAddressTemplateService);
                                }
                            }
                            else
                            {
                                oResult += new Result(this, AppletResultCodes.NULLControl, ResultSeverity.Error, "Null Control gaGarbageQuantityField in RenderQtyFieldsSection().");
                            }
                        }
                        else
                        {
                            oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to swap AddressTemplateQuantityItem.ascx page in RenderQtyFieldsSection().");
                        }
                    }
                    else
                    {
                        //-- If this is a new Address Template Service, then display the blank page.to prevent cross browser IE issue.
                        const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;

                        if (p_objAddressTemplateService.AddressTemplateServiceKey <= iDEFAULTADDRESSTEMPLATESERVICEKEY)
                            oResult += this.SwapView("UCCQuantityGarbageField", PagePath + m_ADDRESSTEMPLATESERVICEBLANKPage);
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load Quantity Fields in RenderQtyFieldsSection().");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create QuantityFieldCollection objrct in RenderQtyFieldsSection().");
            }

            return oResult;
        }

        /// <summary>
        /// Draws each quantity field as a title area gaQtyFieldT{key} and an indented item area
        /// gaQtyField{key}. The items are passed to RenderQuantityItems only when the field has
        /// some, and that method registers the field with the service for saving.
        /// </summary>
        private Result RenderQuantityField(DynamicGUI p_dgAddrTmpltServices, IQuantityFieldCollection p_objQuantityFields, int p_iQtyFieldLength, int p_iQtyFieldCtrlRowPosition, int p_iQtyItemLength, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            foreach (IQuantityField objQuantityField in p_objQuantityFields)
            {
                const int FIELDCONTROLSVIEWROW = 1;
                // Item rows restart at this position for every field, because each field's items
                // go into that field's own group area.
                int iQtyItemCtrlRowPosition = NullDefault.IntDefault;
                int iFieldContentsCtrlRowPosition = FIELDCONTROLSVIEWROW;

                const string FORMAT = "{img:BulletImage.gif}{0}";
                string sQtyFieldKey = Converter.CastToString(objQuantityField.QuantityFieldKey);

                //-- Bullet aligned at start.
                const int BULLETLEFTMARGINCHARLEN = 9;  //To accommodate for extra characters for img tag.

                GroupArea objqtyFieldTextTemplatedGA = new GroupArea();
                objqtyFieldTextTemplatedGA.ID = "gaQtyFieldT" + sQtyFieldKey;//IE issue fix.
                p_dgAddrTmpltServices.SetToDefaultParent();//IE issue fix.
                oResult += p_dgAddrTmpltServices.AddGroupArea(objqtyFieldTextTemplatedGA);
                p_dgAddrTmpltServices.SetParent("gaQtyFieldT" + sQtyFieldKey);

                // The title width is the field width times 9; a field width of 20 gives 180.
                oResult += p_dgAddrTmpltServices.AddTextTemplate("ttQtyField" + sQtyFieldKey, FORMAT, (p_iQtyFieldLength) * BULLETLEFTMARGINCHARLEN, false, FIELDCONTROLSVIEWROW, p_iQtyFieldCtrlRowPosition);
                if (oResult.IsSuccess)
                {
                    //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                    p_dgAddrTmpltServices.SetParent("ttQtyField" + sQtyFieldKey);

                    const string SEPARATOR = " - ";
                    if ((objQuantityField.Description).Equals(NullDefault.StringDefault))
                    {
                        oResult += p_dgAddrTmpltServices.AddLabel("lblQtyField" + sQtyFieldKey, objQuantityField.Title, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objQuantityField.Title, true);
                    }
                    else
                    {
                        oResult += p_dgAddrTmpltServices.AddLabel("lblQtyField" + sQtyFieldKey, objQuantityField.Title + SEPARATOR + objQuantityField.Description, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objQuantityField.Title + SEPARATOR + objQuantityField.Description, true);
                    }
                }

                iFieldContentsCtrlRowPosition = iFieldContentsCtrlRowPosition + 1;
                //-- Default Parent.
                GroupArea objQtyFieldGA = new GroupArea();
                objQtyFieldGA.ID = "gaQtyField" + sQtyFieldKey;//IE issue fix.
                objQtyFieldGA.IndentAutoLayout = true;
                objQtyFieldGA.LayoutStyle = GroupArea.AutoLayoutStyle.NewColumn;
                p_dgAddrTmpltServices.SetToDefaultParent();//IE issue fix.
                oResult += p_dgAddrTmpltServices.AddGroupArea(objQtyFieldGA);
                p_dgAddrTmpltServices.SetParent("gaQtyField" + sQtyFieldKey);

                IQuantityItemCollection objQuantityItems = NewComponent(m_QUANTITYITEMSMoniker, CurrentUser) as IQuantityItemCollection;
                if (objQuantityItems != null)
                {
                    objQuantityItems.QuantityField = objQuantityField.QuantityFieldKey;
                    oResult += objQuantityItems.Load();
                    if (oResult.IsSuccess)
                    {
                        if (objQuantityItems.Count > 0)
                        {
                            oResult += RenderQuantityItems(p_dgAddrTmpltServices, objQuantityItems, iQtyItemCtrlRowPosition, p_iQtyItemLength, Converter.CastToString(objQuantityField.QuantityFieldKey), p_objAddressTemplateService);
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load QuantityItems in RenderQuantityField().");
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create QuantityItemCollection object in RenderQuantityField().");
                }
            }
            return oResult;
        }

        /// <summary>
        /// Registers the quantity field with the service, then adds one line per item: a bulleted
        /// title, a quantity box and a red range label "(min-max)". The box's tooltip text is the
        /// item title and description joined by "-". As in RenderGarbageitem, iQtyItemRowCounter
        /// counts 2, 3, 4 along a line, while p_iQtyItemCtrlRowPosition moves on per item.
        /// </summary>
        private Result RenderQuantityItems(DynamicGUI p_dgAddrTmpltServices, IQuantityItemCollection p_objQuantityItems, int p_iQtyItemCtrlRowPosition, int p_iQtyItemLength, string p_sQtyFieldKey, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            IAddressTemplateQtyField objAddressTemplateQtyField = NewComponent(m_ADDRESSTEMPLATEQUANTITYFIELDMoniker, CurrentUser) as IAddressTemplateQtyField;
            if (objAddressTemplateQtyField != null)
            {
                // The field key arrives as a string and is converted back to an int here. Later it
                // is converted again for GetAddressTemplateQuantityItemValue.
                oResult += SetAddressTemplateQtyFields(p_objAddressTemplateService, objAddressTemplateQtyField, Converter.CastToInt(p_sQtyFieldKey));
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateQtyField in RenderQuantityItems().");
            }

            if (oResult.IsSuccess)
            {
                foreach (IQuantityItem objQuantityItem in p_objQuantityItems)
                {
                    const int ALIGN2 = 2;
                    int iQtyItemRowCounter = ALIGN2;

                    string sMaxQuantity = NullDefault.StringDefault;
                    string sQtyItemKey = Converter.CastToString(objQuantityItem.QuantityItemKey);

                    const string BULLET = "Billing\\Setup\\AddressTemplate\\Bullet2.gif";
                    const string BULLETLEFTMARGIN = "{img:" + BULLET + "}";
                    const string FORMAT = BULLETLEFTMARGIN + " {0}";
                    const int BULLETLEFTMARGINCHARLEN = 9;  //To accommodate for extra characters for img tag.
                    oResult += p_dgAddrTmpltServices.AddTextTemplate("ttQtyItem" + sQtyItemKey, FORMAT, (p_iQtyItemLength) * BULLETLEFTMARGINCHARLEN, false, ALIGN2, p_iQtyItemCtrlRowPosition);
                    if (oResult.IsSuccess)
                    {
                        //-- Set the parent of labels and edit boxes to the 'Parent' text template.
                        p_dgAddrTmpltServices.SetParent("ttQtyItem" + sQtyItemKey);

                        oResult += p_dgAddrTmpltServices.AddLabel("lblQtyItem" + sQtyItemKey, objQuantityItem.Title, NullDefault.StringDefault, false, DynamicGUI.ControlAlignment.Right, false, NullDefault.IntDefault, objQuantityItem.Title, true);
                    }

                    p_dgAddrTmpltServices.SetParent("gaQtyField" + p_sQtyFieldKey);

                    iQtyItemRowCounter = iQtyItemRowCounter + 1;

                    // A maximum of 0 becomes 9999 as the box limit. The label further down shows
                    // that case as "?", which the save step turns back into 9999.
                    sMaxQuantity = Converter.CastToString(objQuantityItem.MaximumQuantity) == "0" ? "9999" : Converter.CastToString(objQuantityItem.MaximumQuantity);
                    string sMinQuantity = Converter.CastToString(objQuantityItem.MinumumQuantity);
                    const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
                    const string bindingPathQtyItemValue = "AddressTemplateQtyItem.QuantityAtAddress";
                    // A stored service takes the saved quantity, or adds a missing item to the
                    // service's collection. A new service shows DefaultQuantity and attaches a
                    // fresh item to objAddressTemplateQtyField, which was added to the service's
                    // collection for new services.
                    if (p_objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
                    {
                        int iQtyItemValue = NullDefault.IntDefault;

                        oResult += GetAddressTemplateQuantityItemValue(objQuantityItem.QuantityItemKey, ref iQtyItemValue, objAddressTemplateQtyField, Converter.CastToInt(p_sQtyFieldKey), p_objAddressTemplateService);

                        if (oResult.IsSuccess)
                        {
                            oResult += p_dgAddrTmpltServices.AddEditBox("ebQtyItemAtAddress" + sQtyItemKey, Converter.CastToString(iQtyItemValue), false, 4, m_ADDRESSTEMPLATEQUANTITYITEMMoniker, bindingPathQtyItemValue, EditBox.TextFormats.Integer, true, true, 50, sMaxQuantity, sMinQuantity, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, objQuantityItem.Title + "-" + objQuantityItem.Description, 1, false, NullDefault.ShortDefault, iQtyItemRowCounter, p_iQtyItemCtrlRowPosition);
                        }
                    }
                    else
                    {
                        oResult += p_dgAddrTmpltServices.AddEditBox("ebQtyItemAtAddress" + sQtyItemKey, Converter.CastToString(objQuantityItem.DefaultQuantity), false, 4, m_ADDRESSTEMPLATEQUANTITYITEMMoniker, bindingPathQtyItemValue, EditBox.TextFormats.Integer, true, true, 50, sMaxQuantity, sMinQuantity, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault, objQuantityItem.Title + "-" + objQuantityItem.Description, 1, false, NullDefault.ShortDefault, iQtyItemRowCounter, p_iQtyItemCtrlRowPosition);

                        //Set Value.
                        IAddressTemplateQtyItem objAddressTemplateQtyItem = NewComponent(m_ADDRESSTEMPLATEQUANTITYITEMMoniker, CurrentUser) as IAddressTemplateQtyItem;
                        if (objAddressTemplateQtyItem != null)
                        {
                            objAddressTemplateQtyItem.QuantityItem.QuantityItemKey = objQuantityItem.QuantityItemKey;
                            objAddressTemplateQtyItem.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                            oResult += objAddressTemplateQtyField.AddressTemplateQtyItems.Add(objAddressTemplateQtyItem);
                        }
                    }

                    if (oResult.IsSuccess)
                    {
                        iQtyItemRowCounter = iQtyItemRowCounter + 1;

                        const int UPPERLIMIT = 0;
                        if (objQuantityItem.MaximumQuantity == UPPERLIMIT)
                        {
                            sMaxQuantity = "?";
                        }
                        else
                        {                           
                            sMaxQuantity = Converter.CastToString(objQuantityItem.MaximumQuantity);
                        }

                        p_dgAddrTmpltServices.SetParent("gaQtyField" + p_sQtyFieldKey);

                        // The save step parses this label ID, lblQtyItemRange{key}, and its text
                        // to get the bounds for ebQtyItemAtAddress{key}.
                        oResult += p_dgAddrTmpltServices.AddLabel("lblQtyItemRange" + sQtyItemKey, "<font color=red>(" + Converter.CastToString(objQuantityItem.MinumumQuantity) + "-" + sMaxQuantity + ")</font>", true, NullDefault.StringDefault, NullDefault.StringDefault, true, 50, iQtyItemRowCounter, p_iQtyItemCtrlRowPosition);

                        p_iQtyItemCtrlRowPosition = p_iQtyItemCtrlRowPosition + 1;
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Swaps the service field user control into UCCServiceField, then clears and refills its
        /// gaServiceField area through CreateServiceField.
        /// </summary>
        private Result RenderServiceFieldsSection()
        {
            Result oResult = Result.Success;

            oResult += this.SwapView("UCCServiceField", PagePath + "/AddressTemplateAppletServiceField.ascx");
            if (oResult.IsSuccess)
            {
                GroupArea objGaServiceField = FindControl("gaServiceField") as GroupArea;
                if (objGaServiceField != null)
                {
                    objGaServiceField.Title = "SERVICE FIELDS";
                    objGaServiceField.IconUrl = @"Billing\Setup\AddressTemplate\32x32_AddressTemplateServiceFields.gif";
                    objGaServiceField.Controls.Clear();

                    DynamicGUI dgAddTempServiceFields = new DynamicGUI(objGaServiceField);
                    dgAddTempServiceFields.SetToDefaultParent();

                    oResult += CreateServiceField(dgAddTempServiceFields);
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.NULLControl, ResultSeverity.Error, "Null Control gaServiceField in CreateServiceField().");
                }
            }

            return oResult;
        }

        /// <summary>
        /// Service fields are rendered first, in every case. Then the quantity or garbage section
        /// follows, chosen by the asset type. Any other asset type adds nothing here;
        /// ValidateServiceDefinition swaps in the blank control for that case.
        /// </summary>
        private Result RenderServiceQtyAndGarbageFieldSection(IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;
            oResult += RenderServiceFieldsSection();
            if (oResult.IsSuccess)
            {
                if (p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Quantity))
                {
                    oResult += RenderQtyFieldsSection(p_objAddressTemplateService);
                }
                else if (p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Garbage))
                {
                    oResult += RenderGarbageFieldsSection(p_objAddressTemplateService);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Writes the service field values and copies the garbage or quantity values from the boxes
        /// into the field collections. Each out-of-range box clears bIsValidData and gets a
        /// message. ManageAddressTemplateService and CloseModalView, which returns the service key,
        /// run only when every value passed, so a rejected save leaves the dialog open.
        /// </summary>
        private Result SaveAddressTemplateService(IAddressTemplateService p_objAddressTemplateService, double[] p_dDefaultValues)
        {
            Result oResult = Result.Success;

            bool bIsValidData = true;
            oResult += SetServiceFieldDefaultValues(p_objAddressTemplateService, p_dDefaultValues);
            if (oResult.IsSuccess)
            {
                if (p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Garbage))
                {
                    oResult += SetQtyAtAddressToAddressTemplateGarbageItems(ref bIsValidData, p_objAddressTemplateService);
                }
                else if (p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Quantity))
                {
                    oResult += SetQtyAtAddressToAddressTemplateQuantityItems(p_objAddressTemplateService, ref bIsValidData);
                }
            }

            if (oResult.IsSuccess)
            {
                //-- Save.
                if (bIsValidData)
                {
                    oResult += p_objAddressTemplateService.ManageAddressTemplateService();
                    if (oResult.IsSuccess)
                    {
                        oResult += CloseModalView(p_objAddressTemplateService.AddressTemplateServiceKey);
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// For a stored service, looks for a saved entry with this garbage field key. A match is
        /// copied into the supplied object, which is not added to the collection. Without a match,
        /// the object is keyed, its pickups are set and it is added. For a new service the object
        /// is always keyed and added.
        /// </summary>
        private Result SetAddressTemplateGarbageFields(IAddressTemplateService p_objAddressTemplateService, IAddressTemplateGarbageField p_objAddressTemplateGarbageField, int p_iGarbageFieldKey)
        {
            Result oResult = Result.Success;

            const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
            if (p_objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
            {
                // A garbage field key not above NullDefault.IntDefault is ignored for stored
                // services, leaving the supplied object unkeyed and outside the collection.
                if (p_iGarbageFieldKey > NullDefault.IntDefault)
                {
                    int iNumberOfPickups = NullDefault.IntDefault;

                    bool bIsFound = false;
                    foreach (IAddressTemplateGarbageField objAddressTemplateGarbageField in p_objAddressTemplateService.AddressTemplateGarbageFields)
                    {
                        if (objAddressTemplateGarbageField.GarbageField.GarbageFieldKey == p_iGarbageFieldKey)
                        {
                            oResult += p_objAddressTemplateGarbageField.CopyFrom(objAddressTemplateGarbageField);

                            iNumberOfPickups = objAddressTemplateGarbageField.NumberOfPickups;

                            bIsFound = true;
                            break;
                        }
                    }

                    if (!bIsFound)
                    {
                        p_objAddressTemplateGarbageField.GarbageField.GarbageFieldKey = p_iGarbageFieldKey;
                        // This branch runs only when no match was found, so iNumberOfPickups is
                        // still NullDefault.IntDefault here. That replaces the pickups value
                        // seeded by RenderGarbageitem.
                        p_objAddressTemplateGarbageField.NumberOfPickups = iNumberOfPickups;
                        p_objAddressTemplateGarbageField.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                        oResult += p_objAddressTemplateService.AddressTemplateGarbageFields.Add(p_objAddressTemplateGarbageField);
                    }
                }
            }
            else
            {
                p_objAddressTemplateGarbageField.GarbageField.GarbageFieldKey = p_iGarbageFieldKey;
                p_objAddressTemplateGarbageField.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                oResult += p_objAddressTemplateService.AddressTemplateGarbageFields.Add(p_objAddressTemplateGarbageField);
            }
            return oResult;
        }

        /// <summary>
        /// Quantity counterpart of SetAddressTemplateGarbageFields, without the pickups handling. A
        /// stored match is copied into the supplied object; otherwise, and for new services, the
        /// object is keyed and added.
        /// </summary>
        private Result SetAddressTemplateQtyFields(IAddressTemplateService p_objAddressTemplateService, IAddressTemplateQtyField p_objAddressTemplateQtyField, int p_iQtyFieldKey)
        {
            Result oResult = Result.Success;

            const int iDEFAULTADDRESSTEMPLATESERVICEKEY = 1;
            if (p_objAddressTemplateService.AddressTemplateServiceKey != iDEFAULTADDRESSTEMPLATESERVICEKEY)
            {
                if (p_iQtyFieldKey > NullDefault.IntDefault)
                {
                    bool bIsFound = false;
                    foreach (IAddressTemplateQtyField objAddressTemplateQtyField in p_objAddressTemplateService.AddressTemplateQuantityFields)
                    {
                        if (objAddressTemplateQtyField.QuantityField.QuantityFieldKey == p_iQtyFieldKey)
                        {
                            oResult += p_objAddressTemplateQtyField.CopyFrom(objAddressTemplateQtyField);
                            bIsFound = true;
                            break;
                        }
                    }

                    if (!bIsFound)
                    {
                        p_objAddressTemplateQtyField.QuantityField.QuantityFieldKey = p_iQtyFieldKey;
                        p_objAddressTemplateQtyField.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                        oResult += p_objAddressTemplateService.AddressTemplateQuantityFields.Add(p_objAddressTemplateQtyField);
                    }
                }
            }
            else
            {
                p_objAddressTemplateQtyField.QuantityField.QuantityFieldKey = p_iQtyFieldKey;
                p_objAddressTemplateQtyField.AddressTemplateService.AddressTemplateServiceKey = p_objAddressTemplateService.AddressTemplateServiceKey;
                oResult += p_objAddressTemplateService.AddressTemplateQuantityFields.Add(p_objAddressTemplateQtyField);
            }
            return oResult;
        }

        /// <summary>
        /// For each garbage field in the service's collection, pickups are read from their box when
        /// one exists, and each item's quantity is range-checked. The loop does not stop at a bad
        /// value, so every out-of-range box gets its own message in one save.
        /// </summary>
        private Result SetQtyAtAddressToAddressTemplateGarbageItems(ref bool p_bValidData, IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            if (p_objAddressTemplateService.AddressTemplateGarbageFields.Count > 0)
            {
                foreach (IAddressTemplateGarbageField objAddressTemplateGarbageField in p_objAddressTemplateService.AddressTemplateGarbageFields)
                {
                    if (GetControlValueContaining("ebNumberOfPickups" + Converter.CastToString(objAddressTemplateGarbageField.GarbageField.GarbageFieldKey)) != null)
                    {
                        objAddressTemplateGarbageField.NumberOfPickups = Converter.CastToInt(GetControlValueContaining("ebNumberOfPickups" + Converter.CastToString(objAddressTemplateGarbageField.GarbageField.GarbageFieldKey)));
                    }

                    foreach (IAddressTemplateGarbageItem objAddressTemplateGarbageItem in objAddressTemplateGarbageField.AddressTemplateGarbageItems)
                    {
                        string sRange = Converter.CastToString(GetControlValueContaining("lblGarbageItemField" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey));
                        // Take a label read as "(2-?)". Substring(1, 5 - 2) gives "2-?", splitting
                        // gives ["2", "?"], and "?" becomes "9999". The bounds are then 2 to 9999.
                        string[] saRange = sRange.Substring(1, sRange.Length - 2).Split('-');
                        const string UPPERLIMIT = "?";
                        if (saRange[1] == UPPERLIMIT)
                        {
                            saRange[1] = "9999";
                        }

                        // Both bounds are inclusive. With bounds 2 and 5, the values 2 and 5 pass,
                        // and 1 or 6 fall to the error branch.
                        if (Converter.CastToInt(GetControlValueContaining("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey)) >= Converter.CastToInt(saRange[0]) && Converter.CastToInt(GetControlValueContaining("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey)) <= Converter.CastToInt(saRange[1]))
                        {
                            //-- If value is still null, then set value to the null default to indicate no data.
                            if (GetControlValueContaining("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey) != null)
                            {
                                objAddressTemplateGarbageItem.QuantityAtAddress = Converter.CastToInt(GetControlValueContaining("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey));
                            }
                            else
                            {
                                objAddressTemplateGarbageItem.QuantityAtAddress = NullDefault.IntDefault;
                            }
                        }
                        else
                        {
                            p_bValidData = false;
                            const string UPPERLIMITCHECK = "9999";
                            // An upper bound of 9999, whether it came from "?" or from a real
                            // maximum of 9999, shows InvalidRangeValue with only the minimum. Any
                            // other bound shows ValueOutOfRange with text such as "2 and 5".
                            if (saRange[1] == UPPERLIMITCHECK)      //No upper limit check range.
                            {
                                oResult += DisplayMessage(m_INVALIDRANGEVALUE, GetDecoratedName("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey), saRange[0]);
                            }
                            else
                            {
                                oResult += DisplayMessage(m_VALUEOUTOFRANGE, GetDecoratedName("ebGarbageItemQtyAtAddress" + objAddressTemplateGarbageItem.GarbageItem.GarbageItemKey), saRange[0] + " and " + saRange[1]);
                            }
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Quantity counterpart of the garbage routine. It has no pickups, and it uses the
        /// lblQtyItemRange and ebQtyItemAtAddress IDs built in RenderQuantityItems.
        /// </summary>
        private Result SetQtyAtAddressToAddressTemplateQuantityItems(IAddressTemplateService p_objAddressTemplateService, ref bool p_bValidData)
        {
            Result oResult = Result.Success;

            if (p_objAddressTemplateService.AddressTemplateQuantityFields.Count > NullDefault.IntDefault)
            {
                foreach (IAddressTemplateQtyField objAddressTemplateQtyField in p_objAddressTemplateService.AddressTemplateQuantityFields)
                {
                    foreach (IAddressTemplateQtyItem objAddressTemplateQtyItem in objAddressTemplateQtyField.AddressTemplateQtyItems)
                    {
                        string sRange = Converter.CastToString(GetControlValueContaining("lblQtyItemRange" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey));
                        string[] saRange = sRange.Substring(1, sRange.Length - 2).Split('-');

                        const string UPPERLIMIT = "?";
                        if (saRange[1] == UPPERLIMIT)
                        {
                            saRange[1] = "9999";
                        }

                        if (Converter.CastToInt(GetControlValueContaining("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey)) >= Converter.CastToInt(saRange[0]) && Converter.CastToInt(GetControlValueContaining("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey)) <= Converter.CastToInt(saRange[1]))
                        {
                            //-- If value is still null, then set value to the null default to indicate no data.
                            if (GetControlValueContaining("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey) != null)
                            {
                                objAddressTemplateQtyItem.QuantityAtAddress = Converter.CastToInt(GetControlValueContaining("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey));
                            }
                            else
                            {
                                objAddressTemplateQtyItem.QuantityAtAddress = NullDefault.IntDefault;
                            }
                        }
                        else
                        {
                            p_bValidData = false;

                            const string UPPERLIMITCHECK = "9999";
                            if (saRange[1] == UPPERLIMITCHECK)      //No upper limit check range.
                            {
                                oResult += DisplayMessage(m_INVALIDRANGEVALUE, GetDecoratedName("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey), saRange[0]);
                            }
                            else
                            {
                                oResult += DisplayMessage(m_VALUEOUTOFRANGE, GetDecoratedName("ebQtyItemAtAddress" + objAddressTemplateQtyItem.QuantityItem.QuantityItemKey), saRange[0] + " and " + saRange[1]);
                            }
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Each service field box present on the page sets ServiceField{n}Value. A box value that
        /// converts to NullDefault.DoubleDefault takes slot n-1 of p_dDefaultValues; any other
        /// value is stored as typed. Validation fills a slot only for fields without a predefined
        /// value list, so other slots hold 0.0.
        /// </summary>
        private Result SetServiceFieldDefaultValues(IAddressTemplateService p_objAddressTemplateService, double[] p_dDefaultValues)
        {
            Result oResult = Result.Success;

            if (GetControlValueContaining("ebServiceField1") != null)
            {
                if (Converter.CastToDouble(GetControlValueContaining("ebServiceField1")) == NullDefault.DoubleDefault)
                {
                    p_objAddressTemplateService.ServiceField1Value = p_dDefaultValues[0];
                }
                else
                {
                    p_objAddressTemplateService.ServiceField1Value = Converter.CastToDouble(GetControlValueContaining("ebServiceField1"));
                }
            }
            if (GetControlValueContaining("ebServiceField2") != null)
            {
                if (Converter.CastToDouble(GetControlValueContaining("ebServiceField2")) == NullDefault.DoubleDefault)
                {
                    p_objAddressTemplateService.ServiceField2Value = p_dDefaultValues[1];
                }
                else
                {
                    p_objAddressTemplateService.ServiceField2Value = Converter.CastToDouble(GetControlValueContaining("ebServiceField2"));
                }
            }
            if (GetControlValueContaining("ebServiceField3") != null)
            {
                if (Converter.CastToDouble(GetControlValueContaining("ebServiceField3")) == NullDefault.DoubleDefault)
                {
                    p_objAddressTemplateService.ServiceField3Value = p_dDefaultValues[2];
                }
                else
                {
                    p_objAddressTemplateService.ServiceField3Value = Converter.CastToDouble(GetControlValueContaining("ebServiceField3"));
                }
            }
            return oResult;
        }

        /// <summary>
        /// Reports whether the given address template already holds a service with the same service
        /// options key. The collection is filtered by template before Load, and the flag is reset
        /// to false first.
        /// </summary>
        private Result ValidateExistingAddTempServices(int p_iServiceOptionKey, int p_iAddressTemplateKey, ref bool p_bIsServiceAlreadyExists)
        {
            Result oResult = Result.Success;
            p_bIsServiceAlreadyExists = false;
            IAddressTemplateServiceCollection objAddressTemplateServices = NewComponent(m_ADDRESSTEMPLATESERVICESMoniker, CurrentUser) as IAddressTemplateServiceCollection;
            if (objAddressTemplateServices != null)
            {
                objAddressTemplateServices.AddressTemplate = p_iAddressTemplateKey;
                oResult += objAddressTemplateServices.Load();
                if (oResult.IsSuccess)
                {
                    foreach (IAddressTemplateService objAddressTemplateService in objAddressTemplateServices)
                    {
                        if (objAddressTemplateService.ServiceOptions.ServiceOptionsKey == p_iServiceOptionKey)
                        {
                            p_bIsServiceAlreadyExists = true;
                            break;
                        }
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load Address Template Services in ValidateExistingAddTempServices().");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create AddressTemplateServiceCollection component in ValidateExistingAddTempServices().");
            }
            return oResult;
        }


        /// <summary>
        /// Looks up service options by the service name, district code and class code held on the
        /// component, and copies the first match into it. The definition is accepted only when the
        /// copied key is above 1, it is not account based and the template does not already hold
        /// it. Acceptance renders the field sections; every other outcome leaves the out flag
        /// false.
        /// </summary>
        private Welririx.Core.Result ValidateServiceDefinition(IAddressTemplateService p_objAddressTemplateService, out bool p_bIsValidServiceDefinition)
        {
            Welririx.Core.Result oResult = Welririx.Core.Result.Success;
            p_bIsValidServiceDefinition = false;

            IServiceOptionsCollection serviceOptions = NewComponent(m_SERVICEOPTIONSSMoniker, CurrentUser) as IServiceOptionsCollection;

            if (serviceOptions != null)
            {
                oResult += serviceOptions.LoadServices(p_objAddressTemplateService.ServiceOptions.ServiceDefinition.Service, p_objAddressTemplateService.ServiceOptions.ServiceDistrict.Code, p_objAddressTemplateService.ServiceOptions.Class.Code);

                if (oResult.IsSuccess)
                {
                    if (serviceOptions.Count > 0)
                    {
                        //serviceOptions will only have 1 item since Service/District/Class is unique.
                        oResult += p_objAddressTemplateService.ServiceOptions.CopyFrom(serviceOptions[0]);

                        const int iDEFAULTSERVICEOPTIONSKEY = 1;

                        // A copied key of 1 or below ends here silently. No message is shown and
                        // the definition stays invalid.
                        if (oResult.IsSuccess && p_objAddressTemplateService.ServiceOptions.ServiceOptionsKey > iDEFAULTSERVICEOPTIONSKEY)
                        {
                            //AccountBased Service
                            if (p_objAddressTemplateService.ServiceOptions.ServiceDefinition.ServiceCategory.Equals(ServiceDefinitionCategory.Account))
                            {
                                oResult += DisplayMessage(m_ACCOUNTBASEDSERVICE, NullDefault.StringDefault, NullDefault.StringDefault);
                            }
                            else
                            {
                                bool bIsServiceAlreadyExists = false; //Mark that service def(Service/District/Class) doesn't exist.

                                if (oResult.IsSuccess)
                                {
                                    oResult += ValidateExistingAddTempServices(p_objAddressTemplateService.ServiceOptions.ServiceOptionsKey, p_objAddressTemplateService.AddressTemplate.AddressTemplateKey, ref bIsServiceAlreadyExists);
                                }

                                if (oResult.IsSuccess)
                                {
                                    // The already-exists check was just run on the same options
                                    // key that was copied in, so a definition already on this
                                    // template shows ServiceAlreadyExists instead of rendering.
                                    if (!bIsServiceAlreadyExists)
                                    {
                                        if (oResult.IsSuccess)
                                        {
                                            p_bIsValidServiceDefinition = true;

                                            oResult += RenderServiceQtyAndGarbageFieldSection(p_objAddressTemplateService);

                                            //-- Display the not available page if the asset type of the Service Definition is not Quantity nor Garbage.
                                            if (oResult.IsSuccess && !p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Quantity) && !p_objAddressTemplateService.ServiceOptions.AssetType.Equals(ServiceDefinitionAssetType.Garbage))
                                            {
                                                //-- Prevent loose ends by displaying a blank page.
                                                oResult += this.SwapView("UCCQuantityGarbageField", PagePath + m_ADDRESSTEMPLATESERVICEBLANKPage);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        oResult += DisplayMessage(m_SERVICEALREADYEXISTS, NullDefault.StringDefault, NullDefault.StringDefault);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        oResult += DisplayMessage(m_SERVICEDEFNOTFOUND, NullDefault.StringDefault, NullDefault.StringDefault);
                    }
                }
                else
                {
                    oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to Load ServiceOptions in ValidateServiceDefinition().");
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create ServiceOptionsCollection object in ValidateServiceDefinition().");
            }
            return oResult;
        }

        /// <summary>
        /// Validates service field n (1 to 3) of the loaded options. If the field has a predefined
        /// value list, the box value must equal one of the values, or the box gets a message
        /// listing them. Otherwise the field's DefaultValue is loaded and returned through
        /// p_dDefaultServiceField. Any other n leaves the key at NullDefault.IntDefault and takes
        /// the default-value branch.
        /// </summary>
        private Welririx.Core.Result ValidateServiceFieldValues(int p_iServiceField, ref bool p_bIsValidValue, ref double p_dDefaultServiceField)
        {
            Welririx.Core.Result oResult = Welririx.Core.Result.Success;

            p_bIsValidValue = true;

            IAddressTemplateService objAddressTemplateService = CompList.GetByID(m_ADDRESSTEMPLATESERVICE) as IAddressTemplateService;

            if (objAddressTemplateService != null)
            {
                bool bHasPreDefinedValue = false;
                int iServiceFieldKey = NullDefault.IntDefault;
                switch (p_iServiceField)
                {
                    case 1:
                        bHasPreDefinedValue = objAddressTemplateService.ServiceOptions.ServiceField1.IsValidateValue;
                        iServiceFieldKey = objAddressTemplateService.ServiceOptions.ServiceField1.ServiceFieldKey;
                        break;
                    case 2:
                        bHasPreDefinedValue = objAddressTemplateService.ServiceOptions.ServiceField2.IsValidateValue;
                        iServiceFieldKey = objAddressTemplateService.ServiceOptions.ServiceField2.ServiceFieldKey;
                        break;
                    case 3:
                        bHasPreDefinedValue = objAddressTemplateService.ServiceOptions.ServiceField3.IsValidateValue;
                        iServiceFieldKey = objAddressTemplateService.ServiceOptions.ServiceField3.ServiceFieldKey;
                        break;
                }

                if (bHasPreDefinedValue)    //If Service Field has a value
                {                                                                
                    IServiceFieldValueCollection objServiceFieldValues = NewComponent(m_SERVICEFIELDVALUESMoniker, CurrentUser) as IServiceFieldValueCollection;
                    if (objServiceFieldValues != null)
                    {
                        string sValueToSelect = NullDefault.StringDefault;
                        // bValidValue becomes true only through a match in CheckServiceFieldValue.
                        // A load failure stops the check, and the error Result then skips the
                        // message below.
                        bool bValidValue = NullDefault.BoolDefault;
                        objServiceFieldValues.ServiceField = iServiceFieldKey;
                        oResult += objServiceFieldValues.Load();
                        if (oResult.IsSuccess)
                        {
                            oResult += CheckServiceFieldValue(objServiceFieldValues, Converter.CastToDouble(GetControlValueContaining("ebServiceField" + Converter.CastToString(p_iServiceField))), ref bValidValue, ref sValueToSelect);
                        }
                        else
                        {
                            oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load ServiceFieldValues in ValidateServiceFieldValues().");
                        }

                        if (oResult.IsSuccess && !bValidValue)
                        {
                            p_bIsValidValue = false;
                            
                            oResult += DisplayMessage(m_INVALIDSERVICEFIELDVALUE, GetDecoratedName("ebServiceField" + Converter.CastToString(p_iServiceField)), sValueToSelect);
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create ServiceFieldValues object in ValidateServiceFieldValues().");
                    }
                }
                else                        //-- Null Value.
                {
                    // Only this branch writes p_dDefaultServiceField. Fields checked against a
                    // value list leave the caller's value unchanged.
                    IServiceField objServiceField = NewComponent(m_SERVICEFIELDMoniker, CurrentUser) as IServiceField;
                    if (objServiceField != null)
                    {
                        objServiceField.ServiceFieldKey = iServiceFieldKey;
                        oResult += objServiceField.LoadByKey();
                        if (oResult.IsSuccess)
                        {
                            p_dDefaultServiceField = objServiceField.DefaultValue;
                        }
                        else
                        {
                            oResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to Load ServiceField in ValidateServiceFieldValues().");
                        }
                    }
                    else
                    {
                        oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create ServiceField object in ValidateServiceFieldValues().");
                    }
                }
            }
            else
            {
                oResult += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object AddressTemplateService in CompList in ValidateServiceFieldValues().");
            }

            return oResult;
        }

        /// <summary>
        /// Picks which of the consumption and impervious area boxes to show.
        /// Consumption_And_Impervious_Area shows only the consumption box. Impervious_Area with
        /// bill-impervious-only shows only the impervious box. Anything else, for example
        /// Impervious_Area without that flag, hides both.
        /// </summary>
        private Result SetControlsVisibility(IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            if (p_objAddressTemplateService.ServiceOptions.ServiceType.Equals(ServiceDefinitionType.Consumption_And_Impervious_Area))
            {
                oResult += SetControlAttribute(m_CONSUMPTIONBILLABLEEditBox, "Visible", true);
                if (oResult.IsSuccess)
                {
                    oResult += SetControlAttribute(m_IMPERVIOUSAREAEditBox, "Visible", false);
                }
            }
            else if (p_objAddressTemplateService.ServiceOptions.ServiceType.Equals(ServiceDefinitionType.Impervious_Area) && p_objAddressTemplateService.ServiceOptions.IsBillImperviousAreaOnly)
            {
                oResult += SetControlAttribute(m_CONSUMPTIONBILLABLEEditBox, "Visible", false);
                if (oResult.IsSuccess)
                {
                    oResult += SetControlAttribute(m_IMPERVIOUSAREAEditBox, "Visible", true);
                }
            }
            else
            {
                oResult += SetControlAttribute(m_CONSUMPTIONBILLABLEEditBox, "Visible", false);
                if (oResult.IsSuccess)
                {
                    oResult += SetControlAttribute(m_IMPERVIOUSAREAEditBox, "Visible", false);
                }
            }

            return oResult;
        }

        /// <summary>
        /// Writes the service type into its box unless the type is None. In that case the box keeps
        /// its current text.
        /// </summary>
        private Result SetServiceTypeValue(IAddressTemplateService p_objAddressTemplateService)
        {
            Result oResult = Result.Success;

            if (!p_objAddressTemplateService.ServiceOptions.ServiceType.Equals(ServiceDefinitionType.None))
            {
                oResult += SetControlValueContaining(m_SERVICETYPEEditBox, Converter.CastToString(p_objAddressTemplateService.ServiceOptions.ServiceType));
            }

            return oResult;
        }
        #endregion

    }
}
