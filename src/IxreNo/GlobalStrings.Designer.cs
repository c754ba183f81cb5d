namespace IxreNo {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class GlobalStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GlobalStrings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxreNo.GlobalStrings", typeof(GlobalStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string Account {
            get {
                return ResourceManager.GetString("Account", resourceCulture);
            }
        }
        internal static string AuthFailedBoxMessage {
            get {
                return ResourceManager.GetString("AuthFailedBoxMessage", resourceCulture);
            }
        }
        internal static string AuthFailedBoxTitle {
            get {
                return ResourceManager.GetString("AuthFailedBoxTitle", resourceCulture);
            }
        }
        internal static string ClickToSendButton {
            get {
                return ResourceManager.GetString("ClickToSendButton", resourceCulture);
            }
        }
        internal static string CopyQQ {
            get {
                return ResourceManager.GetString("CopyQQ", resourceCulture);
            }
        }
        internal static string CopySuccess {
            get {
                return ResourceManager.GetString("CopySuccess", resourceCulture);
            }
        }
        internal static string CopytToClipMessage {
            get {
                return ResourceManager.GetString("CopytToClipMessage", resourceCulture);
            }
        }
        internal static string CopyWechat {
            get {
                return ResourceManager.GetString("CopyWechat", resourceCulture);
            }
        }
        internal static string DayText {
            get {
                return ResourceManager.GetString("DayText", resourceCulture);
            }
        }
        internal static string EN {
            get {
                return ResourceManager.GetString("EN", resourceCulture);
            }
        }
        internal static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        internal static string ExitBox {
            get {
                return ResourceManager.GetString("ExitBox", resourceCulture);
            }
        }
        internal static string ExitTitle {
            get {
                return ResourceManager.GetString("ExitTitle", resourceCulture);
            }
        }
        internal static string FailedLoadUser {
            get {
                return ResourceManager.GetString("FailedLoadUser", resourceCulture);
            }
        }
        internal static string FailedLogin {
            get {
                return ResourceManager.GetString("FailedLogin", resourceCulture);
            }
        }
        internal static string FailedLoginTitle {
            get {
                return ResourceManager.GetString("FailedLoginTitle", resourceCulture);
            }
        }
        internal static string FailedSignUp {
            get {
                return ResourceManager.GetString("FailedSignUp", resourceCulture);
            }
        }
        internal static string FailedSignUpTitle {
            get {
                return ResourceManager.GetString("FailedSignUpTitle", resourceCulture);
            }
        }
        internal static string FailedSotreAuthTitle {
            get {
                return ResourceManager.GetString("FailedSotreAuthTitle", resourceCulture);
            }
        }
        internal static string FailedStoreAuthLogin {
            get {
                return ResourceManager.GetString("FailedStoreAuthLogin", resourceCulture);
            }
        }
        internal static string FailedStoreAuthSignUp {
            get {
                return ResourceManager.GetString("FailedStoreAuthSignUp", resourceCulture);
            }
        }
        internal static string FastServer {
            get {
                return ResourceManager.GetString("FastServer", resourceCulture);
            }
        }
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        internal static string HBONowServer {
            get {
                return ResourceManager.GetString("HBONowServer", resourceCulture);
            }
        }
        internal static string InfoForGeneral {
            get {
                return ResourceManager.GetString("InfoForGeneral", resourceCulture);
            }
        }
        internal static string InfoForHBO {
            get {
                return ResourceManager.GetString("InfoForHBO", resourceCulture);
            }
        }
        internal static string InfoForLocation {
            get {
                return ResourceManager.GetString("InfoForLocation", resourceCulture);
            }
        }
        internal static string InfoForNetflix {
            get {
                return ResourceManager.GetString("InfoForNetflix", resourceCulture);
            }
        }
        internal static string InfoForOptimized {
            get {
                return ResourceManager.GetString("InfoForOptimized", resourceCulture);
            }
        }
        internal static string InputPassword {
            get {
                return ResourceManager.GetString("InputPassword", resourceCulture);
            }
        }
        internal static string InputTopupCodeMessage {
            get {
                return ResourceManager.GetString("InputTopupCodeMessage", resourceCulture);
            }
        }
        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        internal static string LoginMenuItem {
            get {
                return ResourceManager.GetString("LoginMenuItem", resourceCulture);
            }
        }
        internal static string LogOutMenuItem {
            get {
                return ResourceManager.GetString("LogOutMenuItem", resourceCulture);
            }
        }
        internal static string MailConfirmTitleNo {
            get {
                return ResourceManager.GetString("MailConfirmTitleNo", resourceCulture);
            }
        }
        internal static string MailConfirmTitleYes {
            get {
                return ResourceManager.GetString("MailConfirmTitleYes", resourceCulture);
            }
        }
        internal static string MailSendFailedMessage {
            get {
                return ResourceManager.GetString("MailSendFailedMessage", resourceCulture);
            }
        }
        internal static string MailSendMessage {
            get {
                return ResourceManager.GetString("MailSendMessage", resourceCulture);
            }
        }
        internal static string MailSendTitle {
            get {
                return ResourceManager.GetString("MailSendTitle", resourceCulture);
            }
        }
        internal static string MenuItemConnect {
            get {
                return ResourceManager.GetString("MenuItemConnect", resourceCulture);
            }
        }
        internal static string MenuItemExit {
            get {
                return ResourceManager.GetString("MenuItemExit", resourceCulture);
            }
        }
        internal static string MenuItemOpen {
            get {
                return ResourceManager.GetString("MenuItemOpen", resourceCulture);
            }
        }
        internal static string ModeLabelOff {
            get {
                return ResourceManager.GetString("ModeLabelOff", resourceCulture);
            }
        }
        internal static string ModelLabel {
            get {
                return ResourceManager.GetString("ModelLabel", resourceCulture);
            }
        }
        internal static string ModelValueLabelGlobal {
            get {
                return ResourceManager.GetString("ModelValueLabelGlobal", resourceCulture);
            }
        }
        internal static string ModelValueLabelOff {
            get {
                return ResourceManager.GetString("ModelValueLabelOff", resourceCulture);
            }
        }
        internal static string ModeMessageLabelOn {
            get {
                return ResourceManager.GetString("ModeMessageLabelOn", resourceCulture);
            }
        }
        internal static string ModeValueLabelOn {
            get {
                return ResourceManager.GetString("ModeValueLabelOn", resourceCulture);
            }
        }
        internal static string MultipleInstances {
            get {
                return ResourceManager.GetString("MultipleInstances", resourceCulture);
            }
        }
        internal static string MultipleInstancesMessage {
            get {
                return ResourceManager.GetString("MultipleInstancesMessage", resourceCulture);
            }
        }
        internal static string Netflix {
            get {
                return ResourceManager.GetString("Netflix", resourceCulture);
            }
        }
        internal static string NetflixServer {
            get {
                return ResourceManager.GetString("NetflixServer", resourceCulture);
            }
        }
        internal static string NoConnection {
            get {
                return ResourceManager.GetString("NoConnection", resourceCulture);
            }
        }
        internal static string Optimized {
            get {
                return ResourceManager.GetString("Optimized", resourceCulture);
            }
        }
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        internal static string PasswordsNotMatch {
            get {
                return ResourceManager.GetString("PasswordsNotMatch", resourceCulture);
            }
        }
        internal static string ReferralMessageBody {
            get {
                return ResourceManager.GetString("ReferralMessageBody", resourceCulture);
            }
        }
        internal static string ReferralPic {
            get {
                return ResourceManager.GetString("ReferralPic", resourceCulture);
            }
        }
        internal static string ReferralTitle {
            get {
                return ResourceManager.GetString("ReferralTitle", resourceCulture);
            }
        }
        internal static string RefreshDone {
            get {
                return ResourceManager.GetString("RefreshDone", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine1 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine1", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine2 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine2", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine3 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine3", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine4 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine4", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine5 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine5", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine6 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine6", resourceCulture);
            }
        }
        internal static string RoutingModeHelperLine7 {
            get {
                return ResourceManager.GetString("RoutingModeHelperLine7", resourceCulture);
            }
        }
        internal static string RoutingModeHelperTitle {
            get {
                return ResourceManager.GetString("RoutingModeHelperTitle", resourceCulture);
            }
        }
        internal static string SendFailedTitle {
            get {
                return ResourceManager.GetString("SendFailedTitle", resourceCulture);
            }
        }
        internal static string SendingButton {
            get {
                return ResourceManager.GetString("SendingButton", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine1 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine1", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine2 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine2", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine3 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine3", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine4 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine4", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine5 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine5", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine6 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine6", resourceCulture);
            }
        }
        internal static string ServerModeHelperLine7 {
            get {
                return ResourceManager.GetString("ServerModeHelperLine7", resourceCulture);
            }
        }
        internal static string ServerModeHelperTitle {
            get {
                return ResourceManager.GetString("ServerModeHelperTitle", resourceCulture);
            }
        }
        internal static string SignUpMenuItem {
            get {
                return ResourceManager.GetString("SignUpMenuItem", resourceCulture);
            }
        }
        internal static string StartupItem {
            get {
                return ResourceManager.GetString("StartupItem", resourceCulture);
            }
        }
        internal static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        internal static string SupportTitle {
            get {
                return ResourceManager.GetString("SupportTitle", resourceCulture);
            }
        }
        internal static string T0 {
            get {
                return ResourceManager.GetString("T0", resourceCulture);
            }
        }
        internal static string T1 {
            get {
                return ResourceManager.GetString("T1", resourceCulture);
            }
        }
        internal static string T10 {
            get {
                return ResourceManager.GetString("T10", resourceCulture);
            }
        }
        internal static string T11 {
            get {
                return ResourceManager.GetString("T11", resourceCulture);
            }
        }
        internal static string T12 {
            get {
                return ResourceManager.GetString("T12", resourceCulture);
            }
        }
        internal static string T13 {
            get {
                return ResourceManager.GetString("T13", resourceCulture);
            }
        }
        internal static string T14 {
            get {
                return ResourceManager.GetString("T14", resourceCulture);
            }
        }
        internal static string T15 {
            get {
                return ResourceManager.GetString("T15", resourceCulture);
            }
        }
        internal static string T2 {
            get {
                return ResourceManager.GetString("T2", resourceCulture);
            }
        }
        internal static string T3 {
            get {
                return ResourceManager.GetString("T3", resourceCulture);
            }
        }
        internal static string T4 {
            get {
                return ResourceManager.GetString("T4", resourceCulture);
            }
        }
        internal static string T5 {
            get {
                return ResourceManager.GetString("T5", resourceCulture);
            }
        }
        internal static string T6 {
            get {
                return ResourceManager.GetString("T6", resourceCulture);
            }
        }
        internal static string T7 {
            get {
                return ResourceManager.GetString("T7", resourceCulture);
            }
        }
        internal static string T8 {
            get {
                return ResourceManager.GetString("T8", resourceCulture);
            }
        }
        internal static string T9 {
            get {
                return ResourceManager.GetString("T9", resourceCulture);
            }
        }
        internal static string TextNotActive {
            get {
                return ResourceManager.GetString("TextNotActive", resourceCulture);
            }
        }
        internal static string TitleOptimized {
            get {
                return ResourceManager.GetString("TitleOptimized", resourceCulture);
            }
        }
        internal static string TopupButton {
            get {
                return ResourceManager.GetString("TopupButton", resourceCulture);
            }
        }
        internal static string TopupFailedMessage {
            get {
                return ResourceManager.GetString("TopupFailedMessage", resourceCulture);
            }
        }
        internal static string TopupFailedTitle {
            get {
                return ResourceManager.GetString("TopupFailedTitle", resourceCulture);
            }
        }
        internal static string TopupingButton {
            get {
                return ResourceManager.GetString("TopupingButton", resourceCulture);
            }
        }
        internal static string TopupSuccessMesssage {
            get {
                return ResourceManager.GetString("TopupSuccessMesssage", resourceCulture);
            }
        }
        internal static string TopupSuccessTitle {
            get {
                return ResourceManager.GetString("TopupSuccessTitle", resourceCulture);
            }
        }
        internal static string UniversalServer {
            get {
                return ResourceManager.GetString("UniversalServer", resourceCulture);
            }
        }
        internal static string UpdateMenuItem {
            get {
                return ResourceManager.GetString("UpdateMenuItem", resourceCulture);
            }
        }
        internal static string UpdateResultFalse {
            get {
                return ResourceManager.GetString("UpdateResultFalse", resourceCulture);
            }
        }
        internal static string UpdateResultTitle {
            get {
                return ResourceManager.GetString("UpdateResultTitle", resourceCulture);
            }
        }
        internal static string UpdateResultTrue {
            get {
                return ResourceManager.GetString("UpdateResultTrue", resourceCulture);
            }
        }
        internal static string ValidPublicAccountText {
            get {
                return ResourceManager.GetString("ValidPublicAccountText", resourceCulture);
            }
        }
        internal static string Wrong {
            get {
                return ResourceManager.GetString("Wrong", resourceCulture);
            }
        }
        internal static string WrongInputLogin {
            get {
                return ResourceManager.GetString("WrongInputLogin", resourceCulture);
            }
        }
        internal static string WrongSignUpTitle {
            get {
                return ResourceManager.GetString("WrongSignUpTitle", resourceCulture);
            }
        }
    }
}
