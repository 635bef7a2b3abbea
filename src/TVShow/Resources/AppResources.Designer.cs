namespace TVShow.Resources {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres choses, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TVShow.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à About.
        /// </summary>
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Disconnect.
        /// </summary>
        public static string Activate {
            get {
                return ResourceManager.GetString("Activate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Air Time.
        /// </summary>
        public static string AirTime {
            get {
                return ResourceManager.GetString("AirTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à All seen.
        /// </summary>
        public static string AllSeen {
            get {
                return ResourceManager.GetString("AllSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Do you want to add comments?.
        /// </summary>
        public static string AskAddComment {
            get {
                return ResourceManager.GetString("AskAddComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Automatic Background update.
        /// </summary>
        public static string AutoBackground {
            get {
                return ResourceManager.GetString("AutoBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Background Downloading.
        /// </summary>
        public static string BackgroundDownloading {
            get {
                return ResourceManager.GetString("BackgroundDownloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Import in background.
        /// </summary>
        public static string BackgroundImport {
            get {
                return ResourceManager.GetString("BackgroundImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Backup.
        /// </summary>
        public static string Backup {
            get {
                return ResourceManager.GetString("Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to import backup file.
        /// </summary>
        public static string BackupCantImportData {
            get {
                return ResourceManager.GetString("BackupCantImportData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Your data have been saved in the &apos;cloud&apos;, available in your account in the section &apos;shows data&apos;. Now you can import in your other devices this code. Warning, the try out version doesn&apos;t connect to cloud, so please use a registered version..
        /// </summary>
        public static string BackupCloudDone {
            get {
                return ResourceManager.GetString("BackupCloudDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à copy the following code.
        /// </summary>
        public static string BackupCopyPaste {
            get {
                return ResourceManager.GetString("BackupCopyPaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Successfully Imported.
        /// </summary>
        public static string BackupImportOk {
            get {
                return ResourceManager.GetString("BackupImportOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à your file is available in :.
        /// </summary>
        public static string BackupMailTxt {
            get {
                return ResourceManager.GetString("BackupMailTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Your file has been exported to your phone: %FILE%
        ///You can send it by mail or attach it to an email you already started..
        /// </summary>
        public static string BackupValidation {
            get {
                return ResourceManager.GetString("BackupValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Get the paying version.
        /// </summary>
        public static string BuyFull {
            get {
                return ResourceManager.GetString("BuyFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to register for notification..
        /// </summary>
        public static string CantActivateNotification {
            get {
                return ResourceManager.GetString("CantActivateNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couldn&apos;t find any backup data for your show.
        /// </summary>
        public static string CantFindBackup {
            get {
                return ResourceManager.GetString("CantFindBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to load subtitle file.
        /// </summary>
        public static string CantLoadSubtitle {
            get {
                return ResourceManager.GetString("CantLoadSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à An error occurred while trying to login it..
        /// </summary>
        public static string CantLogin {
            get {
                return ResourceManager.GetString("CantLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change the time.
        /// </summary>
        public static string ChangeTime {
            get {
                return ResourceManager.GetString("ChangeTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Comments.
        /// </summary>
        public static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Contact us.
        /// </summary>
        public static string ContactUs {
            get {
                return ResourceManager.GetString("ContactUs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Created by.
        /// </summary>
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Downloading data....
        /// </summary>
        public static string DataLoading {
            get {
                return ResourceManager.GetString("DataLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Diffusion Network.
        /// </summary>
        public static string DiffusionNetwork {
            get {
                return ResourceManager.GetString("DiffusionNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Display.
        /// </summary>
        public static string Display {
            get {
                return ResourceManager.GetString("Display", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Display following.
        /// </summary>
        public static string DisplayFollowing {
            get {
                return ResourceManager.GetString("DisplayFollowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Display all episodes of the day.
        /// </summary>
        public static string DisplayFollowingDay {
            get {
                return ResourceManager.GetString("DisplayFollowingDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Display standard information in calendar.
        /// </summary>
        public static string DisplayFollowingStandard {
            get {
                return ResourceManager.GetString("DisplayFollowingStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Display all episodes of the week.
        /// </summary>
        public static string DisplayFollowingWeek {
            get {
                return ResourceManager.GetString("DisplayFollowingWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à '{0}' airing the {1}.
        /// </summary>
        public static string EpisodeLongFormat {
            get {
                return ResourceManager.GetString("EpisodeLongFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Episode title.
        /// </summary>
        public static string EpisodeLongLabel {
            get {
                return ResourceManager.GetString("EpisodeLongLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Episode number.
        /// </summary>
        public static string EpisodeNumber {
            get {
                return ResourceManager.GetString("EpisodeNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Episode of the day.
        /// </summary>
        public static string EpisodeOfTheDay {
            get {
                return ResourceManager.GetString("EpisodeOfTheDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Episodes.
        /// </summary>
        public static string Episodes {
            get {
                return ResourceManager.GetString("Episodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export by Email.
        /// </summary>
        public static string ExportByMail {
            get {
                return ResourceManager.GetString("ExportByMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Export to Cloud.
        /// </summary>
        public static string ExportCloud {
            get {
                return ResourceManager.GetString("ExportCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rate this episode?.
        /// </summary>
        public static string FBRateEpisode {
            get {
                return ResourceManager.GetString("FBRateEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Following.
        /// </summary>
        public static string Following {
            get {
                return ResourceManager.GetString("Following", resourceCulture);
            }
        }

        public static string ForceNotifDisabled
        {
            get
            {
                return ResourceManager.GetString("ForceNotifDisabled", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Search an image for the show.
        /// </summary>
        public static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Update from Cloud.
        /// </summary>
        public static string ImportCloud {
            get {
                return ResourceManager.GetString("ImportCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Please enter the import code.
        /// </summary>
        public static string ImportCode {
            get {
                return ResourceManager.GetString("ImportCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Information.
        /// </summary>
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Arabic.
        /// </summary>
        public static string LangArabic {
            get {
                return ResourceManager.GetString("LangArabic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Brazilian.
        /// </summary>
        public static string LangBrazilian {
            get {
                return ResourceManager.GetString("LangBrazilian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bulgarian.
        /// </summary>
        public static string LangBulgarian {
            get {
                return ResourceManager.GetString("LangBulgarian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dutch.
        /// </summary>
        public static string LangDutch {
            get {
                return ResourceManager.GetString("LangDutch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à English.
        /// </summary>
        public static string LangEnglish {
            get {
                return ResourceManager.GetString("LangEnglish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à French.
        /// </summary>
        public static string LangFrench {
            get {
                return ResourceManager.GetString("LangFrench", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à German.
        /// </summary>
        public static string LangGerman {
            get {
                return ResourceManager.GetString("LangGerman", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Greek.
        /// </summary>
        public static string LangGreek {
            get {
                return ResourceManager.GetString("LangGreek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hungarian.
        /// </summary>
        public static string LangHungarian {
            get {
                return ResourceManager.GetString("LangHungarian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Italian.
        /// </summary>
        public static string LangItalian {
            get {
                return ResourceManager.GetString("LangItalian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Korean.
        /// </summary>
        public static string LangKorean {
            get {
                return ResourceManager.GetString("LangKorean", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Polish.
        /// </summary>
        public static string LangPolish {
            get {
                return ResourceManager.GetString("LangPolish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Portuguese.
        /// </summary>
        public static string LangPortuguese {
            get {
                return ResourceManager.GetString("LangPortuguese", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Romanian.
        /// </summary>
        public static string LangRomanian {
            get {
                return ResourceManager.GetString("LangRomanian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Russian.
        /// </summary>
        public static string LangRussian {
            get {
                return ResourceManager.GetString("LangRussian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Spanish.
        /// </summary>
        public static string LangSpanish {
            get {
                return ResourceManager.GetString("LangSpanish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Turkish.
        /// </summary>
        public static string LangTurkish {
            get {
                return ResourceManager.GetString("LangTurkish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ukrainian.
        /// </summary>
        public static string LangUkrainian {
            get {
                return ResourceManager.GetString("LangUkrainian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Last seen:.
        /// </summary>
        public static string LastSeenEpisode {
            get {
                return ResourceManager.GetString("LastSeenEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Like One Tv Show on Facebook.
        /// </summary>
        public static string LikeOneTvShow {
            get {
                return ResourceManager.GetString("LikeOneTvShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Like TV Show on Facebook.
        /// </summary>
        public static string LikeTVShow {
            get {
                return ResourceManager.GetString("LikeTVShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Do you like TVShow?
        ///Help me and leave a message in the app review in the store..
        /// </summary>
        public static string LikeTVShowMessage {
            get {
                return ResourceManager.GetString("LikeTVShowMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lite version Presentation.
        /// </summary>
        public static string LitePresentation {
            get {
                return ResourceManager.GetString("LitePresentation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No advertisement.
        /// </summary>
        public static string LitePresentationAds {
            get {
                return ResourceManager.GetString("LitePresentationAds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pass on calendar without to connect on account, use the &quot;cloud&quot; and share your history.
        /// </summary>
        public static string LitePresentationCloud {
            get {
                return ResourceManager.GetString("LitePresentationCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Upload your own subtitles and play it.
        /// </summary>
        public static string LitePresentationSubtitle {
            get {
                return ResourceManager.GetString("LitePresentationSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enable live tile.
        /// </summary>
        public static string LitePresentationTile {
            get {
                return ResourceManager.GetString("LitePresentationTile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toast and background image.
        /// </summary>
        public static string LitePresentationToast {
            get {
                return ResourceManager.GetString("LitePresentationToast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Live tile.
        /// </summary>
        public static string LiveTile {
            get {
                return ResourceManager.GetString("LiveTile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Login.
        /// </summary>
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You therefore have episodes not seen..
        /// </summary>
        public static string ManyUnseen {
            get {
                return ResourceManager.GetString("ManyUnseen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mark all as seen.
        /// </summary>
        public static string MarkAllSeen {
            get {
                return ResourceManager.GetString("MarkAllSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mark as seen.
        /// </summary>
        public static string MarkAsSeen {
            get {
                return ResourceManager.GetString("MarkAsSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mark all previous as seen.
        /// </summary>
        public static string MarkPreviousSeen {
            get {
                return ResourceManager.GetString("MarkPreviousSeen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Your comment have been sent. Thank you!.
        /// </summary>
        public static string MessagePosted {
            get {
                return ResourceManager.GetString("MessagePosted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à My rating.
        /// </summary>
        public static string MyRate {
            get {
                return ResourceManager.GetString("MyRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à My TVShow&apos;s.
        /// </summary>
        public static string MyTvShow {
            get {
                return ResourceManager.GetString("MyTvShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Don&apos;t miss a thing: get the paying version.
        /// </summary>
        public static string NeedFullVersion {
            get {
                return ResourceManager.GetString("NeedFullVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Get full version.
        /// </summary>
        public static string NeedFullVersionShort {
            get {
                return ResourceManager.GetString("NeedFullVersionShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Network.
        /// </summary>
        public static string Network {
            get {
                return ResourceManager.GetString("Network", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à News.
        /// </summary>
        public static string News {
            get {
                return ResourceManager.GetString("News", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Next 14 days.
        /// </summary>
        public static string Next14days {
            get {
                return ResourceManager.GetString("Next14days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Next 7 days.
        /// </summary>
        public static string Next7days {
            get {
                return ResourceManager.GetString("Next7days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Next one.
        /// </summary>
        public static string NextEpisode {
            get {
                return ResourceManager.GetString("NextEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Next week.
        /// </summary>
        public static string NextWeek {
            get {
                return ResourceManager.GetString("NextWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No comment yet..
        /// </summary>
        public static string NoComment {
            get {
                return ResourceManager.GetString("NoComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No episode for the moment.
        /// </summary>
        public static string NoEpisodeToday1 {
            get {
                return ResourceManager.GetString("NoEpisodeToday1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Perhaps one of your show has an episode today but updates of shows are sometimes delayed.
        /// </summary>
        public static string NoEpisodeToday2 {
            get {
                return ResourceManager.GetString("NoEpisodeToday2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Futher information could be obtained thank to the &apos;Fix issue&apos; option in the settings page..
        /// </summary>
        public static string NoEpisodeToday3 {
            get {
                return ResourceManager.GetString("NoEpisodeToday3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You are currently not following any tv show..
        /// </summary>
        public static string NoFollowing {
            get {
                return ResourceManager.GetString("NoFollowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No image.
        /// </summary>
        public static string NoImage {
            get {
                return ResourceManager.GetString("NoImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Previous one.
        /// </summary>
        public static string NoPrevious {
            get {
                return ResourceManager.GetString("NoPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No recap for this episode.
        /// </summary>
        public static string NoRecapAvailable {
            get {
                return ResourceManager.GetString("NoRecapAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No subtitle.
        /// </summary>
        public static string NoSubtitle {
            get {
                return ResourceManager.GetString("NoSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No summary for this episode.
        /// </summary>
        public static string NoSummaryAvailable {
            get {
                return ResourceManager.GetString("NoSummaryAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à You are not currently connected..
        /// </summary>
        public static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Average note.
        /// </summary>
        public static string NoteAverage {
            get {
                return ResourceManager.GetString("NoteAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à My note.
        /// </summary>
        public static string NoteMe {
            get {
                return ResourceManager.GetString("NoteMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rating (out of 10).
        /// </summary>
        public static string NoteTitle {
            get {
                return ResourceManager.GetString("NoteTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Notification.
        /// </summary>
        public static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No episodes that you haven&apos;t yet marked as &quot;Complete&quot;..
        /// </summary>
        public static string NoUnseenEpisode {
            get {
                return ResourceManager.GetString("NoUnseenEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à One unseen episode.
        /// </summary>
        public static string OneUnseen {
            get {
                return ResourceManager.GetString("OneUnseen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Organize.
        /// </summary>
        public static string Organize {
            get {
                return ResourceManager.GetString("Organize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Other apps.
        /// </summary>
        public static string OtherApps {
            get {
                return ResourceManager.GetString("OtherApps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Password.
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Previous episode.
        /// </summary>
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Username.
        /// </summary>
        public static string Pseudo {
            get {
                return ResourceManager.GetString("Pseudo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rate this episode.
        /// </summary>
        public static string RateThisEpisode {
            get {
                return ResourceManager.GetString("RateThisEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recap.
        /// </summary>
        public static string Recap {
            get {
                return ResourceManager.GetString("Recap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove.
        /// </summary>
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remove data cache.
        /// </summary>
        public static string RemoveCache {
            get {
                return ResourceManager.GetString("RemoveCache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Did you want to flush cached data?.
        /// </summary>
        public static string RemoveCacheAction {
            get {
                return ResourceManager.GetString("RemoveCacheAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Reset.
        /// </summary>
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Run time.
        /// </summary>
        public static string Runtime {
            get {
                return ResourceManager.GetString("Runtime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Search.
        /// </summary>
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à An error occured while searching.
        /// </summary>
        public static string SearchFailed {
            get {
                return ResourceManager.GetString("SearchFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Searching.
        /// </summary>
        public static string Searching {
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Search did not return any result..
        /// </summary>
        public static string SearchNoResult {
            get {
                return ResourceManager.GetString("SearchNoResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Season number.
        /// </summary>
        public static string SeasonNbr {
            get {
                return ResourceManager.GetString("SeasonNbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Seen.
        /// </summary>
        public static string Seen {
            get {
                return ResourceManager.GetString("Seen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à See on calendar.
        /// </summary>
        public static string SeeOnCalendar {
            get {
                return ResourceManager.GetString("SeeOnCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Send.
        /// </summary>
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Settings.
        /// </summary>
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Share.
        /// </summary>
        public static string Share {
            get {
                return ResourceManager.GetString("Share", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à TVShow :) On facebook.
        /// </summary>
        public static string ShareOnFacebook {
            get {
                return ResourceManager.GetString("ShareOnFacebook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Social Network.
        /// </summary>
        public static string Social {
            get {
                return ResourceManager.GetString("Social", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sort A-Z.
        /// </summary>
        public static string SortAZ {
            get {
                return ResourceManager.GetString("SortAZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Subtitles.
        /// </summary>
        public static string Subtitles {
            get {
                return ResourceManager.GetString("Subtitles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Summary.
        /// </summary>
        public static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à This week.
        /// </summary>
        public static string ThisWeek {
            get {
                return ResourceManager.GetString("ThisWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No episode to see in this week.
        /// </summary>
        public static string TileNoEpisode {
            get {
                return ResourceManager.GetString("TileNoEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à %SHOWS_NBR% pending episodes.
        /// </summary>
        public static string TilePendingEpisode {
            get {
                return ResourceManager.GetString("TilePendingEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à %SHOWS_NBR% episodes today.
        /// </summary>
        public static string TileTodayEpisode {
            get {
                return ResourceManager.GetString("TileTodayEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Time adjuster.
        /// </summary>
        public static string TimeAdjuster {
            get {
                return ResourceManager.GetString("TimeAdjuster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Disconnected.
        /// </summary>
        public static string TimeAdjusterExplication {
            get {
                return ResourceManager.GetString("TimeAdjusterExplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mountain.
        /// </summary>
        public static string TimeAdjusterMoutain {
            get {
                return ResourceManager.GetString("TimeAdjusterMoutain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No adjust.
        /// </summary>
        public static string TimeAdjusterNo {
            get {
                return ResourceManager.GetString("TimeAdjusterNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Eastern+Pacific.
        /// </summary>
        public static string TimeAdjusterPacific {
            get {
                return ResourceManager.GetString("TimeAdjusterPacific", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toast.
        /// </summary>
        public static string Toast {
            get {
                return ResourceManager.GetString("Toast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Today.
        /// </summary>
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tomorrow.
        /// </summary>
        public static string Tomorrow {
            get {
                return ResourceManager.GetString("Tomorrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Show to see.
        /// </summary>
        public static string ToSee {
            get {
                return ResourceManager.GetString("ToSee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Translate.
        /// </summary>
        public static string Translate {
            get {
                return ResourceManager.GetString("Translate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unable to translate spoiler.
        /// </summary>
        public static string TranslateFailed {
            get {
                return ResourceManager.GetString("TranslateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lots of data provided by tvrage i.e. TVShow status etc...
        /// </summary>
        public static string TVRageCredit {
            get {
                return ResourceManager.GetString("TVRageCredit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à TVShow added in &apos;My TVShow&apos;s&apos; section!.
        /// </summary>
        public static string TVShowAdded {
            get {
                return ResourceManager.GetString("TVShowAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Final type.
        /// </summary>
        public static string TypeLiveTile {
            get {
                return ResourceManager.GetString("TypeLiveTile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Simple.
        /// </summary>
        public static string TypeLiveTile1 {
            get {
                return ResourceManager.GetString("TypeLiveTile1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Advanced.
        /// </summary>
        public static string TypeLiveTile2 {
            get {
                return ResourceManager.GetString("TypeLiveTile2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Detailed.
        /// </summary>
        public static string TypeLiveTile3 {
            get {
                return ResourceManager.GetString("TypeLiveTile3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unseen.
        /// </summary>
        public static string Unseen {
            get {
                return ResourceManager.GetString("Unseen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Please close the application and restart it..
        /// </summary>
        public static string UpdateNow {
            get {
                return ResourceManager.GetString("UpdateNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Use this image for the episode.
        /// </summary>
        public static string UseForEpisode {
            get {
                return ResourceManager.GetString("UseForEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Do you want to use this image?.
        /// </summary>
        public static string UseQuestion {
            get {
                return ResourceManager.GetString("UseQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Use our background image for Live tile.
        /// </summary>
        public static string UseTVShowBackgroundForHome {
            get {
                return ResourceManager.GetString("UseTVShowBackgroundForHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validate code.
        /// </summary>
        public static string Validate {
            get {
                return ResourceManager.GetString("Validate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Trailer.
        /// </summary>
        public static string Videos {
            get {
                return ResourceManager.GetString("Videos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Are you sure to want to disconnect? You will lose all your data..
        /// </summary>
        public static string WantDisconnect {
            get {
                return ResourceManager.GetString("WantDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Welcome.
        /// </summary>
        public static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Full version give you more features :.
        /// </summary>
        public static string Welcome1 {
            get {
                return ResourceManager.GetString("Welcome1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à connect your account on this phone and your data are synchronized with everything (iPhone app, web site).
        /// </summary>
        public static string Welcome2 {
            get {
                return ResourceManager.GetString("Welcome2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Subtitles ;.
        /// </summary>
        public static string Welcome3 {
            get {
                return ResourceManager.GetString("Welcome3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à connect to facebook and your friends can follow your votes.
        /// </summary>
        public static string Welcome4 {
            get {
                return ResourceManager.GetString("Welcome4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Your opinion matter.
        /// </summary>
        public static string YourOpinionEpisode {
            get {
                return ResourceManager.GetString("YourOpinionEpisode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Your opinion matter.
        /// </summary>
        public static string YourOpinionTVShow {
            get {
                return ResourceManager.GetString("YourOpinionTVShow", resourceCulture);
            }
        }
    }
}
