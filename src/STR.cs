/*
 * Central table of user-facing text. Most members are expression-bodied string properties that
 * return either a Turkish or an English literal, chosen by IsTurkish. IsTurkish calls
 * Tools.GetInitConfig() on every read, so nothing is cached and each read uses the language in
 * effect at that moment. Alongside the text sit static lookup dictionaries, left null here, that
 * map filter and marker enums to display names and back, plus fixed file extensions and keys.
 * GetReadableMb and MetropolisAttributeName build their text at call time, the latter by returning
 * the same language-switched properties. CurrentCulture derives a CultureInfo from the same flag.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Static, so its members are reached as STR.Name from anywhere and there is no instance to
/// construct. The public static dictionaries are its only writable state; everything else is either
/// readonly or recomputed on each read.
/// </summary>
public static class STR
{

    #region Filters
    /// <summary>
    /// Maps each GeoFilter to its display label. It starts null and nothing in this class assigns
    /// it, so indexing it before some code assigns a dictionary throws NullReferenceException. The
    /// field itself is public and writable, so the whole table can be swapped, not just its
    /// entries. The labels are fixed strings captured when the dictionary is filled, so unlike the
    /// properties below they don't follow a later change of IsTurkish.
    /// </summary>
    public static Dictionary<GeoFilter, string> GeoFilterName = null;
    /// <summary>
    /// Same shape as GeoFilterName, for TargetNode values. Reading through the indexer throws
    /// KeyNotFoundException for a value that has no entry, so callers that may meet unmapped values
    /// need TryGetValue.
    /// </summary>
    public static Dictionary<TargetNode, string> TargetNodeName = null;
    /// <summary>
    /// Forward half of a pair with StructureEnum below. If both are filled, they must stay inverses
    /// of each other, or a label read here will not map back to the same Structure value.
    /// </summary>
    public static Dictionary<Structure, string> StructureName = null;
    /// <summary>
    /// Label table for ContentFilter values. Like the other filter tables it is null until
    /// assigned, and its entries keep whatever language they were created in.
    /// </summary>
    public static Dictionary<ContentFilter, string> ContentFilterName = null;


    /// <summary>
    /// Reverse lookup from a display string back to a GeoFilter. A Dictionary&lt;string, …&gt;
    /// created without an explicit comparer matches keys ordinally and case-sensitively. The
    /// incoming text must therefore equal the stored key exactly, including case and spacing, or
    /// the lookup misses.
    /// </summary>
    public static Dictionary<string, GeoFilter> GeoFilterEnum = null;
    /// <summary>
    /// Reverse of TargetNodeName. It is null until assigned and follows the same exact-match rule
    /// on its string keys.
    /// </summary>
    public static Dictionary<string, TargetNode> TargetNodeEnum = null;
    /// <summary>
    /// Reverse of StructureName. It has to hold the same label strings as that table's values for a
    /// round trip to return the original Structure.
    /// </summary>
    public static Dictionary<string, Structure> StructureEnum = null;
    /// <summary>
    /// Reverse of ContentFilterName. It is a separate, independently assignable field, so nothing
    /// keeps the two directions in sync automatically.
    /// </summary>
    public static Dictionary<string, ContentFilter> ContentFilterEnum = null;
    #endregion

    #region MarkerTypes

    /// <summary>
    /// These are static readonly rather than const. Each value is set once when the type
    /// initializes, and it cannot be used where C# demands a compile-time constant, such as a case
    /// label or an attribute argument.
    /// </summary>
    public static readonly string PREF_KEY_LAST_MAIL = "last_mail";
    public static readonly string MATERIAL_COLOR_PREFIX = "_Color";
    /// <summary>
    /// Extensions are stored without a leading dot, so the dot must be added when building a file
    /// name: "map" + "." + ex_png gives "map.png". Comparing against Path.GetExtension output needs
    /// the dot handled too, because that method returns ".png".
    /// </summary>
    public static readonly string ex_png = "png";
    public static readonly string ex_jpg = "jpg";
    public static readonly string ex_txt = "txt";
    public static readonly string ex_xmtp = "xmtp";
    public static readonly string ex_kml = "kml";
    public static readonly string ex_mp4 = "mp4";
    /// <summary>
    /// The field is named ex_raw but its text is "xraw". Matching has to use the value, not the
    /// field name.
    /// </summary>
    public static readonly string ex_raw = "xraw";
    public static readonly string Plus_Replacer = "456982314964126";
    /// <summary>
    /// Enum-to-label table for MarkerType. It is null until assigned, and unlike the filter tables
    /// this class declares no string-to-MarkerType counterpart for it.
    /// </summary>
    public static Dictionary<MarkerType, string> MarMarkerTypeName = null;
    /// <summary>
    /// String-to-string table, null until assigned. Because its keys are plain strings, a mistyped
    /// key simply misses at run time instead of failing to compile.
    /// </summary>
    public static Dictionary<string, string> IconCategoryName = null;


    #endregion

    #region Translations

    /// <summary>
    /// Each property from here on re-reads IsTurkish whenever it is read. A label copied into a
    /// field or UI element keeps the language it had at that moment, so reflecting a language
    /// change means reading the property again. Every read also calls Tools.GetInitConfig(), so
    /// code that reads the same label in a loop can read it once beforehand.
    /// </summary>
    public static string SelectAudio => IsTurkish ? "Ses Dosyası Seç" : "Select Audio File";
    public static string ShowDataSource => IsTurkish ? "Veri Kaynaklarını Göster" : "Show Data Sources";
    public static string HideDataSource => IsTurkish ? "Veri Kaynaklarını Gizle" : "Hide Data Sources";
    public static string Muxing => IsTurkish ? "Sıkıştırılıyor" : "Muxing";
    public static string Encoding => IsTurkish ? "Çözümleniyor" : "Encoding";
    public static string Browse => IsTurkish ? "Dosyaya Git" : "Browse";
    public static string SmartTool => IsTurkish ? "Akıllı Araç" : "SmartTool";
    public static string SelectionTool => IsTurkish ? "Seçim Aracı" : "Selection Tool";
    public static string PinTool => IsTurkish ? "Pin Aracı" : "Pin Tool";
    public static string LineTool => IsTurkish ? "Çizgi Aracı" : "Line Tool";
    public static string ShapeTool => IsTurkish ? "Şekil Aracı" : "Shape Tool";
    public static string TextTool => IsTurkish ? "Text Aracı" : "Text Tool";
    /// <summary>
    /// The 3–40 character limits exist here only as text. This class enforces nothing, so any
    /// length check elsewhere must be kept in step with this wording by hand.
    /// </summary>
    public static string SceneNameError => IsTurkish ? "Slayt adı 3 karekterden az 40 karekterden fazla olamaz." : "Stage name cannot be less than 3 characters and more than 40 characters";
    public static string GoHomeScene => IsTurkish ? "Kayıt etmediğiniz veriler kaybolabilir! Çıkmak istediğinize emin misiz? " : "There may be data you have not saved! Are we sure you want to quit?";
    public static string UseMicrophone => IsTurkish ? "Kayıt yaperken Microfonu kullanmak ister misiniz?" : "Would you like to use the microphone while recording?";
    public static string PresentationWasSaved => IsTurkish ? "Sunum kaydedildi" : "Presentation was saved";
    public static string MicrophoneNotFound => IsTurkish ? "Mikrofon bulunamadı" : "Microphone not found";
    public static string UrlError => IsTurkish ? "Url Hata" : "Url Error";
    public static string AudioRecordError => IsTurkish ? "Ses kaydı işlenemedi" : "Audio processing failed";
    public static string AudioReadError => IsTurkish ? "Mevcut ses kaydı okunamadı" : "Audio file read error";
    /// <summary>
    /// Composite format string with one slot: string.Format(STR.LicenseInfoDate, text). Calling
    /// string.Format with no argument throws FormatException. The date's appearance depends on how
    /// the caller formats it; formatting with STR.CurrentCulture gives a date style that matches
    /// the chosen language.
    /// </summary>
    public static string LicenseInfoDate => IsTurkish ? "Lisansınız {0} tarihinde sonlanacaktır." : "Your license will be expired on {0}";
    public static string WouldYouLikeToCreateAAndScene => IsTurkish ? "Slayt adı giriniz" : "Please enter a slide name";
    public static string SelectAll => IsTurkish ? "Tümünü Seç" : "Select All";
    public static string AudioSaveError => IsTurkish ? "Kayıt Oluşturulamadı" : "Audio File Error";
    public static string ClearAll => IsTurkish ? "Tümünü Bırak" : "Clear All";
    public static string Updating => IsTurkish ? "Güncelleniyor" : "Updating";
    public static string SceneNotes => IsTurkish ? "Slayt Notları" : "Slayt Notes";
    /// <summary>
    /// One slot for a count. For example, string.Format(STR.Visibility, 5) returns "5 is visible"
    /// in English and "5 tane göster" in Turkish.
    /// </summary>
    public static string Visibility => IsTurkish ? "{0} tane göster" : "{0} is visible";
    /// <summary>
    /// Takes two arguments, {0} for the feature and {1} for the detail. Slots are matched by index,
    /// not by position in the text, so the same argument order works for both languages. Supplying
    /// only one argument makes string.Format throw FormatException.
    /// </summary>
    public static string CannotAccessToFeature => IsTurkish ? "\"{0}\" adlı özellik formatına erişilemedi: {1} " : "Cannot access to feature \"{0}\", {1}";
    public static string PresenterIdentity => IsTurkish ? "Sunucu Kimliği" : "Presenter Identity";
    public static string SigningIn => IsTurkish ? "Giriş Yapılıyor" : "Signing In";
    /// <summary>
    /// The category labels from Humans through Transport are plain names with no format slots. Each
    /// is its own property, so a new category needs a new property with both texts.
    /// </summary>
    public static string Humans => IsTurkish ? "İnsanlar" : "Humans";
    public static string Shapes => IsTurkish ? "Şekiller" : "Shapes";
    /// <summary>
    /// Returns "Gösterge" in Turkish. The Pin property near the end of the class returns "Pin" in
    /// both languages, so choose the one whose text is actually wanted.
    /// </summary>
    public static string Pin_ => IsTurkish ? "Gösterge" : "Pin";
    public static string Environment => IsTurkish ? "Çevre" : "Environment";
    public static string Education => IsTurkish ? "Eğitim" : "Education";
    public static string Arts => IsTurkish ? "Sanat" : "Arts";
    public static string Animals => IsTurkish ? "Hayvanlar" : "Animals";
    public static string Activities => IsTurkish ? "Activiteler" : "Activities";
    public static string Letters => IsTurkish ? "Harfler" : "Letters";
    public static string Foods => IsTurkish ? "Yiyecekler" : "Foods";
    public static string Military => IsTurkish ? "Askeri" : "Military";
    public static string Objects => IsTurkish ? "Nesneler" : "Objects";
    public static string Work => IsTurkish ? "İş" : "Work";
    public static string Science => IsTurkish ? "Bilim" : "Science";
    public static string Health => IsTurkish ? "Sağlık" : "Health";
    public static string Buildings => IsTurkish ? "Yapı" : "Buildings";
    public static string Transport => IsTurkish ? "Araçlar" : "Transport";
    public static string Icon => IsTurkish ? "Simge" : "Icon";
    public static string Shape => IsTurkish ? "Şekil" : "Shape";
    public static string Account => IsTurkish ? "Hesap" : "Account";
    public static string AccountSettings => IsTurkish ? "Hesap Ayarları" : "Account Settings";
    /// <summary>
    /// OffBestPerformance, Low, Medium and High form one set of quality labels with no slots. Their
    /// order carries no meaning in this class; any mapping to actual setting values is not made
    /// here.
    /// </summary>
    public static string OffBestPerformance => IsTurkish ? "Kapalı(Yüksek Performans)" : "Off(Best Performance)";
    public static string Low => IsTurkish ? "Düşük" : "Low";
    public static string Medium => IsTurkish ? "Orta" : "Medium";
    public static string High => IsTurkish ? "Yüksek" : "High";

    public static string KeySettings => IsTurkish ? "Tuş Ayarları" : "Key Settings";
    public static string Keys => IsTurkish ? "Tuşlar" : "Keys";

    /// <summary>
    /// Direction and entrance labels, from LeftToRight through Fall, are fixed strings with no
    /// slots.
    /// </summary>
    public static string LeftToRight => IsTurkish ? "Soldan Sağa" : "Left To Right";
    public static string RightToLeft => IsTurkish ? "Sağdan Sola" : "Right To Left";
    public static string TopToBottom => IsTurkish ? "Yukarıdan Aşağı" : "Top to Bottom";
    public static string BottomToTop => IsTurkish ? "Aşağıdan Yukarı" : "Bottom to Top";
    public static string ScaleIn => IsTurkish ? "Büyüterek" : "Scale In";
    public static string Turn => IsTurkish ? "Dönerek" : "Turn";
    public static string Fall => IsTurkish ? "Düşerek" : "Fall";
    /// <summary>
    /// Despite its name, this returns a visibility-distance label ("Show When Near"), not a label
    /// for closing something.
    /// </summary>
    public static string Close => IsTurkish ? "Sadece Yakınsa Göster" : "Show When Near";
    public static string NormalSettigs => IsTurkish ? "Normal Ayarlar" : "Normal";
    public static string Far => IsTurkish ? "Uzaktayken Göster" : "Far";
    public static string Default => IsTurkish ? "Normal Ayarları Uygula" : "Default";
    /// <summary>
    /// The Turkish text has a {0} slot and the English text has none. Calling string.Format with
    /// one argument works for both, because unused arguments are ignored; the English result simply
    /// leaves the argument out.
    /// </summary>
    public static string TestDataServer => IsTurkish ? "Metropolis v {0} (Test Veri Sunucusu)" : " (Test Data Server)";
    /// <summary>
    /// The English texts of Load and Object begin with a space and the Turkish texts do not. Gluing
    /// either onto a preceding word therefore spaces differently in each language.
    /// </summary>
    public static string Load => IsTurkish ? "Yükle" : " Load";
    public static string Object => IsTurkish ? "Nesne" : " Object";
    public static string ColorTool => IsTurkish ? "Renk Aracı" : "Color Tool";
    public static string LoadKML => IsTurkish ? "KML Yükle" : "Load KML";

    /// <summary>
    /// Starts with a space and takes the size in {0}. It pairs naturally with GetReadableMb:
    /// string.Format(STR.ofUploadSizeMayTakeALongTimeContinueAnyway, STR.GetReadableMb(250f)) gives
    /// " 250 Mb of upload size may take a long time, continue anyway?".
    /// </summary>
    public static string ofUploadSizeMayTakeALongTimeContinueAnyway => IsTurkish ? " {0} boyutunda bir yükleme işlemi uzun sürebilir. İşleme devam etmek istiyor musunuz?" : " {0} of upload size may take a long time, continue anyway?";
    /// <summary>
    /// Yes/no confirmation wording with no slots. The Turkish text talks about presentations bound
    /// to this source, while the English one talks about scenes.
    /// </summary>
    public static string AnySceneConnectedToThisSceneWontBeUpdatedAnymore => IsTurkish ? "Bu kaynağa bağlı sunumlar artık veri kaynaklarını güncelleyemeyecek, onaylıyor musunuz?" : "Any scene connected to this scene won't be updated anymore, do you confirm?";

    public static string SelectedFeatureDoesntSupportSelectedOutputFormat => IsTurkish ? "Seçtiğiniz özellikten {0} formatı alınamıyor." : "Selected feature doesn't support {0} output format.";
    public static string FeatureDoesntHaveExtendedData => IsTurkish ? "Özellik içeriğinde ek veri (Extended Data) yok." : "Feature doesn't have extended data";
    public static string ErrorOnCreatingDataGroup => IsTurkish ? "Sunumda bu isimde bir başlık zaten mevcut" : "Entered title name already exist in presentation";

    public static string AnErrorOccuredWhileLoadingImage => IsTurkish ? "\" {0} \" adresindeki referans resim yüklenirken bir hata oluştu." : "An error occured while loading image: \" {0} \"";
    public static string FilesAreEmptyOrIncompatible => IsTurkish ? "Dosya içerikleri boş veya desteklenmiyor." : "Files are empty or incompatible.";

    /// <summary>
    /// The error codes are part of the literals, with no slots. In the Turkish texts "\n" puts the
    /// code and the contact request on separate lines, while the English texts keep both on one
    /// line joined by a comma.
    /// </summary>
    public static string ErrorCodeCS4567PleaseContactWithDeveloper => IsTurkish ? "Hata kodu CS4567\nLütfen geliştirici ile irtibata geçin" : "Error code CS4567, please contact with developer";
    public static string ErrorCodeCS4563PleaseContactWithDeveloper => IsTurkish ? "Hata kodu CS4563\nLütfen geliştirici ile irtibata geçin" : "Error code CS4563, please contact with developer";
    public static string ErrorCodeCS4564PleaseContactWithDeveloper => IsTurkish ? "Hata kodu CS4564\nLütfen geliştirici ile irtibata geçin" : "Error code CS4564, please contact with developer";
    public static string ErrorCodeCS4565PleaseContactWithDeveloper => IsTurkish ? "Hata kodu CS4565\nLütfen geliştirici ile irtibata geçin" : "Error code CS4565, please contact with developer";
    public static string ErrorCodeCS4566PleaseContactWithDeveloper => IsTurkish ? "Hata kodu CS4566\nLütfen geliştirici ile irtibata geçin" : "Error code CS4566, please contact with developer";
    public static string ErrorOnLoadingFileIfYouConfirmYourKMZFileIsNotCorruptedPleaseContact => IsTurkish ? "Yükleme başarısız. KMZ dosyanızın sağlıklı olduğundan eminseniz, lütfen destek ekibi ile iletişime geçin." : "Error on loading file. If you confirm your KMZ file is not corrupted, please contact with support team.";

    public static string GraphicsSettings => IsTurkish ? "Grafik Ayarları" : "Graphics Settings";
    public static string Graphics => IsTurkish ? "Grafikler" : "Graphics";

    public static string MapSettings => IsTurkish ? "Harita Ayarları" : "Map Settings";
    public static string Map => IsTurkish ? "Harita" : "Map";

    public static string UserSettings => IsTurkish ? "Kullanıcı Ayarları" : "User Settings";

    public static string ImportingImages => IsTurkish ? "Resimler İçe Aktarılıyor" : "Importing Images";
    public static string UploadingImages => IsTurkish ? "Resimler Sunucuya Yükleniyor" : "Uploading Images";
    public static string ImageAdd => IsTurkish ? "Resim Ekle" : "Add Image";
    public static string Guest => IsTurkish ? "Misafir" : "Guest";
    public static string GuestAccount => IsTurkish ? "Misafir Hesap" : "Guest Account";
    public static string User => IsTurkish ? "Kullanıcı" : "User";

    public static string Presentations => IsTurkish ? "Sunumlar" : "Presentations";
    public static string MainPage => IsTurkish ? "Anasayfa" : "Main page";
    public static string ImportingKMLFiles => IsTurkish ? "KML Dosyaları Yükleniyor" : "Importing KML Files";
    /// <summary>
    /// One slot each for the file involved. The text has two spaces after the colon, which
    /// string.Format keeps as they are.
    /// </summary>
    public static string XMLFileRepaired => IsTurkish ? "XML Dosyası Onarıldı:  {0}" : "XML File Repaired:  {0}";
    public static string XMLRepairFailed => IsTurkish ? "XML Dosyası Onarılamadı:  {0}" : "XML Repair Failed:  {0}";
    public static string AnErrorOccuredWhileAddingMedia => IsTurkish ? "Medya yüklemede bir hata oluştu" : "An error occured while adding media";
    public static string AnErrorOccuredWhileCreatingPolygonPleaseTryAgain => IsTurkish ? "Poligonu eklerken bir sorun oluştu. Lütfen tekrar deneyin." : "An error occured while creating polygon, please try again.";
    public static string CannotFindAnyMarkersForSpecifiedFilterSettings => IsTurkish ? "Tarama kriterlerine uygun gösterge bulunamadı." : "Cannot find any markers for specified filter settings";
    /// <summary>
    /// Reads as a suffix that begins with a space. For example, "Intro" +
    /// STR.WillBeDeletedPermanentlyScene gives "Intro will be deleted permanently?".
    /// </summary>
    public static string WillBeDeletedPermanentlyScene => IsTurkish ? " slaytını silmek istediğinize emin misiniz?" : " will be deleted permanently?";
    public static string YouWillLoseUnuploadedChangesInPresentations => IsTurkish ? "Dikkat: Kaydetmediğiniz sunumlarınızı kaybedeceksiniz." : "Warning: All unsaved preasentations will be lost.";
    public static string DoYouConfirm => IsTurkish ? "Onaylıyor musunuz?" : "Do you confirm?";
    public static string ClearingOfflineData => IsTurkish ? "Çevrimdışı Veriler Siliniyor" : "Clearing Offline Data";
    public static string EnterNewPresentName => IsTurkish ? "Yeni Sunum Adı Giriniz" : "Enter Presentation Name";
    public static string EnterNewPresentGroupName => IsTurkish ? "Yeni Grup Adı Giriniz" : "Enter Presentation Group Name";
    public static string PresentNameExists => IsTurkish ? "Aynı isimde bir sunum mevcut, lütfen başka bir isim giriniz" : "Entered presentation name already exist, please enter a different name";
    public static string PresentGroupNameExists => IsTurkish ? "Aynı isimde bir grup mevcut, lütfen başka bir isim giriniz" : "Entered group name already exist, please enter a different name";
    public static string CreatingPresent => IsTurkish ? "Sunum oluşturuluyor" : "Creating presentation";
    public static string CreatingPresentFailed => IsTurkish ? "Sunum oluşturulamadı!" : "Error on creating new presentation";
    public static string CreatingBackup => IsTurkish ? "Veritabanı Yedekleniyor" : "Creating Database Backup";
    /// <summary>
    /// Ends with a space so that the text appended after it stays separated.
    /// </summary>
    public static string MetropolisFullBackup => IsTurkish ? "Metropolis Tam Yedek " : "Metropolis Database Backup ";
    public static string BackupSucceed => IsTurkish ? "Yedekleme Başarılı" : "Database Backup Successfully Created";
    /// <summary>
    /// {0} takes the server name, which appears inside escaped double quotes in both languages.
    /// </summary>
    public static string UploadingDataToXServer => IsTurkish ? "Veriler \"{0}\" sunucusuna yükleniyor." : "Uploading to server \"{0}\"";
    /// <summary>
    /// Ends with ": " and has no slot, so a count is appended: STR.XFilesLeft + 3 gives "Files
    /// Left: 3".
    /// </summary>
    public static string XFilesLeft => IsTurkish ? "Kalan Dosya: " : "Files Left: ";
    public static string DataSourceError_GroupingSourceList => IsTurkish ? "Veri kaynakları oluşturulamadı: Gruplama kaynak listesi üretimi hatası" : "Error on creating data sources: Grouping source list creation error";
    public static string DataSourceError_TableSourceList => IsTurkish ? "Veri kaynakları oluşturulamadı: Tablo kaynak listesi üretimi hatası" : "Error on creating data sources: Table source list creation error";
    public static string DataSourceError_MarkerSourceList => IsTurkish ? "Veri kaynakları oluşturulamadı: Gösterge kaynak listesi üretimi hatası" : "Error on creating data sources: Marker source list creation error";
    /// <summary>
    /// Ends with ": " so that detail text can be appended directly after it; it has no format slot.
    /// </summary>
    public static string Error_PresentConversion => IsTurkish ? "Sunum dönüştürülemedi: " : "Present Conversion failed: ";
    public static string Downloading_NewVersion => IsTurkish ? "Yeni Versiyon İndiriliyor" : "Downloading New Version";
    public static string Confirm_TryAgain_ConnectLicenseServer => IsTurkish ? "Lisans sunucusuna erişilemedi, tekrar denemek ister misiniz?" : "Cannot connect to license server, would you like to try again?";
    public static string Confirm_TryAgain_GetDataServer => IsTurkish ? "Veri sunucusu adresi edinilemedi, tekrar denemek ister misiniz?" : "Cannot obtain data server adress, would you like to try again?";
    /// <summary>
    /// Sign-in and licensing messages from here to Error_FailedToGetMaxFileSize carry no slots.
    /// Several of them end in a question, which suits a yes/no dialog.
    /// </summary>
    public static string Wrong_UserNamePass => IsTurkish ? "Geçersiz bir e-posta/şifre kombinasyonu girdiniz" : "Invalid e-mail/password combination";
    public static string Required_RenewLicense => IsTurkish ? "Lisansınızn yenilenmesi gerekmektedir. Hesap sayfanıza gitmek ister misiniz?" : "Your license has been expired. You will be redirected to your account page..";
    public static string Confirm_AccountPage_AcquireLicense => IsTurkish ? "Giriş yapabilmek için aktif bir lisansa sahip olmalısınız. Hesap sayfanıza gitmek ister misiniz?" : "An active license is required to sign-in. Would you like to go to your profile page?";
    public static string Required_EMailActivation => IsTurkish ? "Giriş yapabilmek için lütfen e-posta aktivasyonunuz tamamlayınız. Hesap sayfanıza gitmek ister misiniz?" : "Please complete your e-mail verification to sign-in. Would you like to go to your profile page?";
    public static string Error_Unknown => IsTurkish ? "Bilinmeyen bir hata oluştu, lütfen destek ekibiyle iletişime geçin." : "An unknown error occured, please contact with support team.";
    public static string Error_NoAccessToDataServer => IsTurkish ? "Veri sunucusuna erişilemedi, tekrar denemek ister misiniz?" : "Cannot connect to data server, would you like to try again?";
    public static string Error_UserVerification => IsTurkish ? "Kullanıcı doğrulaması esnasında bir hata oluştu, tekrar denemek ister misiniz?" : "User verification failed, would you like to try again?";
    public static string Error_FailedToGetMaxFileSize => IsTurkish ? "Dosya yükleme kapasite bilgisi sunucudan alınamadı, tekrar denemek ister misiniz?" : "Error on receiving max media file size information, would you like to try again?";
    /// <summary>
    /// The " Mb" unit is already in the text, so {0} should be a bare number:
    /// string.Format(STR.Message_UploadSizeLimitedToXmb, 50) gives "…limited to 50 Mb.". Passing
    /// GetReadableMb output here would print the unit twice.
    /// </summary>
    public static string Message_UploadSizeLimitedToXmb => IsTurkish ? "Dosya yükleme kapasitesi {0} Mb olarak sınırlandırıldı." : "Max allowed media file size has been limited to {0} Mb.";
    public static string Required_EMail => IsTurkish ? "E-Posta girilmeli" : "E-Mail is required";
    public static string Required_Password => IsTurkish ? "Şifre girilmeli" : "Password is required";
    public static string AtLeast3CharactersRequired => IsTurkish ? "En az 3 karakterden oluşan bir isim girmelisiniz." : "At least 3 characters required";
    public static string PresentationListsCannotBeDownloaded => IsTurkish ? "Sunum listelerine erişilemedi!" : "Presentation lists cannot be downloaded";
    public static string AnotherSubGroupWithSameNameAlreadyExistInTargetedGroup => IsTurkish ? "Bu başlıkta aynı isimde bir alt başlık mevcut." : "Another subtitle with same name already exist in targeted title.";
    /// <summary>
    /// "\n" splits the label over two lines, with the caption above and the state below.
    /// MatchCaseDisabled follows the same layout.
    /// </summary>
    public static string MatchCaseEnabled => IsTurkish ? "Harfe Duyarlı:\nAçık" : "Match Case:\nEnabled";
    public static string MatchCaseDisabled => IsTurkish ? "Harfe Duyarlı:\nKapalı" : "Match Case:\nDisabled";


    /// <summary>
    /// One slot for the minimum length. For example, string.Format(STR.Required_AtLeastXCharacters,
    /// 3) gives "At least 3 characters required".
    /// </summary>
    public static string Required_AtLeastXCharacters => IsTurkish ? "En az {0} karakterden oluşmalıdır" : "At least {0} characters required";
    public static string ClearMapCache => IsTurkish ? "Harita Belleğini Boşalt" : "Clear Map Cache";
    public static string MapCacheRemoved => IsTurkish ? "Cihazdaki Harita Verileri Silindi" : "Deleted All Map Data on Device";
    public static string Confirm_ClearMapCache => IsTurkish ? "Cihazdaki tüm çevrimdışı harita belleği silinecek, onaylıyor musunuz?" : "All offline map cache will be deleted from the device, do you confirm?";
    public static string Confirm_MapScan => IsTurkish ? "Çevrimdışı haritanız sunumu kapsayacak şekilde güncellenecek, onaylıyor musunuz?" : "Offline map will be updated to cover this presentation, do you confirm?";
    public static string Confirm_OverwritePresentFile => IsTurkish ? "Hedef dizinde aynı sunum mevcut, üzerine yazılsın mı?" : "Targeted folder already contains a presentation with same name, do you want to replace it?";
    public static string EnteredGroupNameAlreadyExistInPresentation => IsTurkish ? "Sunumda bu isimde bir başlık zaten mevcut" : "Entered başlık name already exist in presentation";
    public static string ImportFile => IsTurkish ? "Dosya Yükle" : "Import File";
    /// <summary>
    /// {0} takes the number of files. The English text always says "files", so a count of 1 reads
    /// "1 files selected".
    /// </summary>
    public static string FilesSelected => IsTurkish ? "{0} dosya seçildi" : "{0} files selected";
    public static string Prompt_EnterNameForDuplicatePresent => IsTurkish ? "Kopya Sunum Adı Giriniz" : "Enter Name for Duplicated Presentation";
    public static string Message_SaveToServerSucceed => IsTurkish ? "Sunucuya Kaydetme başarılı" : "Save to Server succeed";
    public static string Error_SaveToServerFailed => IsTurkish ? "Sunucuya kaydetme işlemi başarısız" : "Saving to server failed";
    public static string ExportPresentation => IsTurkish ? "Sunumu Dışa Aktar" : "Export Presentation";
    public static string Confirm_ConnectScenesInDuplicatedPresent => IsTurkish ? "Kopya sunumdaki sahnelerin orijinallerine bağlı kalmasını ister misiniz?" : "Do you want to keep scenes connected to original scenes in duplicated presentation?";
    public static string Confirm_ErrorUpdatingMedias => IsTurkish ? "Medyalar güncellenirken bir hata oluştu, yine de açılsın mı?" : "An error occured while updating medias, open anyway?";
    /// <summary>
    /// Despite the X in its name there is no slot; the text ends with ": " so the error detail is
    /// appended after it.
    /// </summary>
    public static string Error_LoadPresentErrorX => IsTurkish ? "Sunum açılamadı: " : "An error occured while opening presentation: ";
    public static string Required_LoginToEditPresent => IsTurkish ? "Sunumları düzenleyebilmek için oturum açmanız gerekmektedir" : "Login required to edit presentations";
    public static string Required_2PicturesForComparePicture => IsTurkish ? "Çift resim ekleyebilmek için 2 adet resim seçmelisiniz" : "You should select 2 pictures simultaneously";
    public static string ProcessingMedias => IsTurkish ? "Medyalar İşleniyor" : "Processing Medias";
    /// <summary>
    /// {0} is the presentation name and sits inside escaped double quotes.
    /// </summary>
    public static string Message_MapCachedForPresentX => IsTurkish ? "Çevrimdışı haritanız \"{0}\" adlı sunumu kapsayacak şekilde güncellendi." : "Map download process completed to cover \"{0}\"";
    public static string Confirm_DeleteDataSources => IsTurkish ? "Veri kaynaklarını temizlemek istediğinize emin misiniz?" : "Are you sure you want to clear data sources?";
    /// <summary>
    /// {0} is the presentation name; the text appears as the start of a confirmation question.
    /// </summary>
    public static string Confirm_DeletePresentX => IsTurkish ? "{0} adlı sunum kalıcı olarak silinecek?" : "{0} will be deleted permanently?";
    public static string Message_PresentExportSucceed => IsTurkish ? "Sunum Dışa Aktarıldı" : "Presentation Exported Succesfully";
    /// <summary>
    /// Like Error_LoadPresentErrorX, it has no slot and ends with ": " for appended detail.
    /// </summary>
    public static string Error_DownloadPresentFailedX => IsTurkish ? "Sunum indirilemedi! : " : "Downloading presentation failed: ";
    /// <summary>
    /// Has a real {0} slot, and GetReadableMb output fits it:
    /// string.Format(STR.Required_MaximumFileSizeX, STR.GetReadableMb(100f)) gives "Operation
    /// cancelled, maximum file size exceeded: 100 Mb".
    /// </summary>
    public static string Required_MaximumFileSizeX => IsTurkish ? "Bir veya daha fazla dosyanın boyutu {0} sınırını aştığı için işlem yapılamıyor." : "Operation cancelled, maximum file size exceeded: {0}";
    public static string Message_RemovedUnusedXAttributes => IsTurkish ? "Seçili özellik artık şu içerikleri desteklemiyor: {0}" : "Selected feature no longer support following contents: {0}";
    public static string Message_NoContentFoundForFeature => IsTurkish ? "Seçili özelliğe tanımlı içerik bulunamadı." : "No content found for selected feature";
    public static string Message_SelectedFeatureIsNoMore => IsTurkish ? "Seçili LANVETIA Özelliği (Feature) servisten kaldırılmış." : "Service no longer have selected LANVETIA Feature";
    public static string Error_CannotAccessSelectedLanvetiaService => IsTurkish ? "Seçili LANVETIA Servisine ulaşılamadı" : "Cannot access to selected LANVETIA service";
    /// <summary>
    /// Ordinary C# escapes apply inside these literals: "\\" yields one backslash, "\t" yields a
    /// tab character, and "\"" yields a double quote. The displayed example address is built from
    /// those characters.
    /// </summary>
    public static string Requirement_UrlRequiredForServiceConnection => IsTurkish ? "Servis bağlantısı için adres girilmeli. Örnek: \"https:\\www.serviskaynagi.com\testwfs\"" : "A url required for service connection.Example: \"https:\\www.servicehost.com\testwfs\"";
    /// <summary>
    /// Has no slot; the address is appended after the trailing ": ". GettingFeatureFormatForX works
    /// the same way.
    /// </summary>
    public static string Loading_FeatureListFromXUrl => IsTurkish ? "Özellik listesi getiriliyor: " : "Loading feature list: ";
    /// <summary>
    /// {0} takes the failure detail.
    /// </summary>
    public static string Error_CannotAccessFeatureList => IsTurkish ? "Özellik listesine erişilemedi: {0}" : "Cannot access feature list: {0}";
    public static string SelectFeature => IsTurkish ? "Özellik Seçiniz" : "Select Feature";
    public static string Message_NoFeaturesInService => IsTurkish ? "Servisteki özellik listesi (Feature List) boş." : "Service doesn't have any feature.";
    public static string GettingFeatureFormatForX => IsTurkish ? "Özellik formatı getiriliyor: " : "Loading Feature Format: ";
    public static string NewScene => IsTurkish ? "Yeni Sahne" : "New Scene";
    public static string ExistingScene => IsTurkish ? "Mevcut Sahne" : "Existing Scene";
    public static string CannotaccessActivePresentation => IsTurkish ? "Aktif sunuma erişilemedi" : "Cannot access active presentation";
    /// <summary>
    /// The messages from here to CurrentTargetreuqiresGeoFilter report combinations of target,
    /// geo-filter, structure and selection that are refused. This class only supplies the wording
    /// and decides none of those cases.
    /// </summary>
    public static string CannotUseGeoFilterWithCurrentTarget => IsTurkish ? "Başlıga geo-filtre eklenemez" : "Cannot use Geo-Filter with current Target";
    public static string EnteredGroupNameAlreadyExist => IsTurkish ? "Bu isimde bir başlık zaten mevcut" : "Entered title name already exist";
    public static string NoAnyScenesSelectedForCurrentTarget => IsTurkish ? "Bu işlem için bir sahne seçilmeli" : "No any scenes selected for current Target";
    public static string NoScenesFoundInPresentationForCurrentTarget => IsTurkish ? "Bu işlem için sunumda mevcut sahneler bulunmalı" : "No scenes found in presentation for current Target";
    public static string CurrentTargetrequiresGeoFilter => IsTurkish ? "Bu işlem için geo-filtre kullanılmalı" : "Current Target requires Geo-Filter";
    public static string CurrentTargetCannotBeUsedWithSelectedPolygons => IsTurkish ? "Bu hedef seçili poligonlar koşuluyla uyumsuz" : "Current Target cannot be used with \"Selected Polygons\"";
    public static string MustTargetAGroupToBeAbleToCreateScenes => IsTurkish ? "Sahneler oluşturabilmek için bir başlıgı hedef göstermelisiniz" : "Must Target a title to be able to create scenes";
    public static string SelectedStructureCannotBeUsedWithSelectedTarget => IsTurkish ? "Seçtiğiniz 'yapı' seçtiğiniz 'hedef'e uygun değil." : "Selected 'Structure' cannot be used with selected Target";
    public static string NoAnyGroupsSelectedForCurrentTarget => IsTurkish ? "Bu işlem için bir başlık seçilmeli" : "No any titles selected for current Target";
    public static string NoAnyScenesFoundOnSelecteGroupForCurrentTarget => IsTurkish ? "Bu işlem için seçili başlıkda mevcut sahneler bulunmalı" : "No any scenes found on selecte title for current Target";
    public static string CurrentTargetreuqiresGeoFilter => IsTurkish ? "Bu işlem için Geo-Filtre kullanılmalı" : "Current Target reuqires Geo-Filter";
    public static string WillBeDeletedPermanently => IsTurkish ? " adlı başlığı silmek istediğinize emin misiniz?" : " will be deleted permanently?";
    public static string RenameGroup => IsTurkish ? "Başlıgı Yeniden Adlandır" : "Rename Title";
    public static string PleaseEnterADifferentGroupName => IsTurkish ? "Lütfen farklı bir başlık adı giriniz" : "Please enter a different title name";
    public static string EnterGroupName => IsTurkish ? "Başlık Adı Giriniz" : "Enter Title Name";
    public static string NotSignedIn => IsTurkish ? "Oturum Açılmadı" : "Not Signed In";
    public static string Offline => IsTurkish ? "Çevrimdışı" : "Offline";
    public static string ServerConnectionError => IsTurkish ? "Sunucuya erişimde bir hata oluştu." : "Server connection error";
    public static string CannotAccessToSourceScene => IsTurkish ? "Kaynak sahneye erişilemedi!" : "Cannot access to source scene!";
    /// <summary>
    /// {0} names the data source. ErrorOnReformattingDataSource below uses the same one-slot
    /// pattern.
    /// </summary>
    public static string CannotAccessToDataSource => IsTurkish ? "Veri kaynağına ulaşılamadı: {0}" : "Cannot access to data source: {0}";
    public static string ErrorOnReformattingDataSource => IsTurkish ? "Veri kaynağı dönüştürülemedi: {0}" : "Error on reformatting data source: {0}";
    public static string UnnamedScene => IsTurkish ? "Adsız Sahne" : "Unnamed Scene";
    public static string ImportingKMLMapData => IsTurkish ? "KML Harita Verisi Yükleniyor" : "Importing KML Map Data";
    public static string KMLMapDataImported => IsTurkish ? "KML Harita Verileri yüklendi" : "KML Map Data Imported";
    public static string ImportKMLMapData => IsTurkish ? "KML Harita Verisi Yükle" : "Import KML Map Data";
    /// <summary>
    /// Has the same texts as WhichSceneAlreadyExistInTheSceneCannotBePastedConnectedScene and
    /// WhichSceneAlreadyExistInTheSceneCannotBePasted. They are separate properties, so editing one
    /// changes none of the others.
    /// </summary>
    public static string CannotPasteLinkedAvailableScene => IsTurkish ? "Bir sahne bulunduğu sunuma bağlı yapıştırılamaz." : "Which scene already exist in the scene cannot be pasted as a connected scene.";
    public static string ErrorOnReadingPresent => IsTurkish ? "Sunum okunamadı." : "Error on reading present.";
    public static string ConversionToWebPresentationfailed => IsTurkish ? "Web sunumuna dönüştürülemedi! (medya dosyalarınız sunucuya yüklenememiş olabilir)" : "Conversion to web presentation failed! (might be caused by media file upload failures.)";
    public static string UnlinkingScenesFailed => IsTurkish ? "Sahne bağlantıları koparılamadı." : "Unlinking scenes failed.";
    /// <summary>
    /// {0} takes the update time as text. Formatting it with STR.CurrentCulture keeps its style in
    /// line with the label's language.
    /// </summary>
    public static string LastUpdated => IsTurkish ? "Güncelleme: {0}" : "Last Updated: {0}";
    public static string PresentRequestFailed => IsTurkish ? "Sunum indirilemedi." : "Download Presentation Failed!";
    public static string AnErrorOccuredWhileUploadingAMediaFile => IsTurkish ? "Bir medya dosyası sunucuya yüklenemedi, tekrar denemek ister misiniz?" : "An error occured while uploading a media file, would you like to try again?";
    public static string ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount => IsTurkish ? "Bu bir profesyonel hesap özelliğidir. Hesabınızı yükseltmek ister misiniz? " : "This is a professional account feature. Would you like to upgrade your account? ";
    public static string ThereIsNoCloudRecordingFeatureInTheStandardLicenseTypeConfirmToSaveToDisk => IsTurkish ? "Standart hesapta 'bulut'a kayıt özelligi bulunmamaktadır. Bilgisayara kaydetmek için onaylayın. " : "There is no cloud recording feature in the standard license type. Confirm to save to disk ";
    public static string ThisFeatureIsNotAvailableOnStandardAccount => IsTurkish ? "Bu özellik standart hesapta kullanılamaz. " : "This feature is not available on standard account ";
    public static string ToOpenThisPresentationPleaseUpdateYourApplication => IsTurkish ? "Bu sunumu açabilmek için uygulamanızı güncellemeniz gerekmektedir." : "To open this presentation, please update your application.";
    /// <summary>
    /// Two slots: {0} is the source version and {1} the target version. Both texts use them in that
    /// order.
    /// </summary>
    public static string UpgradingFromVersionToVersion => IsTurkish ? "{0}. versiyondan {1}. versiyona yükseltme desteklenmemektedir!" : "Upgrading from version {0} to version {1} is not supported!";
    /// <summary>
    /// Takes one argument, the maximum count of medias.
    /// </summary>
    public static string ComparePictureLimit => IsTurkish ? "Çift fotoğraf ekleyebilmek için En fazla {0} adet medya seçmelisiniz" : "You must select up to {0} medias simultaneously";
    /// <summary>
    /// One slot for the maximum count, like ComparePictureLimit; the English texts of the two are
    /// identical.
    /// </summary>
    public static string SinglePictureLimit => IsTurkish ? "En fazla {0} adet medya seçmelisiniz" : "You must select up to {0} medias simultaneously";
    /// <summary>
    /// {0} is the required count, which the caller supplies. The extra spaces around {0} survive
    /// formatting unchanged.
    /// </summary>
    public static string YouMustSelectXCountOfMedia => IsTurkish ? " {0}  adet medya seçmelisiniz" : "You must select  {0}  media file(s) to add a Compare Picture";
    /// <summary>
    /// {0} is the minimum count.
    /// </summary>
    public static string YouMustSelectMinimumCountOfMedia => IsTurkish ? "En az {0}   adet medya seçmelisiniz" : "You must select at least {0} media file to add a Compare Picture";
    public static string WarningAllGalleryContentInThisSceneWillBeDeleted => IsTurkish ? "Dikkat: Bu sahnede ki tüm medya içeriği silinecek" : "Warning: All gallery content in this scene will be deleted";
    /// <summary>
    /// This property and MapMarkers are built to be joined around a count: STR.MapMarkersNames + 3
    /// + STR.MapMarkers gives "Map Markers' Names (3 markers)". The Turkish pair produces "Gösterge
    /// Adları (3 farklı gösterge)".
    /// </summary>
    public static string MapMarkersNames => IsTurkish ? "Gösterge Adları (" : "Map Markers' Names (";
    public static string MapMarkers => IsTurkish ? " farklı gösterge)" : " markers)";
    /// <summary>
    /// Works like MapMarkersNames together with POIs. In English, though, neither part contains a
    /// parenthesis, so the joined English text has no brackets.
    /// </summary>
    public static string POIsNames => IsTurkish ? "Sabit Pin Adları (" : "POIs' Names";
    public static string POIs => IsTurkish ? " farklı Sabit Pin)" : " POIs";
    public static string POIName => IsTurkish ? "Sabit Pin Adı" : "POI Name";
    /// <summary>
    /// Works the same way as POIsNames, paired with PathPoints. The Turkish pair brackets the count
    /// and the English pair does not.
    /// </summary>
    public static string PathPointsNames => IsTurkish ? "Durak Adları (" : "Path Points' Names";
    public static string PathPoints => IsTurkish ? " farklı durak)" : " path points";
    public static string PathPointName => IsTurkish ? "Durak Adı" : "Path Point Name";
    public static string PathPointsCannotBeCopied => IsTurkish ? "Duraklar kopyalanamaz." : "Path points cannot be copied.";
    public static string POIsCannotBeCopied => IsTurkish ? "Sabit pinler kopyalanamaz." : "POIs cannot be copied.";
    public static string NoAnyMarkersSelected => IsTurkish ? "Gösterge seçimi yok." : "No any markers selected.";
    public static string CannotFindAnyCompatibleMediaFileInTargetedFolder => IsTurkish ? "Klasörde uyumlu medya dosyası bulunamadı" : "Cannot find any compatible media file in targeted folder";
    public static string CameraPositionSaved => IsTurkish ? "Kamera konumu kaydedildi." : "Camera position saved.";
    public static string AllMarkersOnClipboardAlreadyExistInTheTitle => IsTurkish ? "Yapıştırmak istediğiniz göstergeler bu başlıkta zaten mevcut." : "All markers on clipboard already exist in the title.";
    public static string ReferenceImage => IsTurkish ? "Referans Resim" : "Reference Image";
    public static string Image => IsTurkish ? "Resim" : "Image";
    /// <summary>
    /// Same texts as CannotPasteLinkedAvailableScene; it is independent of that property despite
    /// the overlap.
    /// </summary>
    public static string WhichSceneAlreadyExistInTheSceneCannotBePastedConnectedScene => IsTurkish ? "Bir sahne bulunduğu sunuma bağlı yapıştırılamaz." : "Which scene already exist in the scene cannot be pasted as a connected scene.";
    public static string CreateDataSource => IsTurkish ? "Veri Kaynağı Oluştur" : "Create Data Source";
    public static string EnterSceneTitle => IsTurkish ? "Slayt Adı Giriniz" : "Enter Slide Title";
    public static string EnteredSceneTitleAlreadyExistInGroup => IsTurkish ? "Bu başlığa sahip bir slayt zaten mevcut" : "Entered slide title already exist in title";
    public static string PleaseCheckYourInternetConnectionAndTryAgain => IsTurkish ? "Veri Kaynağı Oluşturulamadı. Lütfen internet bağlantınızı kontrol edin." : "Please check your internet connection and try again.";
    public static string TheSceneIsNotLoaded => IsTurkish ? "Sahne Oluşturulamadı. Lütfen internet bağlantınızı kontrol edin." : "The scene is not loaded.Please check your internet connection and try again.";
    public static string NoDescription => IsTurkish ? "Açıklama yok" : "No description";
    public static string InvalidSession => IsTurkish ? "Başka bir cihazda oturum açıldığı için oturumunuz sonlandı." : "Your session is invalid. Signed in on another device.";
    public static string RefreshingPresents => IsTurkish ? "Sunum Listeleri Yenileniyor" : "Refreshing Presentations";
    public static string NORTH => IsTurkish ? "KUZEY" : "NORTH";
    public static string SOUTH => IsTurkish ? "GÜNEY" : "SOUTH";
    public static string EAST => IsTurkish ? "DOĞU" : "EAST";
    public static string WEST => IsTurkish ? "BATI" : "WEST";
    public static string Size => IsTurkish ? "Boyut" : "Size";
    public static string BackgroundColor => IsTurkish ? "Arkaplan Rengi" : "Background Color";
    public static string CreateLanvetiaConnection => IsTurkish ? "LANVETIA Bağlantısı Kur" : "Create LANVETIA Connection";
    public static string AddNote => IsTurkish ? "Not Ekle" : "Add Note";
    public static string AddDescription => IsTurkish ? "Açıklama Ekle" : "Add Description";
    public static string WhichSceneAlreadyExistInTheSceneCannotBePasted => IsTurkish ? "Bir sahne bulunduğu sunuma bağlı yapıştırılamaz." : "Which scene already exist in the scene cannot be pasted as a connected scene.";
    public static string RenameScene => IsTurkish ? " Sahneyi Yeniden Adlandır" : "Rename Scene";
    /// <summary>
    /// Private, so it can only be reached through MetropolisAttributeName, which maps
    /// MetropolisAttribute.SceneNote to it.
    /// </summary>
    private static string SceneNote =>
        IsTurkish ? "Slayt Notu" : "Slide Note";
    public static string UseDifferentName =>
        IsTurkish ? "Farklı bir slayt adı giriniz" : "Please enter different slide name";
    public static string AtLeastOneFileMustChoosen =>
        IsTurkish ? "En az 1 dosya seçilmeli" : "At least 1 file must be selected";
    /// <summary>
    /// ContainsAny, ContainsAll, NotContainsAny and NotContainsAll are four match-mode labels.
    /// IfContainsAny and IfContainsAll further down are separate properties with their own wording.
    /// </summary>
    public static string ContainsAny =>
        IsTurkish ? "Herhangi birini içeriyorsa" : "If contains any";
    public static string ContainsAll =>
        IsTurkish ? "Tümünü içeriyorsa" : "If contains all";
    public static string NotContainsAny =>
        IsTurkish ? "Herhangi birini içermiyorsa" : "If not contains any";
    public static string NotContainsAll =>
        IsTurkish ? "Hiçbirini içermiyorsa" : "If not contains all";
    /// <summary>
    /// The FilesTo… and GeometriesTo… labels describe choices for how imported files or geometries
    /// become groups, marker groups, markers or scenes. Each is a fixed string with no slots.
    /// </summary>
    public static string FilesToGroups =>
        IsTurkish ? "Her dosya bir grup" : "Each file is a group";
    public static string FilesToMarkerGroups =>
        IsTurkish ? "Her dosya bir gösterge kümesi" : "Each file is a marker group";
    public static string FilesToScenes =>
        IsTurkish ? "Her dosya bir sahne" : "Each file is a scene";
    public static string GeometriesToGroups =>
        IsTurkish ? "Her gösterge bir grup" : "Each marker is a group";
    public static string GeometriesToMarkerGroup =>
        IsTurkish ? "Tüm dosyalar tek bir gösterge kümesi" : "Everything into single marker group";
    public static string GeometriesToMarkers =>
        IsTurkish ? "Her gösterge ayrı" : "Each marker is individual";
    public static string GeometriesToScenes =>
        IsTurkish ? "Her gösterge bir sahne" : "Each marker is a scene";
    /// <summary>
    /// PleaseSelectTargetNode and PleaseSelectGeoFilter are prompts shown before a choice is made;
    /// they carry no slots.
    /// </summary>
    public static string PleaseSelectTargetNode =>
        IsTurkish ? "Lütfen önce hedef seçiniz" : "Please select target node first";
    public static string PleaseSelectGeoFilter =>
        IsTurkish ? "Lütfen önce geo-filtre seçiniz" : "Please select geo-filter first";
    /// <summary>
    /// The target scope labels run from ForEachSceneInPresent to SelectedScene; several Turkish
    /// texts say "slayt" where the English ones say "slide".
    /// </summary>
    public static string ForEachSceneInPresent =>
        IsTurkish ? "Tüm sahneler" : "All scenes";
    public static string ForEachSceneInSelectedGroup =>
        IsTurkish ? "Seçili gruptaki tüm sahneler" : "All scenes in selected group";
    public static string ActivePresent =>
        IsTurkish ? "Aktif sunum" : "Active presentation";
    public static string SelectedGroup =>
        IsTurkish ? "Seçili başlık" : "Selected title";
    public static string SelectedScene =>
        IsTurkish ? "Aktif slayt" : "Active slide";
    public static string PleaseSelectFiles =>
        IsTurkish ? "Lütfen önce dosya seçiniz" : "Please select files first";
    public static string FilterByActivePolygons =>
        IsTurkish ? "Mevcut poligonlarla filtrele" : "Filter by active polygons";
    public static string FilterBySelectedPolygons =>
        IsTurkish ? "Seçili poligonlarla filtrele" : "Filter by selected polygons";
    /// <summary>
    /// The English literal sits on its own line as the else branch of the same conditional
    /// expression. Both texts contain escaped double quotes around the option name.
    /// </summary>
    public static string NoSceneToEditSceneMap =>
        IsTurkish ? "Bir sahne aktif değilken yalnızca sunum haritası değiştirilebilir. Sunum haritası belirlemek için harita opsiyonuna sağ tıklayarak \"Varsayılan Yap\"ı seçin." :
        "Create a scene to edit scene map. Instead, to change default map of presentation, right click on your map option then click \"Set Default\".";
    public static string PathPoint =>
        IsTurkish ? "Durak / Tesis" : "Path Point";
    public static string Path =>
        IsTurkish ? "Hat" : "Path";
    public static string Polygon =>
        IsTurkish ? "Poligon" : "Polygon";
    public static string POI =>
        IsTurkish ? "Sabit Pin" : "POI";
    /// <summary>
    /// Contains &lt;b&gt; rich-text tags around the slot. string.Format(STR.GroupCountText, 12)
    /// gives "Selected title contains &lt;b&gt;12&lt;/b&gt; points.", which shows in bold only in a
    /// text component that interprets such tags.
    /// </summary>
    public static string GroupCountText =>
        IsTurkish ? "Başlık <b>{0}</b> adet nokta içeriyor." : "Selected title contains <b>{0}</b> points.";
    public static string ConvertToPOI =>
        IsTurkish ? "Sabitle" : "POI";
    public static string Process =>
        IsTurkish ? "İşlem" : "Process";
    /// <summary>
    /// The status and action labels from here to DatabaseSettings carry no slots.
    /// </summary>
    public static string WaitingConnection => IsTurkish ? "İnternet Bağlantısı Bekleniyor" : "Waiting for Internet Connection";
    public static string Enable => IsTurkish ? "Sunumda Göster" : "Enable";
    public static string Disable => IsTurkish ? "Sunumda Gizle" : "Disable";
    public static string ImportPresentation => IsTurkish ? "Sunum Yükle" : "Load Presentation";
    public static string ExportingPresentation => IsTurkish ? "Sunum Dışa Aktarılıyor" : "Exporting Presentation";
    public static string UpdatingPresent => IsTurkish ? "Sunum Güncelleniyor" : "Updating Present";
    /// <summary>
    /// The English texts of UpdateTag through FailedToUpdateTag begin with a space and the Turkish
    /// ones do not.
    /// </summary>
    public static string UpdateTag => IsTurkish ? "Grup Güncellendi" : " Update Group";
    public static string DeletedTag => IsTurkish ? "Grup Silindi. Sunumlar Ansayfaya taşındı" : " Deleted Group. Presentation move to Mainpage";
    public static string DeletedErrorTag => IsTurkish ? "Grup silinemedi .!Hata" : " Group not deleted.!Error";
    public static string IsDeleteGroup => IsTurkish ? "Grup siliniyor." : " Group deleting.";
    public static string FailedToUpdateTag => IsTurkish ? "Grup güncellennedi" : " Failed to update group";
    public static string Import => IsTurkish ? "Yükle" : "Import";
    public static string Restore => IsTurkish ? "Geri Yükle" : "Restore";
    /// <summary>
    /// One slot for the count: string.Format(STR.MediaCount, 4) gives "Medias (4)".
    /// </summary>
    public static string MediaCount => IsTurkish ? "Medyalar ({0})" : "Medias ({0})";
    public static string Medias => IsTurkish ? "Medyalar" : "Medias";
    public static string ImportingPresentation => IsTurkish ? "Sunum içe Aktarılıyor" : "Importing Presentation";
    public static string RequiresReadWritePermission => IsTurkish ? "Dosya Okuma/Yazma Yetkisi Verilmeli" : "Requires File Read/Write Permission";
    public static string RestoreDatabase => IsTurkish ? "Veritabanı Geri Yükle" : "Restore Database";
    public static string RestoringDatabase => IsTurkish ? "Veritabanı Geri Yükleniyor" : "Restoring Database";
    public static string CreateDatabaseBackup => IsTurkish ? "Veritabanı Yedekle" : "Create Database Backup";
    public static string DeleteDatabase => IsTurkish ? "Çevrimdışı Verileri Sil" : "Clear Offline Data";
    public static string Create => IsTurkish ? "Oluştur" : "Create";
    public static string SelectFolder => IsTurkish ? "Klasör Seçin" : "Select Folder";
    public static string Select => IsTurkish ? "Seç" : "Select";
    public static string Database => IsTurkish ? "Veriler" : "Data";
    public static string DatabaseSettings => IsTurkish ? "Veri Ayarları" : "Data Settings";
    /// <summary>
    /// The option name is wrapped in escaped double quotes, so it prints in quotation marks in both
    /// languages.
    /// </summary>
    public static string PermissionDenied_EditScene => IsTurkish ? "Bu sahneyi düzenleme yetkiniz bulunmamaktadır, \"Bağı Kopart\" seçeneği ile size ait bir kopya edinebilirsiniz." : "You are not allowed to edit this scene, use \"Break Connection\" option to obtain an editable version.";
    public static string PermissionDenied_EditPresent => IsTurkish ? "Bu sunumu düzenleme yetkiniz bulunmamaktadır, sunumu kendi listenize sürükleyerek düzenlenebilir bir kopya edinebilirsiniz." : "You are not allowed to edit his presentation, drag-drop presentation to your list to obtain an editable version.";
    public static string PermissionDenied_DeleteDataSource => IsTurkish ? "Veri Kaynakları silinemez." : "Data Sources cannot be deleted.";
    public static string DataSources => IsTurkish ? "Veri Kaynakları" : "Data Sources";
    public static string MarkerSources => IsTurkish ? "Gösterge Kaynakları" : "Marker Sources";
    public static string GroupingSources => IsTurkish ? "Gruplama Kaynakları" : "Grouping Sources";
    public static string TableSources => IsTurkish ? "Tablo Kaynakları" : "Datasheet Sources";
    public static string CopyingPresent => IsTurkish ? "Sunum Kopyalanıyor" : "Copying Present";
    public static string PdfCreationIsNowSupportedInWindows => IsTurkish ? "Pdf oluşturma şuan windowsda destekleniyor" : "Pdf creation is now supported in windows";
    public static string CannotUseAutoCamera => IsTurkish ? "Otomatik kamera yalnızca gösterge bulunan sahnelerde kullanılabilir" : "Auto camera requires map markers on scene";
    /// <summary>
    /// The four range messages, for dates and for numbers, are plain text. The min/max comparison
    /// they describe is not made in this class.
    /// </summary>
    public static string DateFilterRangeErrorMax => IsTurkish ? "Bitiş tarihi olarak başlangıç tarihinden daha eski bir tarih belirlenemez." : "A date older than the start date cannot be specified as the end date.";
    public static string DateFilterRangeErrorMin => IsTurkish ? "Başlangıç tarihi olarak bitiş tarihinden daha ileri bir tarih belirlenemez." : "A date newer than the end date cannot be specified as the start date.";
    public static string NumberFilterRangeErrorMax => IsTurkish ? "En yüksek değer olarak en düşük değerden daha küçük bir değer belirlenemez." : "A value smaller than minimum value cannot be specified as maximum value.";
    public static string NumberFilterRangeErrorMin => IsTurkish ? "En düşük değer olarak en yüksek değerden daha büyük bir değer belirlenemez." : "A value bigger than maximum value cannot be specified as minimum value.";
    public static string AutoCameraDisabled => IsTurkish ? "Otomatik kamera devre dışı bırakıldı" : "Auto camera disabled";
    public static string AutoPdfcreate => IsTurkish ? "Pdf otomatik ilerleyerek oluşuyor" : "Pdf is automatically progressing";
    public static string AutoPlay => IsTurkish ? "Otomatik oynatma etkin" : "Autoplay enabled";
    public static string AutoCameraEnabled => IsTurkish ? "Otomatik kamera aktifleştirildi" : "Auto camera enabled";
    /// <summary>
    /// Progress and status captions, from PleaseWait to ReadyToPlayPresents, carry no slots.
    /// </summary>
    public static string PleaseWait => IsTurkish ? "Lütfen Bekleyin" : "Please Wait";
    public static string PresentLoading => IsTurkish ? "Sunum Yükleniyor" : "Presentation is Loading";
    public static string PresentPreviewLoading => IsTurkish ? "Sunum Önizlemesi Yükleniyor" : "Loading Presentation Preview";
    public static string PackagingFiles => IsTurkish ? "Dosyalar Paketleniyor" : "Packaging Files";
    public static string UploadingFiles => IsTurkish ? "Dosyalar Sunucuya Yükleniyor" : "Uploading Files";
    public static string UploadingNow => IsTurkish ? "Şimdi Aktarılıyor" : "Uploading Now";
    public static string SavingToServer => IsTurkish ? "Sunucuya Yükleniyor" : "Uploading to Server";
    public static string UploadingPresent => IsTurkish ? "Sunum Kaydediliyor" : "Saving Presentation";
    public static string DeletingPresent => IsTurkish ? "Sunum Siliniyor" : "Deleting Presentation";
    public static string WaitingForResponse => IsTurkish ? "Sunucu Bekleniyor" : "Waiting Server Response";
    public static string InitializingContent => IsTurkish ? "İçerik Hazırlanıyor" : "Initializing Content";
    public static string ScanningMap => IsTurkish ? "Harita Taranıyor" : "Scanning Map";
    public static string CollectingMapMarkers => IsTurkish ? "Göstergeler Belirleniyor" : "Collecting Map Markers";
    public static string CalculatingTransitions => IsTurkish ? "Kamera Hareketleri Hesaplanıyor" : "Calculating Camera Transitions";
    public static string CollectingMapTiles => IsTurkish ? "Bölgeler Tespit Ediliyor" : "Collecting Map Tiles";
    public static string DownloadingMapTiles => IsTurkish ? "Bölgeler İndiriliyor" : "Downloading Map Tiles";
    public static string PresentationSetToShare => IsTurkish ? "Paylaşıma Açıldı" : "Shared";
    public static string PresentationSetToPrivate => IsTurkish ? "Paylaşıma Kapatıldı" : "Stopped Sharing";
    public static string UserQuitSuccess => IsTurkish ? "Oturum Kapatıldı" : "Logged Out";
    public static string DuplicatingPresent => IsTurkish ? "Sunum Çoğaltılıyor" : "Duplicating Presentation";
    public static string UnlinkingScenes => IsTurkish ? "Sahneler Koparılıyor" : "Unlinking Scenes";
    public static string ReadyToPlayPresents => IsTurkish ? "Oynatılabilir Sunumlar" : "Ready to Play Presents";
    public static string ConnectionFailed => IsTurkish ? "Bağlantı Başarısız" : "Connection Failed";
    /// <summary>
    /// Short button-style labels from Edit to ShowAll have no slots.
    /// </summary>
    public static string Edit => IsTurkish ? "Düzenle" : "Edit";
    public static string Play => IsTurkish ? "Oynat" : "Play";
    public static string Preview => IsTurkish ? "Önizle" : "Preview";
    public static string Error => IsTurkish ? "Hata" : "Error";
    public static string Download => IsTurkish ? "İndir" : "Download";
    public static string ShowVisiblePOI => IsTurkish ? "Sabit Pinleri Göster" : "Show POIs";
    public static string SceneFirstViewMedia => IsTurkish ? "Önce medyayı göster" : "Show media first ";
    public static string Seconds => IsTurkish ? "Saniye" : "Seconds";
    public static string ShowAll => IsTurkish ? "Hepsini Göster" : "Show All";
    /// <summary>
    /// Ends with two newlines, so text appended after it starts after a blank line:
    /// STR.ProcessSummary + "x" gives the heading, an empty line, then "x".
    /// </summary>
    public static string ProcessSummary => IsTurkish ? "İşlem Açıklaması\n\n" : "Process Description\n\n";
    public static string NoDescriptions => IsTurkish ? "Açıklama yok" : "No description";
    public static string EditDescription => IsTurkish ? "Açıklamayı Düzenle" : "Edit Description";
    public static string UntitledScene => IsTurkish ? "Adsız Sahne" : "Untitled Scene";
    public static string NoNotes => IsTurkish ? "Not yok" : "No notes";
    public static string EditNotes => IsTurkish ? "Notları Düzenle" : "Edit Notes";
    public static string ErrorOccuredWhileMapScanning => IsTurkish ? "Harita tarama esnasında bir hata oluştu." : "An error occured while map scanning";
    /// <summary>
    /// {0} is the count. The English text starts with "Max visible:", while the Turkish one reads
    /// as "show N".
    /// </summary>
    public static string ShowThisMuchCount => IsTurkish ? "{0} adet göster" : "Max visible: {0}";
    public static string PasswordOrUsernameIsIncorrect => IsTurkish ? "Kullanıcı adı veya şifre yanlış." : "Wrong password or user name";
    /// <summary>
    /// The English and Turkish texts differ in trailing dots for some labels in this block, such as
    /// DataSourcesUpdating.
    /// </summary>
    public static string Loading =>
        IsTurkish ? "Yükleniyor..." : "Loading...";
    public static string DataSourcesUpdating =>
        IsTurkish ? "Veri Kaynakları Güncelleniyor..." : "Updating Data Sources";
    public static string AddableDataSources =>
        IsTurkish ? "Eklenebilir Veri Kaynakları" : "Available Data Sources";
    public static string AddedDataSources =>
        IsTurkish ? "Ekli Veri Kaynakları" : "Used Data Sources";
    public static string Save => IsTurkish ? "Kaydet" : "Save";
    public static string None => IsTurkish ? "Yok" : "None";
    public static string Add =>
        IsTurkish ? "Ekle" : "Add";
    public static string Remove => IsTurkish ? "Çıkar" : "Remove";
    public static string AddNew => IsTurkish ? "Yeni Ekle" : "Add New";
    public static string CustomSceneCameraSet =>
        IsTurkish ? "Kamera Pozisyonu Ayarlandı" : "Camera Position Updated";
    /// <summary>
    /// Ends in "%" and has no slot, so the number is appended after the sign:
    /// STR.ProcessingPercentage + 42 gives "Loading: %42".
    /// </summary>
    public static string ProcessingPercentage =>
        IsTurkish ? "İşlem Sürüyor: %" : "Loading: %";
    /// <summary>
    /// Settings labels for camera and conversion follow, each a plain string.
    /// </summary>
    public static string MaxCameraDuration =>
        IsTurkish ? "Kamera Geçiş Süresi Sınırı" : "Max Camera Transition Duration";
    public static string CameraSpeed =>
        IsTurkish ? "Kamera Hızı" : "Camera Speed";
    public static string Copied =>
        IsTurkish ? "Kopyalandı" : "Copied";
    public static string ConvertedToPOI =>
        IsTurkish ? "Sabitlendi" : "POI Ready";
    public static string SceneName =>
        IsTurkish ? "Slayt Adı" : "Slide Name";
    public static string SceneDescription =>
        IsTurkish ? "Slayt Açıklaması" : "Slide Description";
    public static string Copy =>
        IsTurkish ? "Kopyala" : "Copy";
    public static string Processing =>
        IsTurkish ? "İşleniyor" : "Processing";
    public static string Move =>
        IsTurkish ? "Taşı" : "Move";
    public static string DragCancel =>
        IsTurkish ? "Bırak" : "Done";
    public static string Delete =>
        IsTurkish ? "Sil" : "Delete";
    public static string MarkerName =>
        IsTurkish ? "Gösterge Adı" : "Marker Name";
    public static string Marker =>
        IsTurkish ? "Gösterge" : "Marker";
    public static string Color =>
        IsTurkish ? "Renk" : "Color";
    public static string AddPicture =>
        IsTurkish ? "Resim Ekle" : "Add Picture";
    public static string SelectSceneToSeeItsProperties =>
        IsTurkish ? "Slyat özelliklerini görmek için bir slayt seçin." : "Slide Properties";
    public static string Duplicate =>
        IsTurkish ? "Çoğalt" : "Duplicate";
    public static string PressAnyKey =>
        IsTurkish ? "Bir tuşa basın" : "Press any key";
    /// <summary>
    /// The arrow-key labels are translated. Space, Return and ESC near the end of the class are not
    /// translated.
    /// </summary>
    public static string LeftArrowKey =>
        IsTurkish ? "Sol Yön Tuşu" : "Left Arrow";
    public static string RightArrowKey =>
        IsTurkish ? "Sağ Yön Tuşu" : "Right Arrow";
    public static string UpArrowKey =>
        IsTurkish ? "Üst Yön Tuşu" : "Up Arrow";
    public static string DownArrowKey =>
        IsTurkish ? "Alt Yön Tuşu" : "Down Arrow";
    public static string ReturnToDefault =>
        IsTurkish ? "Varsayılana Dön" : "Reset";
    /// <summary>
    /// Paired with EnablePolygonFill as the two states of one toggle.
    /// </summary>
    public static string DisablePolygonFill =>
           IsTurkish ? "Poligon Yüzeylerini Kapat" : "Disable Polygon Fill";
    public static string EnablePolygonFill =>
        IsTurkish ? "Poligon Yüzeylerini Aç" : "Enable Polygon Fill";
    public static string SinglePinCameraViewAltitudeString =>
        IsTurkish ? "Tek Pin Kamera Yüksekliği" : "Single Pin Camera Altitude";
    public static string FullScreen =>
        IsTurkish ? "Tam Ekran" : "Full Screen";
    public static string Record =>
        IsTurkish ? "Kayıt" : "Record";
    /// <summary>
    /// Multi-line ternary: the English branch is the second literal. Only the Turkish text mentions
    /// 25 or more slides, and nothing in this class applies that number.
    /// </summary>
    public static string AskForLinearScan =>
        IsTurkish ? "Doğrusal sunum için sadeleştirilmiş hızlı tarama (doğrusal tarama) yapmak ister misiniz? (25 ve üzeri slayta sahip sunumlar için önerilir)" :
        "Do you want to start as linear map scan which is faster and recommended for linear presentation scenarios?";
    public static string CameraRotatable =>
        IsTurkish ? "Kamera Dönme Hareketi" : "Camera Rotation Animation";
    public static string ShowImageOutlineAtGallery =>
        IsTurkish ? "Resimlerde çerçeveyi göster" : "Show border in gallery";
    public static string MediaBacgroundValue =>
        IsTurkish ? "Medyalarda arkaplan gizle" : "Hide background in media";
    public static string PresentSettings =>
        IsTurkish ? "Sunum ayarları" : "Presentation settings";
    /// <summary>
    /// LanguageOptions and LanguageChoice are separate labels. Neither one changes IsTurkish
    /// itself.
    /// </summary>
    public static string LanguageOptions =>
        IsTurkish ? "Dil Seçenekleri" : "Language options";
    /// <summary>
    /// The presentation colour labels run through PresentationHeadAndDescriptionDefaultColor. The
    /// double spaces inside the Turkish texts are part of the literals.
    /// </summary>
    public static string PresentationTitleBackgroundColor =>
        IsTurkish ? "Sunum başlık  arkaplan rengi" : "Presentation title background color";
    public static string PresentationTitleTextColor =>
        IsTurkish ? "Sunum başlık  yazı rengi" : "Presentation title textColor";
    public static string PresentationDescriptionBackgroundColor =>
        IsTurkish ? "Sunum açıklama  arkaplan rengi" : "Presentation description background color";
    public static string PresentationSceneBackgroundColor =>
        IsTurkish ? "Sunum sahne adı  arkaplan rengi" : "Presentation description background color";
    public static string PresentationSceneTextColor =>
        IsTurkish ? "Sunum sahne adı yazı  rengi" : "Presentation description background color";
    public static string PresentationDescriptionTextColor =>
        IsTurkish ? "Sunum açıklama  yazı  rengi" : "Presentation description text color";
    public static string PresentationHeadAndDescriptionDefaultColor =>
        IsTurkish ? "Renkleri varsayılan yap" : "Set colors default";
    public static string AllowMicrophoneWhileRecording =>
        IsTurkish ? "Kayıt yaperken mikrofona izin ver" : "Allow microphone while recording";
    public static string OtherSettings =>
        IsTurkish ? "Diğer Ayarlar" : "Other Settings";
    public static string SizeEffect =>
        IsTurkish ? "Dalga Efekti" : "Radian Effect";

    public static string ThisFeatureIsNotAvaibleInMobilePlatform =>
        IsTurkish ? "Bu seçenek mobil cihazlarda kullanılamıyor." : "This settings is not avaible in mobile devices.";

    public static string Notes =>
        IsTurkish ? "Notlar" : "Notes";
    public static string LanguageChoice =>
        IsTurkish ? "Dil" : "Language";
    /// <summary>
    /// Wording only; nothing here triggers a restart.
    /// </summary>
    public static string ThisOperationNeedRestartingTheApp =>
        IsTurkish ? "Bu işlemin tamamlanması için Metropolis Connect tekrar başlatılacak." : "To complete this operation, Metropolis Connect needs to restart.";
    public static string VisibleInLejant =>
        IsTurkish ? "Lejant'ta göster" : "Show on Lejant";
    public static string VisibleLinePointLeftOrRight =>
        IsTurkish ? "Hat üzerindeki durağı solda göster" : "Show point on the line on the left";
    public static string Outline =>
        IsTurkish ? "Çerçeve" : "Outline";
    public static string ExampleText =>
        IsTurkish ? "Örnek Metin" : "Example Text";
    public static string PathAnimation =>
        IsTurkish ? "Animasyon" : "Animation";

    public static string PoiAlwaysShow =>
        IsTurkish ? "Her zaman görünsün" : "Visible in everywhere";

    public static string PoiVisibilityHelpNote =>
        IsTurkish ? "Sabit pinlere eklediğiniz resimler yalnızca sabit pin isimsiz ise görünür." : "STR.PoiVisibilityHelpNote";

    public static string diffMarker =>
        IsTurkish ? "Farklı Gösterge" : "Different Marker";
    
    /// <summary>
    /// Typed object rather than string, as is diff below. Concatenation and string.Format still
    /// work, but assigning the result to a string variable needs ToString() or a cast.
    /// </summary>
    public static object Unnamed =>
        IsTurkish ? "Adsız" : "Unnamed";
    public static object diff =>
        IsTurkish ? "Farklı" : "Different";

    public static string HidePolygonOutline =>
        IsTurkish ? "Dış Çizgiyi Gösterme" : "Hide Outline";

    public static string EnterPresentName =>
        IsTurkish ? "Sunum Adı Giriniz" : "Enter Presentation Name";
    public static string MetropolisPresent =>
        IsTurkish ? " - Metropolis Sunumu" : "- Metropolis Presentation";

    public static string Properties =>
            IsTurkish ? "Özellikler" : "Properties";
    public static string Positioning =>
        IsTurkish ? "Konumlandırma" : "Position";
    public static string KeepAspect =>
        IsTurkish ? "Orantıyı Koru" : "Keep Aspect";
    public static string TextSettings =>
        IsTurkish ? "Yazı Ayarları" : "Text Settings";
    public static string Padding =>
        IsTurkish ? "Yazı İç Boşluk" : "Padding";
    public static string Down =>
        IsTurkish ? "Alt" : "Bottom";
    public static string Up =>
        IsTurkish ? "Üst" : "Top";
    public static string Left =>
        IsTurkish ? "Sol" : "Left";
    public static string Right =>
        IsTurkish ? "Sağ" : "Right";
    public static string PictureSettings =>
        IsTurkish ? "Resim Ayarları" : "Image Settings";
    /// <summary>
    /// The Turkish text contains a &lt;size=22&gt; rich-text tag around the parenthetical, and the
    /// English text has none. Like GroupCountText, it relies on a tag-aware text component.
    /// </summary>
    public static string PostProcessing =>
        IsTurkish ? "Sunum Grafik Efektleri <size=22>(Post Processing)</size>" : "Post Processing";
    public static string AdvancedSettings =>
        IsTurkish ? "Gelişmiş" : "Advanced";
    public static string Angle =>
        IsTurkish ? "Açı" : "Angle";


    //password change panel
    public static string ChangePassword =>
        IsTurkish ? "Şifre Değiştir" : "Change Password";
    /// <summary>
    /// The password-change texts carry no slots. The field that each belongs to is decided by
    /// whatever displays them.
    /// </summary>
    public static string NewPassword =>
        IsTurkish ? "Yeni Şifre" : "New Password";
    public static string ReEnterNewPassword =>
        IsTurkish ? "Yeni Şifre Tekrar" : "Confirm Password";
    public static string YourCurrentPassword =>
        IsTurkish ? "Mevcut Şifreniz" : "Current Password";
    /// <summary>
    /// Its English text equals that of ChangePassword, while the Turkish text is the shorter
    /// "Değiştir".
    /// </summary>
    public static string Change =>
        IsTurkish ? "Değiştir" : "Change Password";
    public static string PasswordChangeSuccess =>
        IsTurkish ? "Şifreniz başarıyla değiştirildi." : "Your password has been successfully changed.";
    public static string PasswordsDoesNotMatch =>
        IsTurkish ? "Girdiğiniz şifreler uyuşmuyor." : "Your new password and confirmation password do not match.";
    public static string PasswordChangeFailed =>
        IsTurkish ? "Mevcut şifrenizi yanlış girdiniz." : "Current password is incorrect";

    #endregion

    #region Dynamic Translations

    /// <summary>
    /// Formats a size with up to two decimals, dropping trailing zeros: 3.5f gives "3.5 Mb", 10f
    /// gives "10 Mb", and 0.004f gives "0 Mb". The " Mb" suffix is fixed English text whatever
    /// IsTurkish is.
    /// </summary>
    public static string GetReadableMb(float mbSize)
    {
        // The interpolated "0.##" format uses the thread's current culture, not
        // STR.CurrentCulture. Under a Turkish thread culture, 3.5f therefore prints as "3,5 Mb".
        return $"{mbSize:0.##} " + "Mb";
    }

    /// <summary>
    /// Turns a MetropolisAttribute into its display label by returning the matching
    /// language-switched property. The result follows IsTurkish at the moment of the call.
    /// </summary>
    public static string MetropolisAttributeName(MetropolisAttribute formatDefinition)
    {
        // Each case returns at once, so there is no fall-through. An enum value not listed here,
        // including any added to MetropolisAttribute later, reaches the default branch.
        switch (formatDefinition)
        {
            case MetropolisAttribute.SceneName:
                return SceneName;
            case MetropolisAttribute.SceneDescription:
                return SceneDescription;
            case MetropolisAttribute.MarkerName:
                return MarkerName;
            case MetropolisAttribute.QueryTarget:
                return QueryTarget;
            case MetropolisAttribute.SceneNote:
                return SceneNote;
            // ImageQuery maps to the private Images property, so this method is the only way to
            // reach that text from outside the class.
            case MetropolisAttribute.ImageQuery:
                return Images;
            // An unmapped attribute yields the generic Error label ("Error" or "Hata") rather than
            // throwing. Callers cannot tell that label apart from a genuine attribute name.
            default:
                return Error;

        }
    }


    #endregion

    #region Fixed Translations
    /// <summary>
    /// Private, and like Images below it is reachable only through MetropolisAttributeName.
    /// </summary>
    private static string QueryTarget => IsTurkish ? "Sorgu Hedefi" : "Query Target";
    private static string Images => IsTurkish ? "Resimler" : "Images";

    /// <summary>
    /// Settings captions for POI visibility, animation, present mode, download limit and image
    /// resolution; they have no slots.
    /// </summary>
    public static string FavoriteElementVisibilitySelectionText => IsTurkish ? "Sabit Noktaların Görünme Mesafesi" : "POI Visibility Distance";
    public static string DefaultAnimationTypeSelectionText => IsTurkish ? "Varsayılan Medya Animasyonu" : "Default Media Animation";
    public static string PresentModeSelectionText => IsTurkish ? "Sunum Modu" : "Present Mode";
    public static string ParallelDownloandLimitSettings => IsTurkish ? "Paralel Harita Karesi İndirme Limiti" : "Tile Downloand Limit";
    public static string ImageResolutionSettings => IsTurkish ? "Maksimum Resim Çözünürlüğü" : "Maximum Image Resolution";

    public static string FixedPointVisibility => IsTurkish ? "Aynı anda kaç sabit nokta gösterilsin?" : "Max Allowed Visible POI";
    public static string FixedPointEasing => IsTurkish ? "Sabit noktalar nasıl oluşsunlar? (Animasyon)" : "POI Spawn Type (Animation)";
    /// <summary>
    /// Only the Turkish captions here state the unit "(sn)". The English captions give no unit.
    /// </summary>
    public static string FixedPointTime => IsTurkish ? "Sabit Pin Değişim Süresi (sn)" : "POI Change Duration";
    public static string SceneChangeDuration => IsTurkish ? "Sahne Değişim Süresi (sn)" : "Scene Change Duration";

    /// <summary>
    /// The AskUserIfWants… texts form confirmation-dialog questions. Two of them take a count in
    /// {0}: AskUserIfWantsToRemoveThisAmounthOfGroup and AskUserIfWantsToRemoveThisAmountOfMarker.
    /// </summary>
    public static string AskUserIfWantsToReTryWebConnection => IsTurkish ? "Sunucuya erişilemiyor. Tekrar denemek ister misiniz?" : "Cannot connect to server. Do you want to try again?";
    public static string AskUserIfWantsToClearKeyboardSettings => IsTurkish ? "Varsayılan ayarlara geri dönmek istediğinize emin misiniz?" : "Restore default settings?";
    public static string AskUserIfWantsToRemoveAMedia => IsTurkish ? "Bu medyayı silmek istediğinize emin misiniz?" : "Delete media?";
    /// <summary>
    /// For example, string.Format(STR.AskUserIfWantsToRemoveThisAmounthOfGroup, 2) gives "Remove
    /// all 2 titles?".
    /// </summary>
    public static string AskUserIfWantsToRemoveThisAmounthOfGroup => IsTurkish ? "{0} adet başlığı silmek istediğinize emin misiniz?" : "Remove all {0} titles?";
    public static string AskUserIfWantsToQuitUser => IsTurkish ? "Oturumu kapatmak istediğinize emin misiniz?" : "Are you sure you want to sign out? ";
    public static string AskUserIfWantsToQuitApplication => IsTurkish ? "Metropolis Connect'i kapatmak istediğinize emin misiniz?" : "Are you sure you want to quit Metropolis Connect?";
    public static string AskUserIfWantsToRemoveThisAmountOfMarker => IsTurkish ? "{0} adet göstergeyi silmek istediğinize emin misiniz?" : "Do you want to remove all {0} markers?";

    public static string LANVETIAHistory => IsTurkish ? "Geçmiş" : "History";

    public static string AddShape => IsTurkish ? "Şekile Dönüştür" : "Convert To Shape";
    public static string AddImage => IsTurkish ? "Fotografa Dönüştür" : "Convert To Image";

    /// <summary>
    /// Same texts as Size earlier in the class, and WindowAngle likewise matches Angle. Each is an
    /// independent property.
    /// </summary>
    public static string WindowSize => IsTurkish ? "Boyut" : "Size";
    public static string ZOrder => IsTurkish ? "Z-Sıralama" : "Z-Order";
    public static string FontSize => IsTurkish ? "Yazı Boyutu" : "Font Size";

    public static string ShowAsText => IsTurkish ? "Yazıya Dönüştür" : "Convert To Text";
    public static string WindowAngle => IsTurkish ? "Açı" : "Angle";
    public static string CantAddImageToMoreThanOneSelection => IsTurkish ? "Çoklu seçim yaparak resim yükleyemezsiniz." : "Multi-Select picture adding is not allowed";

    public static string MediaSettings => IsTurkish ? "Medya Ayarları" : "Media Settings";
    public static string FixedPointSettings => IsTurkish ? "Sabit Nokta Ayarları" : "POI Settings";
    public static string GeneralSettings => IsTurkish ? "Genel Ayarlar" : "Settings";

    public static string ShowAsDynamic => IsTurkish ? "Hareketli göster" : "Show Animated";
    public static string Delay => IsTurkish ? "Gecikme(s)" : "Delay(s)";

    public static string SceneAnimations => IsTurkish ? "Slayt Animasyonları" : "Slide Animations";
    /// <summary>
    /// A single explanatory sentence with no slot, shown as plain text.
    /// </summary>
    public static string SceneAnimationInfoText => IsTurkish ? "Slayt animasyonları kamera hareketini tamamlandıktan sonra başlar. Slayt değiştiği zaman sona erer." : "Slide animations starts when camera movement completed, ends when slide changed.";

    public static string YouCantChangeThis => IsTurkish ? "Bu özelliği değiştirebilmek için sahne bağını kopartmanız gerekiyor" : "You can only edit your own scenes.";

    public static string Speed => IsTurkish ? "Hız" : "Speed";

    /// <summary>
    /// Same texts as DataSources in the Translations region; the two are kept as separate
    /// properties.
    /// </summary>
    public static string DataSourcesTitle => IsTurkish ? "Veri Kaynakları" : "Data Sources";
    public static string Cloud => IsTurkish ? "Bulut" : "Cloud";
    public static string ValueAlreadyExist => IsTurkish ? "Bu değer zaten mevcut" : "Added value already exist";
    public static string Filters => IsTurkish ? "Filtreler" : "Filters";
    /// <summary>
    /// The filter labels through MatchCase carry no slots. BeginDate/EndDate and Beginning/Ending
    /// are separate pairs with different wording.
    /// </summary>
    public static string BeginDate => IsTurkish ? "Başlangıç Tarihi" : "Start Date";
    public static string DateFilter => IsTurkish ? "Tarihsel Filtre" : "Date Filter";
    public static string NumericFilter => IsTurkish ? "Sayısal Filtre" : "Numeric Filter";
    public static string TextFilter => IsTurkish ? "İçerik Filtresi" : "Literal Filter";
    public static string EndDate => IsTurkish ? "Bitiş Tarihi" : "End Date";
    public static string Ending => IsTurkish ? "Bitiş" : "To";
    public static string Beginning => IsTurkish ? "Başlangıç" : "From";
    public static string Highest => IsTurkish ? "En yüksek" : "Max";
    public static string Lowest => IsTurkish ? "En düşük" : "Min";
    public static string IfContainsAny => IsTurkish ? "Birini İçeriyorsa" : "If Contains Any";
    public static string IfContainsAll => IsTurkish ? "Tümünü İçeriyorsa" : "If Contains All";
    public static string MatchCase => IsTurkish ? "Harfe Duyarlı" : "Match Case";
    public static string AreYouSureYouWantToRemoveThisDataSourceQuestion => IsTurkish ? "Bu veri kaynağını kaldırmak istediğinize emin misiniz? Uyguladığınız filtre işlemleri silinecek." : "Are you sure you want to remove this data source? The filter operations you applied will be deleted.";

    /// <summary>
    /// The presentation card labels run through IntroVideo. Logo has the same text in both
    /// languages.
    /// </summary>
    public static string PresentationSettings => IsTurkish ? "Sunum Ayarları" : "Present Settings";
    public static string CardSettings => IsTurkish ? "Kartvizit" : "Card";
    public static string CompanyName => IsTurkish ? "Kurum Adı" : "Company";
    public static string Presenter => IsTurkish ? "Sunan" : "Presenter Name";
    public static string PresenterLabel => IsTurkish ? "Ünvan" : "Presenter Title";
    public static string Logo => IsTurkish ? "Logo" : "Logo";
    public static string Presentation => IsTurkish ? "Sunum" : "Present";
    public static string IntroVideo => IsTurkish ? "Intro Videosu" : "Intro Video";

    public static string SceneColor => IsTurkish ? "Slayt Rengi" : "Slide Color";

    public static string ShowPresentationCard => IsTurkish ? "Kartviziti Göster" : "Show Card";
    public static string NoDataSources => IsTurkish ? "Veri kaynağı yok." : "NOT TRANLASTED";
    public static string NoDataSourceAdded => IsTurkish ? "Veri kaynağı eklenmedi." : "NOT TRANSLATED";


    public static string ConnectionProblem => IsTurkish ? "Bu işlem için internet bağlantısı ve aktif bir kullanıcı oturumu gerekir." : "Cannot connect to server.";
    public static string ConnectionWarning => IsTurkish ? "Sunucuya bağlanılamıyor." : "Cannot connect to server.";
    /// <summary>
    /// Internal rather than public, so it is visible only within this assembly.
    /// </summary>
    internal static string TextAlignment => IsTurkish ? "Hiza" : "Alignment";
    public static string NoFilesSelected => IsTurkish ? "Giriş Yapılıyor" : "Signing In";
    public static string AskUserIfWantsToSetStartCamera => IsTurkish ? "Başlangıç kamera pozisyonunu değiştirmek istediğinize emin misiniz?" : "NOT TRANSLATED";
    public static string AskUserIfWantsToConvertThisPinToPOI =>
        IsTurkish ? "Seçili göstergeleri sabit pine dönüştürmek istediğinize emin misiniz? Bu işlem pinin isminin ve diğer özelliklerinin yitirilmesine sebep olacak." :
        "NOT TRANSLATED";
    /// <summary>
    /// Has no IsTurkish check, so it returns the same Turkish sentence whatever language is
    /// selected.
    /// </summary>
    public static string AskUserIfWantsToQuitWithoutSavingOrNotSaving =>
        "Yaptığınız değişiklikler kayıt edilmedi, şimdi çıkarsanız değişiklikleriniz kaydedilmeyecek. Kaydetmek ister misiniz?";
    public static string AskUserIfWantsToQuitWithoutSaving =>
        IsTurkish ? "Tüm değişikliklerinizi kaybedeceksiniz, iptal etmek istediğinize emin misiniz?" : "";
    public static string GetEditablePresentFailed =>
        IsTurkish ? "Sunum okunamadı" : "Download Presentation Failed!";
    /// <summary>
    /// Both branches return "Pin", so its output never varies, unlike Pin_ earlier.
    /// </summary>
    public static string Pin => IsTurkish ? "Pin" : "Pin";
    /// <summary>
    /// Space, Return and ESC are key names returned without any language check.
    /// </summary>
    public static string Space => " ";
    public static string Return => "Enter";
    public static string ESC => "ESC";
    /// <summary>
    /// The Scene… members return fixed identifiers with no language switch. Any code that compares
    /// against these texts, or loads something by them, depends on the exact spelling.
    /// </summary>
    public static string ScenePresenter => "Presenter";
    public static string SceneLogin => "Login";
    /// <summary>
    /// Chooses the mobile variant from Static.IsMobile at each read, so the result can differ per
    /// platform but not per language.
    /// </summary>
    public static string SceneHome => Static.IsMobile ? "Home_Mobile" : "Home";
    public static string SceneEditor => "Editor";
    /// <summary>
    /// A fixed placeholder of three dashes, returned unchanged in both languages.
    /// </summary>
    public static string WebBindedTextPlaceholder => "---";
    #endregion

    #region Config Related
    /// <summary>
    /// The single switch behind every translated property. It calls Tools.GetInitConfig() on each
    /// read with no caching or null handling here. A change to that config's IsTurkish is therefore
    /// seen by the next property read.
    /// </summary>
    public static bool IsTurkish => Tools.GetInitConfig().IsTurkish;
    /// <summary>
    /// Builds a new CultureInfo on each read: "tr-TR" when IsTurkish is set, otherwise "en-US". It
    /// is not assigned to the thread, so it only applies where passed explicitly:
    /// 1.5.ToString(STR.CurrentCulture) gives "1,5" in Turkish and "1.5" in English.
    /// </summary>
    public static CultureInfo CurrentCulture => CultureInfo.CreateSpecificCulture(IsTurkish ? "tr-TR" : "en-US");
    #endregion


}
