using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing {
    /// <summary>
    /// A Visual Applet type.
    /// </summary>		
    public class ManageAddressTemplateApplet : InfoViewerApplet {
        #region Constants

#pragma warning disable 1591	// Disable warning for no XML documentation
        #region Strings

        private const string m_ADDRESSTEMPLATE = "AddressTemplate";
        private const string m_ADDRESSTEMPLATESERVICES = "AddressTemplateServiceCollection";

        private const string m_ADDRESSTEMPLATEMoniker = "Welririx.Billing.AddressTemplate";
        private const string m_ADDRESSTEMPLATESERVICEMoniker = "Welririx.Billing.AddressTemplateService";
        private const string m_ADDRESSTEMPLATESERVICESMoniker = "Welririx.Billing.AddressTemplateServiceCollection";
        private const string m_ADDRESSTEMPLATESERVICEAPPLETMoniker = "Welririx.Billing.AddressTemplateServiceApplet";

        private const string m_ADDRESSTEMPLATEPAGE = "ManageAddressTemplate.aspx";
        private const string m_ADDRESSTEMPLATESERVICESGRIDASCX = "AddressTemplateServicesGrid.ascx";
        private const string m_ADDRESSTEMPLATEBLANKASCX = "AddressTemplateBlank.ascx";


        private const string m_SVADDRESSTEMPLATEKEY = "AddressTemplateKey";
        private const string m_SVMODE = "Mode";
        private const int m_WIDTH = 530;
        private const int m_HEIGHT = 600;
        private const string m_ADD = "ADD";
        private const string m_EDIT = "EDIT";

        private const string m_TEMPLATEIDEditBox = "ebTemplateID";

        private const string m_ADDRESSTEMPLATESERVICEUcc= "uccAddressTemplateServices";
        private const string m_ADDRTMPLTSERVICESGrid = "gdAddressTemplateServices";
        private const string m_ADDRESSTEMPLATEGroupArea = "gaAddressTemplate";
        private const string m_ADDRESSTEMPLATENavigationBar = "nbAddressTemplate";
        private const string m_DUPLICATEADDRESSTEMPLATE = "DUPLICATEAddressTemplate";
        #endregion // End of Strings
#pragma warning restore 1591

        #region ResultCodes

        /// <summary>
        /// Result codes for the ApplicationName component.
        /// </summary>
		public struct ResultCodesApplet {
			/// <summary>
			/// Result code when object variable is NULL.
			/// </summary>
			public const long NULLComponent = 0;
			/// <summary>
			/// Result code when loading a component fails.
			/// </summary>
			public const long FAILEDLoad = 1;
            /// <summary>
            /// Result code when a required control was not found.
            /// </summary>
            public const long NOTFOUNDControl = 2;
            /// <summary>
            /// Result code when a operation failed.
            /// </summary>
            public const long FAILEDOperation = 3;
            /// <summary>
            /// Result code when key is not found .
            /// </summary>
            public const long NOTFOUNDKey = 4;
		}

        #endregion // End of ResultCodes

        #endregion // End of Constants

        #region Methods

        /// <summary>
        /// Gets the URL to the .aspx page the applet is associated with.
        /// </summary>
        protected override string PageUrl {
            get { return this.PagePath + "/" + m_ADDRESSTEMPLATEPAGE; }
        }

        /// <summary>
        /// Anything that must happen after user settings are set in the 
        /// IApplication interface.
        /// </summary>
        /// <returns></returns>
        [ReqRetVal]
        protected override Result SetDefaultValues() {
            Result l_lResult = Result.Success;
            // Make sure we set the right page validation mode.
            l_lResult += base.SetDefaultValues();
            // Synchronous validation is set after the base defaults so the base call cannot
            // override it.
            this.PageValidationMode = PageValidationMode.Synchronous;

            // Create component list.
            if(l_lResult.IsSuccess) {
                // Create the Address Template component.
                IAddressTemplate l_objAddressTemplate =
                    this.NewComponent(m_ADDRESSTEMPLATEMoniker, this.CurrentUser) as IAddressTemplate;
                // A component that cannot be created is left out of the list; later lookups by ID
                // then report NULLComponent.
                if(l_objAddressTemplate != null) {
                    base.CompList.Add(l_objAddressTemplate, m_ADDRESSTEMPLATE);
                }

                // Create AddressTemplateServices component.
                IAddressTemplateServiceCollection l_objAddressTemplateServices =
                    this.NewComponent(m_ADDRESSTEMPLATESERVICESMoniker, this.CurrentUser)
                    as IAddressTemplateServiceCollection;
                if(l_objAddressTemplateServices != null) {
                    base.CompList.Add(l_objAddressTemplateServices, m_ADDRESSTEMPLATESERVICES);
                }
            }
            return l_lResult;
        }
        /// <summary>
        /// Anything that must occur before leaving this Applet's page
        /// should occur inside this method.
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            // Clearing mode and key keeps the next opening of this page from picking up the
            // previous template or mode.
            this.ClearStateValue(m_SVMODE);
            this.ClearStateValue(m_SVADDRESSTEMPLATEKEY);
        }
        /// <summary>
        ///	For visual components, Init() is used to initialize the first view of 
        ///	an applet.  This usually includes stuff like SetViewPage, SetViewTabTitle, etc.
        ///	Should only be called ONCE after constructing the applet the first time, otherwise
        ///	call Clean() which will also call SetViewPage as necessary.
        /// </summary>
        /// <returns>Standard Result struct ( ALWAYS CHECK FOR ERRORS! )</returns>
        [ReqRetVal]
        public override Result InitView() {
            Result l_lResult = Result.Success;
            l_lResult += base.SetViewPage(this.PageUrl);
            // A newly opened applet starts in ADD mode, so the first save inserts a new template.
            this.SaveStateValue(m_SVMODE, m_ADD);
            return l_lResult;
        }
        /// <summary>
        ///	For visual components, Init() is used to initialize the first view of 
        ///	an applet.  This usually includes stuff like SetViewPage, gets called by initInfoViewer.
        ///	Should only be called ONCE after constructing the applet the first time, otherwise
        ///	call Clean() which will also call SetViewPage as necessary.
        /// </summary>
        /// <param name="p_objAddressTemplateKey">Key for the Address Template</param>
        /// <returns>Standard Result struct ( ALWAYS CHECK FOR ERRORS! )</returns>
        [ReqRetVal]
        public Result InitView(object p_objAddressTemplateKey) {

            Result l_lResult = Result.Success;
            l_lResult += base.InitInfoViewer(p_objAddressTemplateKey, m_ADDRESSTEMPLATE);
            if(l_lResult.IsSuccess) {
                // The key is saved only after the info viewer starts, and LoadAddressTemplateData
                // reads it on the first page load to open the template for viewing.
                this.SaveStateValue(m_SVADDRESSTEMPLATEKEY, p_objAddressTemplateKey);
                l_lResult += base.OpenWindow(this.PageUrl, m_WIDTH, m_HEIGHT);
            }
            return l_lResult;
        }

        /// <summary>
        /// Code to execute when the page first loads.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        protected override Result InitialLoad() {
            Result l_lResult = Result.Success;
            l_lResult += base.InitialLoad();
            if(l_lResult.IsSuccess) {
                // The tab title is set before the data load, and a failure here skips the load.
                l_lResult += base.SetViewTabTitle(ServerApplication.Strings.LoadLocalString("CreateAddressTemplate", this));
            }
            if(l_lResult.IsSuccess) {
                l_lResult += this.LoadAddressTemplateData();
            }
            return l_lResult;
        }
        /// <summary>
        /// Called when Save button is clicked on the ManageAddressTemplate page.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnSaveAddressTemplate() {
            Result l_lResult = Result.Success;
            // start the save process
            if(this.ValidatePageControls()) {
                IAddressTemplate l_objAddressTemplate = this.CompList.GetByID(m_ADDRESSTEMPLATE) as IAddressTemplate;
                if(l_objAddressTemplate != null) {
                    string l_sMode = Converter.CastToString(this.GetStateValue(m_SVMODE));
                    if(l_sMode != NullDefault.StringDefault) {
                        if(l_sMode.Equals(m_ADD)) {
                            IAddressTemplate l_objNewAddressTemplate
                                = this.NewComponent(m_ADDRESSTEMPLATEMoniker, this.CurrentUser) as IAddressTemplate;
                            if(l_objNewAddressTemplate != null) {
                                // Load the address template by template ID
                                l_lResult += this.LoadAddressTemplateByTemplateID(l_objNewAddressTemplate);
                                if(l_lResult.IsSuccess) {
                                    // Store it back into the control with a trimmed/upper-cased value
                                    l_lResult += this.SetControlValueContaining
                                            (m_TEMPLATEIDEditBox,
                                             l_objNewAddressTemplate.TemplateID.Trim().ToUpper());
                                    if(l_lResult.IsSuccess) {
                                        // Reaching here means the lookup by the typed ID found no
                                        // template, so the ID is free and the new template may be
                                        // added. Any other successful lookup means the ID is
                                        // already taken, and the duplicate message is shown
                                        // instead.
                                        if(l_lResult.IsNoDataFound) {									// No data found so try to save
                                            // Trim and upper-case the value
                                            l_objAddressTemplate.TemplateID =
                                                l_objAddressTemplate.TemplateID.Trim().ToUpper();
                                            l_lResult +=
                                                this.SetControlValueContaining
                                                    (m_TEMPLATEIDEditBox, l_objAddressTemplate.TemplateID);

                                            // The add runs on the component from the component
                                            // list, not on the lookup copy. The lookup copy only
                                            // answers whether the ID is in use.
                                            l_lResult += l_objAddressTemplate.Add();
                                            if(l_lResult.IsSuccess) {
                                                // Disable the Address Template Id control.
                                                l_lResult +=
                                                    this.Page.AddCommand
                                                        (new CmdSetControlAttribute
                                                             (m_TEMPLATEIDEditBox, "enabled", "false"));
                                                // Switching to EDIT makes the next save call Update
                                                // instead of Add. Saving the new key lets later
                                                // state lookups and reloads find this record.
                                                this.SaveStateValue(m_SVMODE, m_EDIT);
                                                this.SaveStateValue(m_SVADDRESSTEMPLATEKEY,
                                                                    l_objAddressTemplate.AddressTemplateKey);


                                                // We have a new Address Template, so add the service editing sections.
                                                l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                                                           this.PagePath + "/" +
                                                                           m_ADDRESSTEMPLATESERVICESGRIDASCX);
                                                // Marks the page as holding no unsaved changes after
                                                // a successful add.
                                                this.IsClean = true;
                                            }
                                        }
                                        else {
                                            // This assignment replaces the accumulated result with
                                            // the result of showing the message, so the outcome of
                                            // the lookup is not carried forward.
                                            l_lResult = this.DisplayMessage(m_DUPLICATEADDRESSTEMPLATE);
                                        }
                                    }
                                }
                            }
                            else {
                                l_lResult += new Result(this
                                                            , ResultCodesApplet.NULLComponent
                                                            ,
                                                            ResultSeverity.
                                                                Error
                                                            ,
                                                            ServerApplication.Strings.LoadLocalString
                                                                ("OnSaveAddressTemplateObjCannotbeCreated", this));
                            }
                        }
                        else if(l_sMode.Equals(m_EDIT)) {
                            // In EDIT mode no duplicate check runs here; the key and ID were fixed
                            // when the template was added, and the ID box is disabled.
                            l_lResult += l_objAddressTemplate.Update();
                            if(l_lResult.HasFailed) {
                                l_lResult += new Result
                                        (this, ResultCodesApplet.FAILEDOperation
                                         , ResultSeverity.Error, ServerApplication.Strings.LoadLocalString
                                                                     ("OnSaveAddressTemplateUnabletoUpdateAdressTemplate"
                                                        , this));
                            }
                            else {
                                this.IsClean = true;
                            }

                            // We need to update the Display Order that may have been changed in grid.
                            l_lResult += this.SetDisplayOrderForAddressTemplateServices();
                            if(l_lResult.IsSuccess) {
                                // Update the grid
                                l_lResult += this.RenderAddressTemplateServiceSection();
                            }
                        }
                    }
                }
                else {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                       Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("OnSaveAddressTemplateNullAdressTemplate", this));
                }
            }
            return l_lResult;
        }
        /// <summary>
        /// Called when the NEXT button is clicked off the info area.  Should
        /// call DefaultUpdateRule, and pull the incoming object key off
        /// for processing.
        /// </summary>
        /// <param name="p_objAddressTemplateKey">The Address Template key to open.  Type must be
        /// object because that's the way it's defined on the base Applet.</param>
        /// <param name="p_bIswinClosed">Whether this applet should be closed as well.</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public override Result InfoNextButtonClicked(object p_objAddressTemplateKey, bool p_bIswinClosed) {
            Result l_lResult = Result.Success;
            l_lResult += base.InfoNextButtonClicked(p_objAddressTemplateKey, p_bIswinClosed);
            if(l_lResult.IsSuccess) {
                // A null or empty key leaves the current view unchanged; only the window flag is
                // set.
                if(p_objAddressTemplateKey != null && Converter.CastToString(p_objAddressTemplateKey).Length > 0) {
                    this.SaveStateValue(m_SVADDRESSTEMPLATEKEY, p_objAddressTemplateKey);
                    // The services are reloaded for the newly shown template before the grid view
                    // is swapped in and frozen.
                    l_lResult += this.RenderAddressTemplateServiceSection();
                    if(l_lResult.IsSuccess) {
                        l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                                   this.PagePath + "/" + m_ADDRESSTEMPLATESERVICESGRIDASCX);
                        if(l_lResult.IsSuccess) {
                            // We need to make the grid somewhat frozen(disabled and no gear control).
                            l_lResult += this.EnableAddressTemplateServicesGrid(false);
                        }
                    }
                }
                if(l_lResult.IsSuccess) {
                    // Set only when every step succeeded.
                    this.PerformToWindow = true;
                }
            }
            return l_lResult;
        }
        /// <summary>
        /// Called when the BACK button is clicked off the info area.  Should
        /// call DefaultUpdateRule, and pull the incoming object key off
        /// for processing.
        /// </summary>
        /// <param name="p_objAddressTemplateKey">The Address Template key to open.  Type must be
        /// object because that's the way it's defined on the base Applet.</param>
        /// <param name="p_bIswinClosed">Whether this applet should be closed as well.</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public override Result InfoPreviousButtonClicked(object p_objAddressTemplateKey, bool p_bIswinClosed) {
            Result l_lResult = Result.Success;
            l_lResult += base.InfoPreviousButtonClicked(p_objAddressTemplateKey, p_bIswinClosed);
            if(l_lResult.IsSuccess) {
                if(p_objAddressTemplateKey != null && Converter.CastToString(p_objAddressTemplateKey).Length > 0) {
                    this.SaveStateValue(m_SVADDRESSTEMPLATEKEY, p_objAddressTemplateKey);
                    // Same steps as the NEXT button: reload the services, show the grid, then
                    // freeze it.
                    l_lResult += this.RenderAddressTemplateServiceSection();
                    if(l_lResult.IsSuccess) {
                        l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                                   this.PagePath + "/" + m_ADDRESSTEMPLATESERVICESGRIDASCX);
                        if(l_lResult.IsSuccess) {
                            // We need to make the grid somewhat frozen(disabled and no gear control).
                            l_lResult += this.EnableAddressTemplateServicesGrid(false);
                        }
                    }
                }
                if(l_lResult.IsSuccess) {
                    this.PerformToWindow = true;
                }
            }
            return l_lResult;
        }
        /// <summary>
        /// Called when the CLOSE x is clicked off the info area.  Should
        /// call DefaultUpdateRule.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public override Result DefaultUpdateRule() {
            Result l_lResult = Result.Success;
            if(this.ValidatePageControls()) {
                IAddressTemplate l_objAddressTemplate
                    = this.NewComponent(m_ADDRESSTEMPLATEMoniker, this.CurrentUser) as IAddressTemplate;
                if(l_objAddressTemplate != null) {
                    l_lResult += this.LoadAddressTemplateByTemplateID(l_objAddressTemplate);
                    if(l_lResult.IsSuccess) {
                        // Store it back into the control with a trimmed/upper-cased value
                        l_lResult +=
                            this.SetControlValueContaining
                                (m_TEMPLATEIDEditBox, l_objAddressTemplate.TemplateID.Trim().ToUpper());
                        // An existing template with this ID was found. It is a duplicate only if
                        // its key differs from the key of the template being edited; a matching
                        // key means the user kept the template's own ID.
                        if(l_lResult.IsSuccess && !l_lResult.IsNoDataFound) {
                            object l_objKey = this.GetStateValue(m_SVADDRESSTEMPLATEKEY);
                            // With no key in state, this branch neither shows the duplicate
                            // message nor runs the base update rule.
                            if(l_objKey != null) {
                                if(!Converter.CastToString(l_objKey)
                                        .Equals(Converter.CastToString(l_objAddressTemplate.AddressTemplateKey))) {
                                    // The result is replaced by the message result, and focus
                                    // returns to the ID box so the user can change it.
                                    l_lResult = this.DisplayMessage(m_DUPLICATEADDRESSTEMPLATE);
                                    l_lResult += this.Page.AddCommand(new CmdSetFocus(m_TEMPLATEIDEditBox));

                                }
                                else {
                                    l_lResult += base.DefaultUpdateRule();
                                }

                            }
                        }
                        else {
                            // Reached when no template has this ID, or when the lookup did not
                            // succeed, so the base update rule runs without a key comparison.
                            l_lResult += base.DefaultUpdateRule();
                        }

                        // Swap the Address Template section for the display and editing of service.
                        if(l_lResult.IsSuccess) {
                            // Display order is written back before the view is swapped and the
                            // grid frozen, so changes made in the grid are not lost when it is
                            // redrawn.
                            l_lResult += this.SetDisplayOrderForAddressTemplateServices();
                            l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                                       this.PagePath + "/" + m_ADDRESSTEMPLATESERVICESGRIDASCX);
                            if(l_lResult.IsSuccess) {
                                // We need to make the grid somewhat frozen(disabled and no gear control).
                                l_lResult += this.EnableAddressTemplateServicesGrid(false);
                            }
                        }
                    }
                }
                else {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                       Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("DefaultUpdateRuleNullAddressTemplate", this));
                }
            }
            return l_lResult;
        }


        /// <summary>
        /// Sets the Display Order for each address template services.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        private Result SetDisplayOrderForAddressTemplateServices() {
            Result l_lResult = Result.Success;
            IAddressTemplateServiceCollection l_objAddressTemplateServices;
            // The collection comes from the grid's data source, not the component list, so it
            // holds the rows and order as the user left them in the grid.
            l_lResult += this.GetAddressTemplateServiceGridDataSource(out l_objAddressTemplateServices);
            if(l_lResult.IsSuccess) {
                if(l_objAddressTemplateServices != null) {
                    foreach(IAddressTemplateService l_objAddressTemplateService in l_objAddressTemplateServices) {
                        // Every service is updated, changed or not, so each row's current
                        // DisplayOrder is persisted. An empty grid results in no updates.
                        l_lResult += l_objAddressTemplateService.Update();
                    }
                }
                else {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                       Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("SetDisplayOrderForAddressTemplateServicesNullAddressTemplateService"
                                                , this));
                }
            }
            return l_lResult;
        }

        /// <summary>
        /// Get the address template service collection from the address template service grid datasource.
        /// </summary>
        /// <param name="p_objAddressTemplateServices"> The address template service collection.</param>
        /// <returns>Standard Result struct</returns>
        private Result GetAddressTemplateServiceGridDataSource
            (out IAddressTemplateServiceCollection p_objAddressTemplateServices) {
            Result l_lResult = Result.Success;

            // Cleared first so callers see null whenever the grid state is missing or its data
            // source is not a service collection.
            p_objAddressTemplateServices = null;
            GridState l_objGridState =
                this.GetControlValueContaining(this.GetDecoratedName(m_ADDRTMPLTSERVICESGrid)) as GridState;
            if(l_objGridState != null) {
                // If the data source is of another type, this yields null while the result stays a
                // success, so callers must check for null themselves.
                p_objAddressTemplateServices = l_objGridState.DataSource as IAddressTemplateServiceCollection;
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                                     Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("GetAddressTemplateServiceGridDataSourceAddressTemplateSeriveGridNotFound"
                                            , this));
            }
            return l_lResult;
        }
        /// <summary>
        /// Called when the Add button is clicked in the Address Template Service grid.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnClickAddAddressTemplateService() {
            Result l_lResult = Result.Success;
            // Stays at the null default when the template component is missing, and then the child
            // applet is not opened.
            int l_iAddressTemplateKey = NullDefault.IntDefault;
            IAddressTemplate l_objAddressTemplate = this.CompList.GetByID(m_ADDRESSTEMPLATE) as IAddressTemplate;
            if(l_objAddressTemplate != null) {
                l_iAddressTemplateKey = l_objAddressTemplate.AddressTemplateKey;
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                   Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("OnClickAddAddressTemplateServiceNullAddressTemplate", this));
            }
            // A service can only be added to a template that already has a key; a template not yet
            // saved has none.
            if(l_iAddressTemplateKey != NullDefault.IntDefault) {
                l_lResult += this.CallChildApplet
                    (m_ADDRESSTEMPLATESERVICEAPPLETMoniker, this.OnCloseAddAddressTemplateService, 1
                     , l_iAddressTemplateKey);
            }
            return l_lResult;
        }

        /// <summary>
        /// Function to be invoked when address template service applet is closed.
        /// </summary>
        /// <param name="p_objKeys">Applet Specific Keys</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnCloseAddAddressTemplateService(params object[] p_objKeys) {
            Result l_lResult = Result.Success;
            // The child applet is expected to return exactly one key, the new service's key. Any
            // other count, including none when the child is cancelled, leaves the grid untouched.
            if(p_objKeys != null && p_objKeys.Length == 1) {
                IAddressTemplateService l_objAddressTemplateService = this.NewComponent(m_ADDRESSTEMPLATESERVICEMoniker, this.CurrentUser) as IAddressTemplateService;
                if(l_objAddressTemplateService != null) {
                    l_objAddressTemplateService.AddressTemplateServiceKey = Converter.CastToInt(p_objKeys[0]);
                    l_lResult += l_objAddressTemplateService.LoadByKey();
                    if(l_lResult.IsSuccess) {
                        // The audience flags are copied from the loaded service options onto the
                        // service itself so the grid row shows them.
                        l_objAddressTemplateService.IsForBuilders = l_objAddressTemplateService.ServiceOptions.IsForBuilders;
                        l_objAddressTemplateService.IsForOwners = l_objAddressTemplateService.ServiceOptions.IsForOwners;
                        l_objAddressTemplateService.IsForTenants = l_objAddressTemplateService.ServiceOptions.IsForTenants;
                        // The new service is appended to the component-list collection before the
                        // grid is refreshed, so it appears without a reload from storage.
                        IAddressTemplateServiceCollection l_objAddressTemplateServices = this.CompList.GetByID(m_ADDRESSTEMPLATESERVICES) as IAddressTemplateServiceCollection;
                        if(l_objAddressTemplateServices != null) {
                            l_lResult += l_objAddressTemplateServices.Add(l_objAddressTemplateService);
                            if(l_lResult.IsSuccess) {
                                l_lResult += this.RefreshAddressTemplateServiceGrid();
                            }
                        }
                        else {
                            l_lResult += new Result(this
                                                        , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                               Error,
                                                    ServerApplication.Strings.LoadLocalString
                                                        ("OnCloseAddAddressTemplateServiceNullAddressTemplateServiceCollection"
                                                        , this));
                        }
                    }
                }
                else {
                    l_lResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
                                            ServerApplication.Strings.LoadLocalString("OnCloseAddAddressTemplateServiceNullObjAddressService", this));
                }
            }
            return l_lResult;
        }

        /// <summary>
        /// Called when the Edit button is clicked in the Address Template Service grid.
        /// </summary>
        /// <param name="p_objAddressTemplateServiceKey">Address Template Key</param>		
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnClickEditAddressTemplateService(object p_objAddressTemplateServiceKey) {
            Result l_lResult = Result.Success;
            if(p_objAddressTemplateServiceKey != null) {
                l_lResult += this.CallChildApplet
                    (m_ADDRESSTEMPLATESERVICEAPPLETMoniker, this.OnCloseEditAddressTemplateService
                     , p_objAddressTemplateServiceKey, 1);
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDKey, ResultSeverity.
                                                                                 Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("OnClickEditAddressTemplateServiceAddressTemplateServiceKeynotFound",
                                             this));
            }
            return l_lResult;
        }
        /// <summary>
        /// Function to be invoked when address template service applet is closed.
        /// </summary>
        /// <param name="p_objKeys">Applet Specific Keys</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnCloseEditAddressTemplateService(params object[] p_objKeys) {
            Result l_lResult = Result.Success;

            // Only the first returned key is used; the child applet returns the edited service's
            // key.
            if(p_objKeys != null && p_objKeys.Length > 0) {
                IAddressTemplateServiceCollection l_objAddressTemplateServices;
                l_lResult += this.GetAddressTemplateServiceGridDataSource(out l_objAddressTemplateServices);
                if(l_lResult.IsSuccess) {
                    IAddressTemplateService l_objNewAddressTemplateService = this.NewComponent(m_ADDRESSTEMPLATESERVICEMoniker, this.CurrentUser) as IAddressTemplateService;
                    l_objNewAddressTemplateService.AddressTemplateServiceKey = Converter.CastToInt(p_objKeys[0]);
                    // The edited service is reloaded from storage so the grid row gets the values
                    // saved by the child applet.
                    l_lResult += l_objNewAddressTemplateService.LoadByKey();
                    if(l_lResult.IsSuccess) {
                        int l_iAddrTmpltSvcDisplayOrder = NullDefault.IntDefault;
                        // Every grid row with the matching key is overwritten. If no row matches,
                        // the grid keeps its data and is still refreshed.
                        foreach(IAddressTemplateService l_objAddressTemplateService in l_objAddressTemplateServices) {
                            if(l_objAddressTemplateService.AddressTemplateServiceKey ==
                               Converter.CastToInt(p_objKeys[0])) {
                                // We must preserve the existing Display order in the grid.
                                l_iAddrTmpltSvcDisplayOrder = l_objAddressTemplateService.DisplayOrder;
                                // CopyFrom would bring in the stored DisplayOrder, so the grid's
                                // order is saved first and put back afterwards. This keeps any
                                // reordering the user has not yet saved.
                                l_lResult += l_objAddressTemplateService.CopyFrom(l_objNewAddressTemplateService);
                                l_objAddressTemplateService.DisplayOrder = l_iAddrTmpltSvcDisplayOrder;
                            }
                        }
                    }
                    if(l_lResult.IsSuccess) {
                        l_lResult += this.RefreshAddressTemplateServiceGrid();
                    }
                }
            }
            return l_lResult;
        }

        /// <summary>
        /// Called when the Delete button is clicked in the Address Template Service grid.
        /// </summary>	
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]
        public Result OnClickDeleteAddressTemplateService() {
            Result l_lResult = Result.Success;
            GridState l_objAddressTemplateServiceGrid =
                this.GetControlValueContaining(this.GetDecoratedName(m_ADDRTMPLTSERVICESGrid)) as GridState;
            if(l_objAddressTemplateServiceGrid != null) {
                // Only the first deleted key in the grid state is handled per click.
                int l_iAddressTemplateServiceKey = Converter.CastToInt(l_objAddressTemplateServiceGrid.DeletedKeys[0]);
                // Only services with a key above 1 may be deleted.
                if(l_iAddressTemplateServiceKey > 1) {
                    IAddressTemplateService l_objAddressTemplateService =
                        this.NewComponent(m_ADDRESSTEMPLATESERVICEMoniker, this.CurrentUser) as IAddressTemplateService;
                    if(l_objAddressTemplateService != null) {
                        // The grid's current order is saved before the removal, so the reloaded
                        // section keeps any reordering done before the delete.
                        l_lResult += this.SetDisplayOrderForAddressTemplateServices();
                        l_objAddressTemplateService.AddressTemplateServiceKey = l_iAddressTemplateServiceKey;
                        // The removal is done by key on a fresh component; no other field needs
                        // loading first.
                        l_lResult += l_objAddressTemplateService.RemoveAddressTemplateService();
                        if(l_lResult.IsSuccess) {
                            // The section is reloaded from storage, ordered by DisplayOrder, so
                            // the removed row disappears.
                            l_lResult += this.RenderAddressTemplateServiceSection();
                        }
                    }
                    else {
                        l_lResult += new Result
                                (this, ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                            Error,
                                 ServerApplication.Strings.LoadLocalString
                                     ("OnClickDeleteAddressTemplateServiceNulLObjAddressTemplateService", this));
                    }
                }
                else {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NOTFOUNDKey, ResultSeverity.
                                                                                     Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("OnClickDeleteAddressTemplateServiceAddressTemplateServiceKeyNotFound"
                                                , this));
                }
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                                     Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("OnClickDeleteAddressTemplateServiceAddressTemplateServiceGridNotFound",
                                             this));

            }
            return l_lResult;
        }
        /// <summary>
        /// Load Address Template data.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        private Result LoadAddressTemplateData() {
            Result l_lResult = Result.Success;
            object l_objAddressTemplateKey = this.GetStateValue(m_SVADDRESSTEMPLATEKEY);
            // With no key in state, as in ADD mode, nothing is loaded and the result stays a
            // success.
            if(l_objAddressTemplateKey != null) {
                IAddressTemplate l_objAddressTemplate = this.CompList.GetByID(m_ADDRESSTEMPLATE) as IAddressTemplate;
                if(l_objAddressTemplate != null) {
                    // The stored key is converted to int because state values come back as object.
                    l_objAddressTemplate.AddressTemplateKey = Converter.CastToInt(l_objAddressTemplateKey);
                    l_lResult += l_objAddressTemplate.LoadByKey();
                    if(l_lResult.IsSuccess) {
                        l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                                   this.PagePath + "/" + m_ADDRESSTEMPLATESERVICESGRIDASCX);
                        if(l_lResult.IsSuccess) {
                            l_lResult += this.SetupNavigationBar();
                            if(l_lResult.IsSuccess) {
                                // Passing false disables every edit box in the template group, so
                                // an opened template is read-only until edit is clicked.
                                l_lResult += this.EnableEditBoxControls(false);

                            }
                            if(l_lResult.IsSuccess) {
                                // The grid is disabled and sorted on display order for viewing.
                                l_lResult += this.EnableAddressTemplateServicesGrid(false);
                            }
                            if(l_lResult.IsSuccess) {
                                l_lResult += this.RenderAddressTemplateServiceSection();
                            }
                        }
                        else {
                            l_lResult += new Result
                                    (this, ResultCodesApplet.FAILEDOperation
                                     , ResultSeverity.Error,
                                     ServerApplication.Strings.LoadLocalString
                                         ("LoadAddressTemplateDataUnabletoShowAddressTemplateServiceGrid", this));
                        }

                    }
                    else {
                        l_lResult += new Result(this
                                                    , ResultCodesApplet.FAILEDLoad, ResultSeverity.
                                                                                        Error,
                                                ServerApplication.Strings.LoadLocalString
                                                    ("LoadAddressTemplateDataUnabletoLoadAddressTemplate", this));
                    }
                }
                else {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                       Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("LoadAddressTemplateDataNullObjAddressTemplate", this));
                }
            }
            return l_lResult;
        }
        /// <summary>
        /// Load Address Template data by Id.
        /// </summary>
        /// <param name="p_objAddressTemplate">The Address Template component to load.</param>
        /// <returns>Standard Result struct</returns>
        private Result LoadAddressTemplateByTemplateID(IAddressTemplate p_objAddressTemplate) {
            Result l_lResult = Result.Success;
            // Clearing first stops fields left from an earlier load, such as the key, from
            // carrying into the lookup by ID.
            l_lResult += p_objAddressTemplate.Clear();
            if(l_lResult.IsSuccess) {
                // The ID is taken from the edit box as typed, without trimming; callers trim and
                // upper-case it only afterwards.
                p_objAddressTemplate.TemplateID = Converter.CastToString(
                    this.GetControlValueContaining(m_TEMPLATEIDEditBox));
                l_lResult += p_objAddressTemplate.LoadByID();
            }
            return l_lResult;
        }
        /// <summary>
        /// Refreshes the grid which renders the address template service.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        private Result RefreshAddressTemplateServiceGrid() {
            Result l_lResult = Result.Success;
            GridState l_objGridState =
                this.GetControlValueContaining(this.GetDecoratedName(m_ADDRTMPLTSERVICESGrid)) as GridState;
            if(l_objGridState != null) {
                // Refresh(true) redraws the grid from its current data source, not from storage.
                l_lResult += l_objGridState.Refresh(true);
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                                     Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("RefreshAddressTemplateServiceGridAddressTemlateServiceGridNotFound",
                                             this));
            }
            return l_lResult;
        }
        /// <summary>
        /// Sets up the navigation bar: Refresh, Cancel and Save.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        private Result SetupNavigationBar() {
            Result l_lResult = Result.Success;
            NavigationBar l_objNavBar = this.FindControl(m_ADDRESSTEMPLATENavigationBar) as NavigationBar;
            if(l_objNavBar != null) {
                int l_iIndex = NullDefault.IntDefault;
                // The item at the starting index is replaced. Refresh, Cancel and Save are then
                // inserted at that index and the next two, in that order.
                l_objNavBar.Items.RemoveAt(l_iIndex);
                Button l_objButton = new Button();
                if(l_objButton != null) {
                    l_objButton.PredefinedType = Button.PredefinedButtons.Refresh;
                    l_objNavBar.Items.AddButtonAt(l_iIndex, l_objButton);
                }
                l_objButton = new Button();
                if(l_objButton != null) {
                    l_objButton.PredefinedType = Button.PredefinedButtons.Cancel;
                    l_objNavBar.Items.AddButtonAt(++l_iIndex, l_objButton);
                }
                l_objButton = new Button();
                if(l_objButton != null) {
                    l_objButton.PredefinedType = Button.PredefinedButtons.Save;
                    // Save validates the page controls before the save handler runs.
                    l_objButton.ValidatesPageControls = true;
                    // Save stays visible but is disabled when the user lacks this access.
                    if(!this.CurrentUser.HasAccess(0))
                        l_objButton.Enabled = false;
                    l_objNavBar.Items.AddButtonAt(++l_iIndex, l_objButton);
                }
            }
            else {
                l_lResult += new Result
                        (this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                      Error,
                         ServerApplication.Strings.LoadLocalString
                             ("SetupNavigationBarNavBardControlNotFound", this));
            }
            return l_lResult;
        }
        /// <summary>
        ///	For visual components, this method is used to initialize user interface (UI)
        ///	controls with values from the component fields.  Use clean only when you wish to
        ///	revert back to the component as initially loaded from the database.  This is invoked
        ///	after the edit button on the InfoBar has been clicked.  It is also invoked when your
        ///	InfoViewer applet is opening for the first time.
        /// </summary>
        /// <param name="p_sEditID">Key field for editing</param>
        /// <returns>Standard Result struct ( ALWAYS CHECK FOR ERRORS! )</returns>
        [ReqRetVal]
        public override Result InfoEditButtonClicked(string p_sEditID) {
            Result l_lResult = Result.Success;
            l_lResult += base.InfoEditButtonClicked(p_sEditID);
            if(l_lResult.IsSuccess) {
                // Focus goes to the ID box so editing starts there.
                l_lResult += this.Page.AddCommand(new CmdSetFocus(m_TEMPLATEIDEditBox));
                l_lResult += this.SwapView(m_ADDRESSTEMPLATESERVICEUcc,
                                           this.PagePath + "/" + m_ADDRESSTEMPLATESERVICESGRIDASCX);
            }
            return l_lResult;
        }
        /// <summary>
        /// Makes the address template service grid enabled/disabled.
        /// </summary>
        /// <param name="p_bIsEnabled">If the grid is enabled then pass true else false.</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]      
        private Result EnableAddressTemplateServicesGrid(Boolean p_bIsEnabled) {
            Result l_lResult = Result.Success;
            Grid l_objAddressTemplateServicesGrid = this.FindControl(m_ADDRTMPLTSERVICESGrid) as Grid;
            if(l_objAddressTemplateServicesGrid != null) {
                // Clearing the order index column and sorting on the display-order column makes
                // the grid show rows by DisplayOrder while frozen.
                l_objAddressTemplateServicesGrid.OrderIndexColumn = "";
                l_objAddressTemplateServicesGrid.SortColumn = "gcDisplayOrder";
                l_objAddressTemplateServicesGrid.Enabled = p_bIsEnabled;
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                                     Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("EnableAddressTemplateServicesGridAddressTemplateServiceGridNotFound",
                                             this));
            }
            return l_lResult;
        }
        /// <summary>
        /// Renders Address Template Service section.
        /// </summary>
        /// <returns>Standard Result struct</returns>
        private Result RenderAddressTemplateServiceSection()
        {
            Result l_lResult = Result.Success;
            IAddressTemplate l_objAddressTemplate = this.CompList.GetByID(m_ADDRESSTEMPLATE) as IAddressTemplate;
            if (l_objAddressTemplate != null)
            {
                IAddressTemplateServiceCollection l_objAddressTemplateServices = this.CompList.GetByID(m_ADDRESSTEMPLATESERVICES) as IAddressTemplateServiceCollection;
                if (l_objAddressTemplateServices != null)
                {
                    if (l_lResult.IsSuccess)
                    {
                        // The collection is cleared first, so after the load it holds only this
                        // template's services, not rows from an earlier load.
                        l_lResult += l_objAddressTemplateServices.Clear();
                        if (l_lResult.IsSuccess)
                        {
                            // Filters the load to services of the current template; if the
                            // template has no key yet, its default key is used.
                            l_objAddressTemplateServices.AddressTemplate = l_objAddressTemplate.AddressTemplateKey;
                            // Ascending DisplayOrder gives the order in which the grid shows the
                            // services.
                            l_lResult += l_objAddressTemplateServices.SetOrderBy("DisplayOrder", OrderByDirection.Ascending);
                            if (l_lResult.IsSuccess)
                            {
                                l_lResult += l_objAddressTemplateServices.Load();
                            }
                        }
                    }
                }
                else
                {
                    l_lResult += new Result(this
                                                , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                       Error,
                                            ServerApplication.Strings.LoadLocalString
                                                ("RenderAddressTemplateServiceSectionNullObjAddressTemplateServiceCollection"
                                                , this));
                }
            }
            else
            {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NULLComponent, ResultSeverity.
                                                                                   Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("RenderAddressTemplateServiceSectionNullObjAddressTemplate", this));
            }
            
            return l_lResult;
        }

        /// <summary>
        /// Enables or disables the edit box controls.
        /// </summary>
        /// <param name="p_bIsEnabled">If the the edit box controls are enabled then pass true else false.</param>
        /// <returns>Standard Result struct</returns>
        [ReqRetVal]      
        private Result EnableEditBoxControls(Boolean p_bIsEnabled) {
            Result l_lResult = Result.Success;
            GroupArea l_objAddressTemplateGroupArea = this.FindControl(m_ADDRESSTEMPLATEGroupArea) as GroupArea;
            if(l_objAddressTemplateGroupArea != null) {
                try {
                    // Only direct children of the group area are visited; edit boxes nested inside
                    // other containers keep their state.
                    foreach(System.Web.UI.Control l_objControl in l_objAddressTemplateGroupArea.Controls) {
                        if(l_objControl is EditBox) {
                            EditBox l_objEditBox = l_objControl as EditBox;
                            if(l_objEditBox != null) {
                                l_objEditBox.Enabled = p_bIsEnabled;
                            }
                        }
                    }
                }
                catch (Exception e) {
                    // Any exception while walking the controls becomes a FAILEDOperation result
                    // carrying the exception message, so it does not escape the handler.
                    l_lResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
                                            ServerApplication.Strings.LoadLocalString("DisableEditBoxControlsError", this, e.Message));
                }
            }
            else {
                l_lResult += new Result(this
                                            , ResultCodesApplet.NOTFOUNDControl, ResultSeverity.
                                                                                     Error,
                                        ServerApplication.Strings.LoadLocalString
                                            ("DisableEditBoxControlsGroupAeraNotFound", this));
            }
            return l_lResult;

        }
        /// <summary>
        /// Displays the Address Template message.
        /// </summary>
        /// <param name="p_sMsgId">The id of the message to be dispalyed.</param>
        /// <returns>Standard Result struct</returns>
        private Result DisplayMessage(string p_sMsgId)
        {
            Result l_lResult = Result.Success;
            // The message ID is the fallback text, used when no string table is available.
            string l_sMessage = p_sMsgId;
            if (ServerApplication.Strings != null)
            {
                l_lResult += base.LoadLocalString(ref l_sMessage, p_sMsgId);
            }
            // This is the how to set a validation error messsage... it makes error UI come out for a field
            l_lResult = this.Page.AddCommand(new CmdSetValidationMsg(m_TEMPLATEIDEditBox, l_sMessage));
            return l_lResult;
        }
        #endregion // End of Methods
    } // End of Applet class
} // End of namespace
