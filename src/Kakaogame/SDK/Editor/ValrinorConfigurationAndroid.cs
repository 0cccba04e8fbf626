namespace Kakaogame.SDK.Editor
{
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Class to produce the template output
    /// </summary>
    public class ValrinorConfigurationAndroid : ValrinorConfigurationAndroidBase
    {
        public ValrinorConfigurationAndroid()
        {
            this.config = new ValrinorConfigurationBase();
        }

        public ValrinorConfigurationBase config { get; set; }

        /// <summary>
        /// Create the template output
        /// </summary>
        public virtual string TransformText()
        {
            this.GenerationEnvironment = null;
			this.Write("\n<configuartion-list>\n    <configuration key=\"appId\" value=\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(config.appId));
			this.Write("\" />\n    <configuration key=\"appSecret\" value=\"");
			this.Write(this.ToStringHelper.ToStringWithCulture(config.appSecret));
			this.Write("\" />\n    <configuration key=\"appVersion\" value=\"");
			this.Write(this.ToStringHelper.ToStringWithCulture(config.appVersion));
			this.Write("\" />\n    <configuration key=\"market\" value=\"");
			this.Write(this.ToStringHelper.ToStringWithCulture(config.market));
			this.Write("\" />\n    <configuration key=\"debugLevel\" value=\"");
			this.Write(this.ToStringHelper.ToStringWithCulture(config.debugLevel));
			this.Write("\" />\n\t<configuration key=\"serverType\" value=\"");
			this.Write(this.ToStringHelper.ToStringWithCulture(config.serverType)); 
			this.Write("\" />\n</configuartion-list>");
			return this.GenerationEnvironment.ToString();
        }

        public virtual void Initialize()
        {
        }
    }

    /// <summary>
    /// Class to produce the template output
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "14.0.0.0")]
    public class ValrinorValues : ValrinorValuesBase
    {

        /// <summary>
        /// Create the template output
        /// </summary>
        public virtual string TransformText()
        {
            this.Write("\r\n<resources>\r\n<string-array name=\"kakao_game_sdk_android_permissions\">\r\n<!-- KakaoGameSDK" +
                    " UserDefinedPermissions -->\r\n");
            foreach (string permission in permissions) {
                this.Write("<item>android.permission.");
                this.Write(this.ToStringHelper.ToStringWithCulture(permission));
                this.Write("</item>\r\n");
            }
            this.Write("<!-- /KakaoGameSDK UserDefinedPermissions -->\r\n</string-array>\r\n</resources>");
            return this.GenerationEnvironment.ToString();
        }

        public System.Collections.Generic.List<string> permissions { get; set; }
    }

    public class ManifestForKakao {
        public string clientId { get; set; }
    }
}
