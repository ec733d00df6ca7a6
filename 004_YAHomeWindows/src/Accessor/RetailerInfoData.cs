using System.Xml.Serialization;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// カート設定の定義
    /// </summary>
    public class CartSettings
    {
        /// <summary>
        /// BaseUrl
        /// </summary>
        [XmlElement("BaseUrl")]
        public string BaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// SiteId
        /// </summary>
        [XmlElement("SiteId")]
        public string SiteId { get; set; } = string.Empty;

        /// <summary>
        /// RetailerPath
        /// </summary>
        [XmlElement("RetailerPath")]
        public string RetailerPath { get; set; } = string.Empty;

        /// <summary>
        /// LoginParam
        /// </summary>
        [XmlElement("LoginParam")]
        public string LoginParam { get; set; } = string.Empty;

        /// <summary>
        /// BasicAuth
        /// </summary>
        [XmlElement("BasicAuth")]
        public BasicAuth BasicAuth { get; set; } = new BasicAuth();
    }

    /// <summary>
    /// アカウント登録設定の定義
    /// </summary>
    public class AccountRegisterSettings
    {
        /// <summary>
        /// BaseUrl
        /// </summary>
        [XmlElement("BaseUrl")]
        public string BaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// SiteId
        /// </summary>
        [XmlElement("SiteId")]
        public string SiteId { get; set; } = string.Empty;
    }

    /// <summary>
    /// Basic認証設定の定義
    /// </summary>
    public class BasicAuth
    {
        /// <summary>
        /// UserName
        /// </summary>
        [XmlElement("UserName")]
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// Password
        /// </summary>
        [XmlElement("Password")]
        public string Password { get; set; } = string.Empty;
    }

    /// <summary>
    /// インストーラー設定の定義
    /// </summary>
    public class InstallerSettings
    {
        /// <summary>
        /// Suffix
        /// </summary>
        [XmlElement("Suffix")]
        public string Suffix { get; set; } = string.Empty;
    }

    /// <summary>
    /// 環境ごとのリテーラー固有情報
    /// </summary>
    public class RetailerUniqueInfo
    {
        /// <summary>
        /// カート設定
        /// </summary>
        [XmlElement("CartSettings")]
        public CartSettings CartSettings { get; set; } = new CartSettings();

        /// <summary>
        /// アカウント登録設定
        /// </summary>
        [XmlElement("AccountRegisterSettings")]
        public AccountRegisterSettings AccountRegisterSettings { get; set; } = new AccountRegisterSettings();

        /// <summary>
        /// インストーラー設定
        /// </summary>
        [XmlElement("InstallerSettings")]
        public InstallerSettings InstallerSettings { get; set; } = new InstallerSettings();

        /// <summary>
        /// RemoteConfig設定
        /// </summary>
        [XmlElement("RemoteConfigSettings")]
        public RemoteConfigConnectionSettings RemoteConfigSettings { get; set; } = new RemoteConfigConnectionSettings();
    }

    /// <summary>
    /// リテーラー情報
    /// </summary>
    [XmlRoot("RetailerInformations")]
    public class RetailerInfoData
    {
        /// <summary>
        /// Id
        /// </summary>
        [XmlElement("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [XmlElement("Name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Country
        /// </summary>
        [XmlElement("Country")]
        public string Country { get; set; } = string.Empty;

        /// <summary>
        /// Language
        /// </summary>
        [XmlElement("Language")]
        public string Language { get; set; } = string.Empty;

        /// <summary>
        /// LocalDisplay
        /// </summary>
        [XmlElement("LocalDisplay")]
        public string LocalDisplay { get; set; } = string.Empty;

        /// <summary>
        /// AppTitle
        /// </summary>
        [XmlElement("AppTitle")]
        public string AppTitle { get; set; } = string.Empty;

        /// <summary>
        /// InstallerNameFormat
        /// </summary>
        [XmlElement("InstallerNameFormat")]
        public string InstallerNameFormat { get; set; } = string.Empty;

        /// <summary>
        /// CorporateColor
        /// </summary>
        [XmlElement("CorporateColor")]
        public string CorporateColor { get; set; } = string.Empty;

        /// <summary>
        /// 開発環境
        /// </summary>
        [XmlElement("Develop")]
        public RetailerUniqueInfo Develop { get; set; } = new RetailerUniqueInfo();

        /// <summary>
        /// ステージング環境
        /// </summary>
        [XmlElement("Staging")]
        public RetailerUniqueInfo Staging { get; set; } = new RetailerUniqueInfo();

        /// <summary>
        /// 本番環境
        /// </summary>
        [XmlElement("Production")]
        public RetailerUniqueInfo Production { get; set; } = new RetailerUniqueInfo();
    }
}
