/*
 * Gives typed, read-only access to the string and bitmap resources embedded under the base name
 * ZalriLio.Licensing.Client.ClientResources. Every property passes its own key, together with the
 * culture stored by SetCulture, to one shared ResourceManager that is created on first use.
 * Changing that culture therefore affects all later lookups. Strings come from GetString, and
 * images come from GetObject cast to Bitmap. DeactivationPage, for example, reads its header and
 * serial-number texts here and then runs them through a TextSubstitutor.
 */
namespace ZalriLio.Licensing.Client {
    /// <summary>
    /// DebuggerNonUserCode makes debuggers step over these members by default, so breakpoints
    /// inside the getters are the way to stop in them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ClientResources {
        
        /// <summary>
        /// Null until the ResourceManager property is first read; after that, the same instance
        /// serves every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null until SetCulture stores a value. While it is null, lookups follow the current
        /// thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Everything in the class is static. This empty constructor only exists as a declaration,
        /// and CA1811 is suppressed so code analysis does not report it as uncalled.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ClientResources() {
        }
        
        /// <summary>
        /// EditorBrowsable(Advanced) can hide this member from code completion, depending on editor
        /// settings; it stays callable.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built only while the field is still null, so the base name and
                // assembly are bound once for the whole process.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name exactly, or lookups
                    // throw MissingManifestResourceException. Culture-specific entries are
                    // searched for in satellite assemblies of the assembly that declares this
                    // class.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.Licensing.Client.ClientResources", typeof(ClientResources).Assembly);
                    resourceMan = temp;
                }
                // Every property below depends on this shared instance.
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever SetCulture last stored, which may be null.
                return resourceCulture;
            }
        }
        
        /// <summary>
        /// Because the field is static, this changes the culture for all later lookups in the
        /// process. Passing null returns to following CurrentUICulture. Strings already read and
        /// assigned to controls keep the text they had.
        /// </summary>
        internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
            resourceCulture = culture;
        }
        
        /// <summary>
        /// Each string property looks up the literal key written in its body, not its own name.
        /// Renaming the property leaves the key unchanged, while renaming a key needs the same
        /// change in the resource file. Keys are matched case-sensitively.
        /// </summary>
        internal static string ACTIVATION_ERROR_DEFAULT_TITLE {
            get {
                // With a specific culture such as fr-FR, the lookup tries fr-FR, then fr, then the
                // neutral resources, and returns null if none of them has the key.
                return ResourceManager.GetString("ACTIVATION_ERROR_DEFAULT_TITLE", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("ACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_CONNECT {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_CONNECT", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_CONNECTING {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_CONNECTING", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_CONNECTION_FAILED_CONNECT {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_CONNECTION_FAILED_CONNECT", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_PLEASE_WAIT {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_PLEASE_WAIT", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENDING {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENDING", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENSION {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENSION", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_EVALUATION_NOTE {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_EVALUATION_NOTE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural and singular forms are separate keys. Choosing between them is left to the
        /// caller; nothing in this class counts items.
        /// </summary>
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_PLURAL {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_PLURAL", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_SINGULAR {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_SINGULAR", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trial variants are a second, independent singular/plural pair, so a change to the
        /// non-trial texts does not carry over to them.
        /// </summary>
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_PLURAL {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_PLURAL", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_SINGULAR {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_SINGULAR", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_ACTIVATION_SUCCESS_TITLE {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_ACTIVATION_SUCCESS_TITLE", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_INTRO_DESCRIPTION {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_INTRO_HEADER {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_HEADER", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_INTRO_NOTE {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_NOTE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every key here, this one is looked up exactly as spelled in its body.
        /// </summary>
        internal static string ACTIVATION_PAGE_INTRO_ZALRILIO_SERIAL_NO_LINK {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_ZALRILIO_SERIAL_NO_LINK", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_INTRO_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_INTRO_TICK_TOOLTIP {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_INTRO_TICK_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        /// The manual activation texts are all separate keys, so each stage or warning can be
        /// localised without touching the others.
        /// </summary>
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_IN_SAVED_FILE_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_IN_SAVED_FILE_INSTRUCTIONS", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_PAGE_CLOSING_WARNING_TITLE {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_PAGE_CLOSING_WARNING_TITLE", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_1_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_1_INSTRUCTIONS", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_2_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_2_INSTRUCTIONS", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_TITLE {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_TITLE", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PAGE_MANUAL_ACTIVATION_WARN_USER {
            get {
                return ResourceManager.GetString("ACTIVATION_PAGE_MANUAL_ACTIVATION_WARN_USER", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_PROBLEM {
            get {
                return ResourceManager.GetString("ACTIVATION_PROBLEM", resourceCulture);
            }
        }
        
        internal static string ACTIVATION_WIZARD_TITLE {
            get {
                return ResourceManager.GetString("ACTIVATION_WIZARD_TITLE", resourceCulture);
            }
        }
        
        internal static string ACTIVATIONREQUEST_SAVE_FILE_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("ACTIVATIONREQUEST_SAVE_FILE_DIALOG_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The BUTTON_TEXT_ properties are fetched anew on every read. A caption assigned to a
        /// control keeps the culture that was active when it was assigned.
        /// </summary>
        internal static string BUTTON_TEXT_ACTIVATE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_ACTIVATE", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_ACTIVATE_MANUALLY {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_ACTIVATE_MANUALLY", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_CANCEL {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_CANCEL", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_CLOSE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_CLOSE", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_DEACTIVATE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_DEACTIVATE", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_EXIT_ACTIVATION {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_EXIT_ACTIVATION", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_FINISH {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_FINISH", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_LOAD_FROM_FILE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_LOAD_FROM_FILE", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_NEXT {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_NEXT", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_OK {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_OK", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_PREVIOUS {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_RETRY {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_RETRY", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_SAVE_TO_FILE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_SAVE_TO_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        /// CANT_READ_FILE and CANT_SAVE_FILE each have a separate _TITLE key, read independently of
        /// the message.
        /// </summary>
        internal static string CANT_READ_FILE {
            get {
                return ResourceManager.GetString("CANT_READ_FILE", resourceCulture);
            }
        }
        
        internal static string CANT_READ_FILE_TITLE {
            get {
                return ResourceManager.GetString("CANT_READ_FILE_TITLE", resourceCulture);
            }
        }
        
        internal static string CANT_SAVE_FILE {
            get {
                return ResourceManager.GetString("CANT_SAVE_FILE", resourceCulture);
            }
        }
        
        internal static string CANT_SAVE_FILE_TITLE {
            get {
                return ResourceManager.GetString("CANT_SAVE_FILE_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Many DEACTIVATION_ keys mirror ACTIVATION_ keys name for name, for example
        /// _ERROR_DEFAULT_TITLE, _WRAP_SYSTEM_CONNECTION_ERROR, _CONNECT, _CONNECTING,
        /// _CONNECTION_FAILED_CONNECT and _PLEASE_WAIT. Adding or editing a key on one side does
        /// not affect the other.
        /// </summary>
        internal static string DEACTIVATION_ERROR_DEFAULT_TITLE {
            get {
                return ResourceManager.GetString("DEACTIVATION_ERROR_DEFAULT_TITLE", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("DEACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_DEACTIVATING_CONNECT {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_DEACTIVATING_CONNECT", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_DEACTIVATING_CONNECTING {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_DEACTIVATING_CONNECTING", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_DEACTIVATING_CONNECTION_FAILED_CONNECT {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_DEACTIVATING_CONNECTION_FAILED_CONNECT", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_DEACTIVATING_PLEASE_WAIT {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_DEACTIVATING_PLEASE_WAIT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The intro texts for deactivation are separate from the ACTIVATION_PAGE_INTRO_ keys
        /// above.
        /// </summary>
        internal static string DEACTIVATION_PAGE_INTRO_DESCRIPTION {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_INTRO_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_INTRO_HEADER {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_INTRO_HEADER", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_INTRO_NO_PRODUCTS_TO_DEACTIVATE {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_INTRO_NO_PRODUCTS_TO_DEACTIVATE", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_INTRO_PRODUCTS_DEACTIVATED {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_INTRO_PRODUCTS_DEACTIVATED", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_PAGE_INTRO_PRODUCTS_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_INTRO_PRODUCTS_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeactivationPage reads this every time the page becomes visible and passes it to
        /// SubstituteToControl. It therefore goes through the substitutions registered there,
        /// including {SERIAL_NUMBER}.
        /// </summary>
        internal static string DEACTIVATION_PAGE_SUCCESS_LICENSES_REMAINING {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_SUCCESS_LICENSES_REMAINING", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeactivationPage picks this when the first serial number maps to zero features or to
        /// more than one.
        /// </summary>
        internal static string DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_PLURAL {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_PLURAL", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeactivationPage picks this only when the first serial number maps to exactly one
        /// feature; for example, a list of three features selects the plural key instead.
        /// </summary>
        internal static string DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_SINGULAR {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_SINGULAR", resourceCulture);
            }
        }
        
        /// <summary>
        /// DeactivationPage sets this as its header after passing it through the wizard's own
        /// TextSubstitutor, not the per-page one that knows {SERIAL_NUMBER}.
        /// </summary>
        internal static string DEACTIVATION_PAGE_SUCCESS_TITLE {
            get {
                return ResourceManager.GetString("DEACTIVATION_PAGE_SUCCESS_TITLE", resourceCulture);
            }
        }
        
        internal static string DEACTIVATION_WIZARD_TITLE {
            get {
                return ResourceManager.GetString("DEACTIVATION_WIZARD_TITLE", resourceCulture);
            }
        }
        
        internal static string DUPLICATE_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("DUPLICATE_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        /// ErrCred, ErrPassword and ErrUser use mixed-case keys. Because matching is
        /// case-sensitive, the resource file entries must use the same case.
        /// </summary>
        internal static string ErrCred {
            get {
                return ResourceManager.GetString("ErrCred", resourceCulture);
            }
        }
        
        internal static string ERROR_DEFAULT_TITLE {
            get {
                return ResourceManager.GetString("ERROR_DEFAULT_TITLE", resourceCulture);
            }
        }
        
        internal static string ERROR_PAGE_DEFAULT_ERROR_DESCRIPTION {
            get {
                return ResourceManager.GetString("ERROR_PAGE_DEFAULT_ERROR_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string ErrPassword {
            get {
                return ResourceManager.GetString("ErrPassword", resourceCulture);
            }
        }
        
        internal static string ErrUser {
            get {
                return ResourceManager.GetString("ErrUser", resourceCulture);
            }
        }
        
        /// <summary>
        /// EventConnectProblem is a mixed-case key as well and follows the same case rule.
        /// </summary>
        internal static string EventConnectProblem {
            get {
                return ResourceManager.GetString("EventConnectProblem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bitmap properties use GetObject with a direct cast. A missing key gives null, while an
        /// entry of another type throws InvalidCastException when read.
        /// </summary>
        internal static global::System.Drawing.Bitmap Exclam {
            get {
                object obj = ResourceManager.GetObject("Exclam", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string EXTENSION_FAILED {
            get {
                return ResourceManager.GetString("EXTENSION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each FileInstall…Exception key has a …Desc partner. The two are read separately, so a
        /// caller showing both needs two lookups.
        /// </summary>
        internal static string FileInstallAccessException {
            get {
                return ResourceManager.GetString("FileInstallAccessException", resourceCulture);
            }
        }
        
        internal static string FileInstallAccessExceptionDesc {
            get {
                return ResourceManager.GetString("FileInstallAccessExceptionDesc", resourceCulture);
            }
        }
        
        internal static string FileInstallException {
            get {
                return ResourceManager.GetString("FileInstallException", resourceCulture);
            }
        }
        
        internal static string FileInstallExceptionDesc {
            get {
                return ResourceManager.GetString("FileInstallExceptionDesc", resourceCulture);
            }
        }
        
        internal static string FileInstallFibreModeException {
            get {
                return ResourceManager.GetString("FileInstallFibreModeException", resourceCulture);
            }
        }
        
        internal static string FileInstallFibreModeExceptionDesc {
            get {
                return ResourceManager.GetString("FileInstallFibreModeExceptionDesc", resourceCulture);
            }
        }
        
        internal static string FileInstallFileCreationException {
            get {
                return ResourceManager.GetString("FileInstallFileCreationException", resourceCulture);
            }
        }
        
        internal static string FileInstallFileCreationExceptionDesc {
            get {
                return ResourceManager.GetString("FileInstallFileCreationExceptionDesc", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read as a plain string like the others; nothing in this class transforms the text it
        /// returns.
        /// </summary>
        internal static string Html2Rtf {
            get {
                return ResourceManager.GetString("Html2Rtf", resourceCulture);
            }
        }
        
        internal static string HTTPProxyAuthFailed {
            get {
                return ResourceManager.GetString("HTTPProxyAuthFailed", resourceCulture);
            }
        }
        
        internal static string HTTPProxyAuthNeeded {
            get {
                return ResourceManager.GetString("HTTPProxyAuthNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        /// HTTProxy and the two HTTPProxyAuth keys are spelled differently and are looked up as
        /// written.
        /// </summary>
        internal static string HTTProxy {
            get {
                return ResourceManager.GetString("HTTProxy", resourceCulture);
            }
        }
        
        internal static string INVALID_RESPONSE {
            get {
                return ResourceManager.GetString("INVALID_RESPONSE", resourceCulture);
            }
        }
        
        internal static string INVALID_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("INVALID_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        /// INVALID_SERIAL_NUMBER and INVALID_SERIAL_NUMBR are two distinct keys. Reading one never
        /// falls back to the other.
        /// </summary>
        internal static string INVALID_SERIAL_NUMBR {
            get {
                return ResourceManager.GetString("INVALID_SERIAL_NUMBR", resourceCulture);
            }
        }
        
        internal static string LICENSING_REGISTRY_CORRUPTED_DETAIL {
            get {
                return ResourceManager.GetString("LICENSING_REGISTRY_CORRUPTED_DETAIL", resourceCulture);
            }
        }
        
        internal static string LICENSING_REGISTRY_CORRUPTED_TITLE {
            get {
                return ResourceManager.GetString("LICENSING_REGISTRY_CORRUPTED_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another GetObject-and-cast lookup; the same null and cast rules as Exclam apply.
        /// </summary>
        internal static global::System.Drawing.Bitmap LoadButtonImage {
            get {
                object obj = ResourceManager.GetObject("LoadButtonImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string MessageCancel {
            get {
                return ResourceManager.GetString("MessageCancel", resourceCulture);
            }
        }
        
        internal static string MessageUnableToConnect {
            get {
                return ResourceManager.GetString("MessageUnableToConnect", resourceCulture);
            }
        }
        
        internal static string MISSING_RESPONSE {
            get {
                return ResourceManager.GetString("MISSING_RESPONSE", resourceCulture);
            }
        }
        
        internal static string MULTIPLE_INSTANCES_ERROR {
            get {
                return ResourceManager.GetString("MULTIPLE_INSTANCES_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        /// PENULTIMATE_ITEM_SEPARATOR and SEPARATOR are separate keys, so each can be localised on
        /// its own.
        /// </summary>
        internal static string PENULTIMATE_ITEM_SEPARATOR {
            get {
                return ResourceManager.GetString("PENULTIMATE_ITEM_SEPARATOR", resourceCulture);
            }
        }
        
        internal static string PLEASE_CHECK {
            get {
                return ResourceManager.GetString("PLEASE_CHECK", resourceCulture);
            }
        }
        
        internal static string PLEASE_ENTER_VALID_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_VALID_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        internal static string PLEASE_PASTE_RESPONSE {
            get {
                return ResourceManager.GetString("PLEASE_PASTE_RESPONSE", resourceCulture);
            }
        }
        
        internal static string PROBLEM_ENCOUNTERED {
            get {
                return ResourceManager.GetString("PROBLEM_ENCOUNTERED", resourceCulture);
            }
        }
        
        internal static string PRODUCT_ACTIVATION {
            get {
                return ResourceManager.GetString("PRODUCT_ACTIVATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// Where a property sits in the class has no effect on lookup; only the key string matters.
        /// </summary>
        internal static string ZALRILIO {
            get {
                return ResourceManager.GetString("ZALRILIO", resourceCulture);
            }
        }
        
        internal static string RESPONSE_MISMATCH {
            get {
                return ResourceManager.GetString("RESPONSE_MISMATCH", resourceCulture);
            }
        }
        
        internal static string RESPONSE_NO_SIGNATURE {
            get {
                return ResourceManager.GetString("RESPONSE_NO_SIGNATURE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The RESPONSE_ keys only supply text; this class holds no logic for choosing among them.
        /// </summary>
        internal static string RESPONSE_SOAP_ERROR {
            get {
                return ResourceManager.GetString("RESPONSE_SOAP_ERROR", resourceCulture);
            }
        }
        
        internal static string RESPONSE_WRONG_FORMAT {
            get {
                return ResourceManager.GetString("RESPONSE_WRONG_FORMAT", resourceCulture);
            }
        }
        
        internal static string RESPONSE_WRONG_PC {
            get {
                return ResourceManager.GetString("RESPONSE_WRONG_PC", resourceCulture);
            }
        }
        
        internal static string RESPONSE_WRONG_SESSION {
            get {
                return ResourceManager.GetString("RESPONSE_WRONG_SESSION", resourceCulture);
            }
        }
        
        internal static string RESPONSE_WRONG_SIGNATURE {
            get {
                return ResourceManager.GetString("RESPONSE_WRONG_SIGNATURE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read the same way as LoadButtonImage, with its own key.
        /// </summary>
        internal static global::System.Drawing.Bitmap SaveButtonImage {
            get {
                object obj = ResourceManager.GetObject("SaveButtonImage", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SEPARATOR {
            get {
                return ResourceManager.GetString("SEPARATOR", resourceCulture);
            }
        }
        
        /// <summary>
        /// Twelve Bitmap properties, Spinner0 to Spinner11, follow. They are ordered by name as
        /// text, so Spinner10 and Spinner11 come between Spinner1 and Spinner2.
        /// </summary>
        internal static global::System.Drawing.Bitmap Spinner0 {
            get {
                object obj = ResourceManager.GetObject("Spinner0", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner1 {
            get {
                object obj = ResourceManager.GetObject("Spinner1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Sorted here by text order; its key is still Spinner10.
        /// </summary>
        internal static global::System.Drawing.Bitmap Spinner10 {
            get {
                object obj = ResourceManager.GetObject("Spinner10", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner11 {
            get {
                object obj = ResourceManager.GetObject("Spinner11", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner2 {
            get {
                object obj = ResourceManager.GetObject("Spinner2", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner3 {
            get {
                object obj = ResourceManager.GetObject("Spinner3", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner4 {
            get {
                object obj = ResourceManager.GetObject("Spinner4", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner5 {
            get {
                object obj = ResourceManager.GetObject("Spinner5", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner6 {
            get {
                object obj = ResourceManager.GetObject("Spinner6", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner7 {
            get {
                object obj = ResourceManager.GetObject("Spinner7", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner8 {
            get {
                object obj = ResourceManager.GetObject("Spinner8", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Spinner9 {
            get {
                object obj = ResourceManager.GetObject("Spinner9", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// TRIAL_NOT_EXTENDED and EXTENSION_FAILED are separate keys.
        /// </summary>
        internal static string TRIAL_NOT_EXTENDED {
            get {
                return ResourceManager.GetString("TRIAL_NOT_EXTENDED", resourceCulture);
            }
        }
        
        internal static string UnableToCreate {
            get {
                return ResourceManager.GetString("UnableToCreate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every string property here, returns null if neither the chosen culture nor the
        /// neutral resources contain the key.
        /// </summary>
        internal static string UNEXPECTED_ERROR {
            get {
                return ResourceManager.GetString("UNEXPECTED_ERROR", resourceCulture);
            }
        }
    }
}
