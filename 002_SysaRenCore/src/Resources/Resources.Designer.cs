namespace SysaRen.Core.Resources {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SysaRen.Core.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string A1NotReached {
            get {
                return ResourceManager.GetString("A1NotReached", resourceCulture);
            }
        }
        
        public static string Add_Account {
            get {
                return ResourceManager.GetString("Add_Account", resourceCulture);
            }
        }

        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }

        public static string AllIsSync {
            get {
                return ResourceManager.GetString("AllIsSync", resourceCulture);
            }
        }

        public static string AllPermissions {
            get {
                return ResourceManager.GetString("AllPermissions", resourceCulture);
            }
        }
        
        public static string AppClosingMsg {
            get {
                return ResourceManager.GetString("AppClosingMsg", resourceCulture);
            }
        }

        public static string AppNewVersionAvailable {
            get {
                return ResourceManager.GetString("AppNewVersionAvailable", resourceCulture);
            }
        }
        
        public static string AreYouSureToQuitEO {
            get {
                return ResourceManager.GetString("AreYouSureToQuitEO", resourceCulture);
            }
        }

        public static string AudioNeededBeforeEvalT1 {
            get {
                return ResourceManager.GetString("AudioNeededBeforeEvalT1", resourceCulture);
            }
        }

        public static string AudioNeededBeforeSubject {
            get {
                return ResourceManager.GetString("AudioNeededBeforeSubject", resourceCulture);
            }
        }
        
        public static string BatteryIsTooLow {
            get {
                return ResourceManager.GetString("BatteryIsTooLow", resourceCulture);
            }
        }

        public static string BirthCountry {
            get {
                return ResourceManager.GetString("BirthCountry", resourceCulture);
            }
        }

        public static string BirthDate {
            get {
                return ResourceManager.GetString("BirthDate", resourceCulture);
            }
        }
        
        public static string BornIn_Formatted {
            get {
                return ResourceManager.GetString("BornIn_Formatted", resourceCulture);
            }
        }

        public static string BornThe {
            get {
                return ResourceManager.GetString("BornThe", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }

        public static string CancelMAJ {
            get {
                return ResourceManager.GetString("CancelMAJ", resourceCulture);
            }
        }

        public static string Candidate_ID {
            get {
                return ResourceManager.GetString("Candidate_ID", resourceCulture);
            }
        }

        public static string Candidate_ToLower {
            get {
                return ResourceManager.GetString("Candidate_ToLower", resourceCulture);
            }
        }

        public static string Candidates_ToLower {
            get {
                return ResourceManager.GetString("Candidates_ToLower", resourceCulture);
            }
        }

        public static string Candidates_ToUpper {
            get {
                return ResourceManager.GetString("Candidates_ToUpper", resourceCulture);
            }
        }

        public static string Civility {
            get {
                return ResourceManager.GetString("Civility", resourceCulture);
            }
        }

        public static string ClearMAJ {
            get {
                return ResourceManager.GetString("ClearMAJ", resourceCulture);
            }
        }

        public static string ClearText {
            get {
                return ResourceManager.GetString("ClearText", resourceCulture);
            }
        }

        public static string ClickHereToViewCandidates {
            get {
                return ResourceManager.GetString("ClickHereToViewCandidates", resourceCulture);
            }
        }
        
        public static string ClickHereToViewDocuments {
            get {
                return ResourceManager.GetString("ClickHereToViewDocuments", resourceCulture);
            }
        }
        
        public static string ClickHereToViewSessions {
            get {
                return ResourceManager.GetString("ClickHereToViewSessions", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        public static string Completed {
            get {
                return ResourceManager.GetString("Completed", resourceCulture);
            }
        }

        public static string ConfirmationFinEpreuve {
            get {
                return ResourceManager.GetString("ConfirmationFinEpreuve", resourceCulture);
            }
        }

        public static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }

        public static string ConnectionWaiting {
            get {
                return ResourceManager.GetString("ConnectionWaiting", resourceCulture);
            }
        }

        public static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        public static string DataAlreadySync {
            get {
                return ResourceManager.GetString("DataAlreadySync", resourceCulture);
            }
        }

        public static string DataIsLoaded {
            get {
                return ResourceManager.GetString("DataIsLoaded", resourceCulture);
            }
        }

        public static string DataLoadError {
            get {
                return ResourceManager.GetString("DataLoadError", resourceCulture);
            }
        }
        
        public static string Declination {
            get {
                return ResourceManager.GetString("Declination", resourceCulture);
            }
        }

        public static string Deconnexion {
            get {
                return ResourceManager.GetString("Deconnexion", resourceCulture);
            }
        }
        
        public static string DisplayAll {
            get {
                return ResourceManager.GetString("DisplayAll", resourceCulture);
            }
        }
        
        public static string DisplayMissingPicture {
            get {
                return ResourceManager.GetString("DisplayMissingPicture", resourceCulture);
            }
        }

        public static string DisplayMissingRecord {
            get {
                return ResourceManager.GetString("DisplayMissingRecord", resourceCulture);
            }
        }

        public static string DisplayMissingSigning {
            get {
                return ResourceManager.GetString("DisplayMissingSigning", resourceCulture);
            }
        }

        public static string DisplayNotEvaluated {
            get {
                return ResourceManager.GetString("DisplayNotEvaluated", resourceCulture);
            }
        }

        public static string Doc_ToUpper {
            get {
                return ResourceManager.GetString("Doc_ToUpper", resourceCulture);
            }
        }

        public static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }

        public static string DoYouWantToDeleteError {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteError", resourceCulture);
            }
        }
        
        public static string DoYouWantToExit {
            get {
                return ResourceManager.GetString("DoYouWantToExit", resourceCulture);
            }
        }
        
        public static string DoYouWantToReSync {
            get {
                return ResourceManager.GetString("DoYouWantToReSync", resourceCulture);
            }
        }

        public static string DoYouWantToSave {
            get {
                return ResourceManager.GetString("DoYouWantToSave", resourceCulture);
            }
        }

        public static string DoYouWantToTakePicture {
            get {
                return ResourceManager.GetString("DoYouWantToTakePicture", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Emargement_ToUpper {
            get {
                return ResourceManager.GetString("Emargement_ToUpper", resourceCulture);
            }
        }
        
        public static string EmargementOf {
            get {
                return ResourceManager.GetString("EmargementOf", resourceCulture);
            }
        }
        
        public static string End_Epreuve_CAPS {
            get {
                return ResourceManager.GetString("End_Epreuve_CAPS", resourceCulture);
            }
        }
        
        public static string EndDate {
            get {
                return ResourceManager.GetString("EndDate", resourceCulture);
            }
        }
        
        public static string EndTestRecordCaps {
            get {
                return ResourceManager.GetString("EndTestRecordCaps", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorServiceNoData {
            get {
                return ResourceManager.GetString("ErrorServiceNoData", resourceCulture);
            }
        }

        public static string ErrorTimeOut {
            get {
                return ResourceManager.GetString("ErrorTimeOut", resourceCulture);
            }
        }

        public static string Evaluation_ToUpper {
            get {
                return ResourceManager.GetString("Evaluation_ToUpper", resourceCulture);
            }
        }

        public static string EvaluationExplained {
            get {
                return ResourceManager.GetString("EvaluationExplained", resourceCulture);
            }
        }
        
        public static string EverydayLanguage {
            get {
                return ResourceManager.GetString("EverydayLanguage", resourceCulture);
            }
        }

        public static string EverydayLanguageNext {
            get {
                return ResourceManager.GetString("EverydayLanguageNext", resourceCulture);
            }
        }

        public static string ExaminateursOnly {
            get {
                return ResourceManager.GetString("ExaminateursOnly", resourceCulture);
            }
        }
        
        public static string FirstAndLastnameCantBeEmpty {
            get {
                return ResourceManager.GetString("FirstAndLastnameCantBeEmpty", resourceCulture);
            }
        }
        
        public static string Firstname {
            get {
                return ResourceManager.GetString("Firstname", resourceCulture);
            }
        }

        public static string FirstName_LastName {
            get {
                return ResourceManager.GetString("FirstName_LastName", resourceCulture);
            }
        }

        public static string FirstName_ToUpper {
            get {
                return ResourceManager.GetString("FirstName_ToUpper", resourceCulture);
            }
        }
        
        public static string GoPortraitToTakePhoto {
            get {
                return ResourceManager.GetString("GoPortraitToTakePhoto", resourceCulture);
            }
        }

        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }

        public static string Id_Exam {
            get {
                return ResourceManager.GetString("Id_Exam", resourceCulture);
            }
        }

        public static string Id_Other_Exam {
            get {
                return ResourceManager.GetString("Id_Other_Exam", resourceCulture);
            }
        }

        public static string IgnoreMAJ {
            get {
                return ResourceManager.GetString("IgnoreMAJ", resourceCulture);
            }
        }

        public static string In {
            get {
                return ResourceManager.GetString("In", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string InProgress {
            get {
                return ResourceManager.GetString("InProgress", resourceCulture);
            }
        }

        public static string LanguageVersion {
            get {
                return ResourceManager.GetString("LanguageVersion", resourceCulture);
            }
        }

        public static string Lastname {
            get {
                return ResourceManager.GetString("Lastname", resourceCulture);
            }
        }

        public static string LastName_ToUpper {
            get {
                return ResourceManager.GetString("LastName_ToUpper", resourceCulture);
            }
        }

        public static string LevelTask1 {
            get {
                return ResourceManager.GetString("LevelTask1", resourceCulture);
            }
        }

        public static string LevelTask2 {
            get {
                return ResourceManager.GetString("LevelTask2", resourceCulture);
            }
        }

        public static string LevelTask3 {
            get {
                return ResourceManager.GetString("LevelTask3", resourceCulture);
            }
        }

        public static string Listen {
            get {
                return ResourceManager.GetString("Listen", resourceCulture);
            }
        }

        public static string LoadingData {
            get {
                return ResourceManager.GetString("LoadingData", resourceCulture);
            }
        }

        public static string LoadingInProgress {
            get {
                return ResourceManager.GetString("LoadingInProgress", resourceCulture);
            }
        }
        
        public static string MailMustBeEntry {
            get {
                return ResourceManager.GetString("MailMustBeEntry", resourceCulture);
            }
        }

        public static string MailWrong {
            get {
                return ResourceManager.GetString("MailWrong", resourceCulture);
            }
        }

        public static string MailWrongMessage {
            get {
                return ResourceManager.GetString("MailWrongMessage", resourceCulture);
            }
        }

        public static string MainMenuTextCandidates {
            get {
                return ResourceManager.GetString("MainMenuTextCandidates", resourceCulture);
            }
        }

        public static string MainMenuTextSessions {
            get {
                return ResourceManager.GetString("MainMenuTextSessions", resourceCulture);
            }
        }

        public static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }

        public static string Manage_Account {
            get {
                return ResourceManager.GetString("Manage_Account", resourceCulture);
            }
        }
        
        public static string MustAuthorizeMic {
            get {
                return ResourceManager.GetString("MustAuthorizeMic", resourceCulture);
            }
        }

        public static string MustSelectSubjectFirst {
            get {
                return ResourceManager.GetString("MustSelectSubjectFirst", resourceCulture);
            }
        }

        public static string MustTakePicture {
            get {
                return ResourceManager.GetString("MustTakePicture", resourceCulture);
            }
        }
        
        public static string Nationality {
            get {
                return ResourceManager.GetString("Nationality", resourceCulture);
            }
        }

        public static string NewVersionMustBeDownloaded {
            get {
                return ResourceManager.GetString("NewVersionMustBeDownloaded", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string NoConnection {
            get {
                return ResourceManager.GetString("NoConnection", resourceCulture);
            }
        }

        public static string NoFileSaved {
            get {
                return ResourceManager.GetString("NoFileSaved", resourceCulture);
            }
        }

        public static string NoForAll {
            get {
                return ResourceManager.GetString("NoForAll", resourceCulture);
            }
        }

        public static string NoInternet {
            get {
                return ResourceManager.GetString("NoInternet", resourceCulture);
            }
        }

        public static string NoPdfAvailable {
            get {
                return ResourceManager.GetString("NoPdfAvailable", resourceCulture);
            }
        }

        public static string NowConnected {
            get {
                return ResourceManager.GetString("NowConnected", resourceCulture);
            }
        }

        public static string NowNotConnected {
            get {
                return ResourceManager.GetString("NowNotConnected", resourceCulture);
            }
        }

        public static string NPasseportOrIDCard {
            get {
                return ResourceManager.GetString("NPasseportOrIDCard", resourceCulture);
            }
        }

        public static string NumIdentityCantBeEmpty {
            get {
                return ResourceManager.GetString("NumIdentityCantBeEmpty", resourceCulture);
            }
        }

        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        public static string Oral {
            get {
                return ResourceManager.GetString("Oral", resourceCulture);
            }
        }

        public static string OralExpression_ToUpper {
            get {
                return ResourceManager.GetString("OralExpression_ToUpper", resourceCulture);
            }
        }

        public static string OralTest_ToUpper {
            get {
                return ResourceManager.GetString("OralTest_ToUpper", resourceCulture);
            }
        }

        public static string OrderByDate {
            get {
                return ResourceManager.GetString("OrderByDate", resourceCulture);
            }
        }

        public static string OrderByFirstName {
            get {
                return ResourceManager.GetString("OrderByFirstName", resourceCulture);
            }
        }

        public static string OrderByLabel {
            get {
                return ResourceManager.GetString("OrderByLabel", resourceCulture);
            }
        }

        public static string OrderByLastName {
            get {
                return ResourceManager.GetString("OrderByLastName", resourceCulture);
            }
        }

        public static string PassportOrIDNumber {
            get {
                return ResourceManager.GetString("PassportOrIDNumber", resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        public static string PasswordIsInvalid {
            get {
                return ResourceManager.GetString("PasswordIsInvalid", resourceCulture);
            }
        }

        public static string Photo {
            get {
                return ResourceManager.GetString("Photo", resourceCulture);
            }
        }

        public static string PhotoPermission {
            get {
                return ResourceManager.GetString("PhotoPermission", resourceCulture);
            }
        }

        public static string PickPhotoNotSupported {
            get {
                return ResourceManager.GetString("PickPhotoNotSupported", resourceCulture);
            }
        }

        public static string Picture {
            get {
                return ResourceManager.GetString("Picture", resourceCulture);
            }
        }
        
        public static string PictureCropError {
            get {
                return ResourceManager.GetString("PictureCropError", resourceCulture);
            }
        }

        public static string PopupMessageKeepRecordingOnStopPressed {
            get {
                return ResourceManager.GetString("PopupMessageKeepRecordingOnStopPressed", resourceCulture);
            }
        }

        public static string Postal_Code {
            get {
                return ResourceManager.GetString("Postal_Code", resourceCulture);
            }
        }

        public static string QueuedTransfers {
            get {
                return ResourceManager.GetString("QueuedTransfers", resourceCulture);
            }
        }

        public static string QueuedTransfersText {
            get {
                return ResourceManager.GetString("QueuedTransfersText", resourceCulture);
            }
        }

        public static string ReconnectionInProgress {
            get {
                return ResourceManager.GetString("ReconnectionInProgress", resourceCulture);
            }
        }

        public static string RecordWillBeDeleted {
            get {
                return ResourceManager.GetString("RecordWillBeDeleted", resourceCulture);
            }
        }
        
        public static string RecordWontBeSave {
            get {
                return ResourceManager.GetString("RecordWontBeSave", resourceCulture);
            }
        }
        
        public static string Reduce_CAPS {
            get {
                return ResourceManager.GetString("Reduce_CAPS", resourceCulture);
            }
        }

        public static string RememberMe {
            get {
                return ResourceManager.GetString("RememberMe", resourceCulture);
            }
        }
        
        public static string SaveMAJ {
            get {
                return ResourceManager.GetString("SaveMAJ", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SelectPictureText {
            get {
                return ResourceManager.GetString("SelectPictureText", resourceCulture);
            }
        }
        
        public static string SendByEmail {
            get {
                return ResourceManager.GetString("SendByEmail", resourceCulture);
            }
        }
        
        public static string Session_Code {
            get {
                return ResourceManager.GetString("Session_Code", resourceCulture);
            }
        }
        
        public static string SessionDate {
            get {
                return ResourceManager.GetString("SessionDate", resourceCulture);
            }
        }
        
        public static string Sessions_ToUpper {
            get {
                return ResourceManager.GetString("Sessions_ToUpper", resourceCulture);
            }
        }
        
        public static string Sheet {
            get {
                return ResourceManager.GetString("Sheet", resourceCulture);
            }
        }
        
        public static string SheetReadOnly {
            get {
                return ResourceManager.GetString("SheetReadOnly", resourceCulture);
            }
        }
        
        public static string ShowAllCandidates {
            get {
                return ResourceManager.GetString("ShowAllCandidates", resourceCulture);
            }
        }
        
        public static string ShowAllSessions {
            get {
                return ResourceManager.GetString("ShowAllSessions", resourceCulture);
            }
        }
        
        public static string ShowNotEmargedCandidates {
            get {
                return ResourceManager.GetString("ShowNotEmargedCandidates", resourceCulture);
            }
        }
        
        public static string ShowNotOverSessions {
            get {
                return ResourceManager.GetString("ShowNotOverSessions", resourceCulture);
            }
        }
        
        public static string ShowSubjectsCaps {
            get {
                return ResourceManager.GetString("ShowSubjectsCaps", resourceCulture);
            }
        }

        public static string Sign {
            get {
                return ResourceManager.GetString("Sign", resourceCulture);
            }
        }

        public static string Signature_ToUpper {
            get {
                return ResourceManager.GetString("Signature_ToUpper", resourceCulture);
            }
        }

        public static string SignatureNeededBeforeAudio {
            get {
                return ResourceManager.GetString("SignatureNeededBeforeAudio", resourceCulture);
            }
        }

        public static string Signing {
            get {
                return ResourceManager.GetString("Signing", resourceCulture);
            }
        }

        public static string SomeDataIsIncorrect {
            get {
                return ResourceManager.GetString("SomeDataIsIncorrect", resourceCulture);
            }
        }

        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartDate {
            get {
                return ResourceManager.GetString("StartDate", resourceCulture);
            }
        }

        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }

        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }

        public static string StopwatchAlerts {
            get {
                return ResourceManager.GetString("StopwatchAlerts", resourceCulture);
            }
        }

        public static string StopwatchAlertsMessage {
            get {
                return ResourceManager.GetString("StopwatchAlertsMessage", resourceCulture);
            }
        }

        public static string StoragePermission {
            get {
                return ResourceManager.GetString("StoragePermission", resourceCulture);
            }
        }

        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }

        public static string Subject1 {
            get {
                return ResourceManager.GetString("Subject1", resourceCulture);
            }
        }

        public static string Subject2 {
            get {
                return ResourceManager.GetString("Subject2", resourceCulture);
            }
        }

        public static string Subject3 {
            get {
                return ResourceManager.GetString("Subject3", resourceCulture);
            }
        }

        public static string Subject4 {
            get {
                return ResourceManager.GetString("Subject4", resourceCulture);
            }
        }

        public static string Subject5 {
            get {
                return ResourceManager.GetString("Subject5", resourceCulture);
            }
        }

        public static string SubjectNotFound {
            get {
                return ResourceManager.GetString("SubjectNotFound", resourceCulture);
            }
        }

        public static string Subjects_ToUpper {
            get {
                return ResourceManager.GetString("Subjects_ToUpper", resourceCulture);
            }
        }

        public static string SubjectTask2 {
            get {
                return ResourceManager.GetString("SubjectTask2", resourceCulture);
            }
        }

        public static string SubjectTask3 {
            get {
                return ResourceManager.GetString("SubjectTask3", resourceCulture);
            }
        }

        public static string Sync {
            get {
                return ResourceManager.GetString("Sync", resourceCulture);
            }
        }

        public static string SyncAll {
            get {
                return ResourceManager.GetString("SyncAll", resourceCulture);
            }
        }

        public static string SyncError {
            get {
                return ResourceManager.GetString("SyncError", resourceCulture);
            }
        }

        public static string SyncErrorsOf {
            get {
                return ResourceManager.GetString("SyncErrorsOf", resourceCulture);
            }
        }

        public static string SyncInProgress {
            get {
                return ResourceManager.GetString("SyncInProgress", resourceCulture);
            }
        }
        
        public static string SyncLogIn {
            get {
                return ResourceManager.GetString("SyncLogIn", resourceCulture);
            }
        }

        public static string SyncOralFile {
            get {
                return ResourceManager.GetString("SyncOralFile", resourceCulture);
            }
        }

        public static string SyncPhotoFile {
            get {
                return ResourceManager.GetString("SyncPhotoFile", resourceCulture);
            }
        }

        public static string SyncSendAllCount {
            get {
                return ResourceManager.GetString("SyncSendAllCount", resourceCulture);
            }
        }

        public static string SyncSignFile {
            get {
                return ResourceManager.GetString("SyncSignFile", resourceCulture);
            }
        }

        public static string SyncSuccessful {
            get {
                return ResourceManager.GetString("SyncSuccessful", resourceCulture);
            }
        }

        public static string TakePhotoNotSupported {
            get {
                return ResourceManager.GetString("TakePhotoNotSupported", resourceCulture);
            }
        }

        public static string TakePictureText {
            get {
                return ResourceManager.GetString("TakePictureText", resourceCulture);
            }
        }

        public static string TakePictureTextCaps {
            get {
                return ResourceManager.GetString("TakePictureTextCaps", resourceCulture);
            }
        }

        public static string Task1 {
            get {
                return ResourceManager.GetString("Task1", resourceCulture);
            }
        }

        public static string Task2 {
            get {
                return ResourceManager.GetString("Task2", resourceCulture);
            }
        }

        public static string Task3 {
            get {
                return ResourceManager.GetString("Task3", resourceCulture);
            }
        }

        public static string Teletransmission_ToUpper {
            get {
                return ResourceManager.GetString("Teletransmission_ToUpper", resourceCulture);
            }
        }

        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }

        public static string TestsToUpper {
            get {
                return ResourceManager.GetString("TestsToUpper", resourceCulture);
            }
        }

        public static string Timeout {
            get {
                return ResourceManager.GetString("Timeout", resourceCulture);
            }
        }

        public static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        public static string TitleMr {
            get {
                return ResourceManager.GetString("TitleMr", resourceCulture);
            }
        }

        public static string TitleMrs {
            get {
                return ResourceManager.GetString("TitleMrs", resourceCulture);
            }
        }

        public static string Town {
            get {
                return ResourceManager.GetString("Town", resourceCulture);
            }
        }

        public static string TransfertAlreadySent {
            get {
                return ResourceManager.GetString("TransfertAlreadySent", resourceCulture);
            }
        }

        public static string TransfertCannotBeSentAgain {
            get {
                return ResourceManager.GetString("TransfertCannotBeSentAgain", resourceCulture);
            }
        }
        
        public static string TransfertErrorAccountRights {
            get {
                return ResourceManager.GetString("TransfertErrorAccountRights", resourceCulture);
            }
        }
        
        public static string TransfertErrorMissingAssociation {
            get {
                return ResourceManager.GetString("TransfertErrorMissingAssociation", resourceCulture);
            }
        }
        
        public static string TransfertErrorNewToken {
            get {
                return ResourceManager.GetString("TransfertErrorNewToken", resourceCulture);
            }
        }

        public static string TransfertsCompleted {
            get {
                return ResourceManager.GetString("TransfertsCompleted", resourceCulture);
            }
        }

        public static string TransfertSentOn {
            get {
                return ResourceManager.GetString("TransfertSentOn", resourceCulture);
            }
        }

        public static string TransfertsQueued {
            get {
                return ResourceManager.GetString("TransfertsQueued", resourceCulture);
            }
        }

        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string UpdateData {
            get {
                return ResourceManager.GetString("UpdateData", resourceCulture);
            }
        }
        
        public static string UpdateDataLastUpdate {
            get {
                return ResourceManager.GetString("UpdateDataLastUpdate", resourceCulture);
            }
        }

        public static string UsefulDocuments_ToUpper {
            get {
                return ResourceManager.GetString("UsefulDocuments_ToUpper", resourceCulture);
            }
        }

        public static string UserManual_ToUpper {
            get {
                return ResourceManager.GetString("UserManual_ToUpper", resourceCulture);
            }
        }
        
        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }

        public static string Username_ToLower {
            get {
                return ResourceManager.GetString("Username_ToLower", resourceCulture);
            }
        }

        public static string UsernameOrPasswordIsEmpty {
            get {
                return ResourceManager.GetString("UsernameOrPasswordIsEmpty", resourceCulture);
            }
        }

        public static string UsernameOrPasswordIsInvalid {
            get {
                return ResourceManager.GetString("UsernameOrPasswordIsInvalid", resourceCulture);
            }
        }

        public static string ValidateText {
            get {
                return ResourceManager.GetString("ValidateText", resourceCulture);
            }
        }
        
        public static string VersionNotAvailableYet {
            get {
                return ResourceManager.GetString("VersionNotAvailableYet", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string WebServiceOffline {
            get {
                return ResourceManager.GetString("WebServiceOffline", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string YesForAll {
            get {
                return ResourceManager.GetString("YesForAll", resourceCulture);
            }
        }
        
        public static string YouMustAddMailBeforeEO {
            get {
                return ResourceManager.GetString("YouMustAddMailBeforeEO", resourceCulture);
            }
        }

        public static string YouMustAddMailFirst {
            get {
                return ResourceManager.GetString("YouMustAddMailFirst", resourceCulture);
            }
        }

        public static string YouMustAddNIdentityFirst {
            get {
                return ResourceManager.GetString("YouMustAddNIdentityFirst", resourceCulture);
            }
        }

        public static string YouMustAddPhotoBeforeEO {
            get {
                return ResourceManager.GetString("YouMustAddPhotoBeforeEO", resourceCulture);
            }
        }
    }
}
