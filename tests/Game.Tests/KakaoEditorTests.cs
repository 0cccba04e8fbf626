/*
 * Renders three editor templates with TransformText from fields set by hand and checks the text:
 * the manifest permissions from a platform list, package name and custom permissions, the
 * configuration list from config fields, and the values array from a permission list. The manifest
 * is rendered again, and again after changing platforms, so rendering must read the fields each
 * time and keep no output from earlier calls.
 */
using System.Collections.Generic;
using Kakaogame.SDK.Editor;
using Xunit;

// The Kakao SDK's editor code (src/Kakaogame/SDK/Editor), which the Unity editor runs to write the
// Android build's files: the manifest's permissions, the SDK's configuration and its values.
public class KakaoEditorTests
{
    [Fact]
    public void EditorTemplatesWriteTheAndroidFilesFromTheirInput()
    {
        // packageName is spliced into the push permission's name, giving
        // com.example.board.permission.C2D_MESSAGE as checked below.
        Permissions permissions = new Permissions { platforms = "push,kakao", packageName = "com.example.board", permissions = new List<string> { "CAMERA" } };
        string manifest = permissions.TransformText();
        ValrinorConfigurationAndroid configuration = new ValrinorConfigurationAndroid();
        configuration.config.appId = "104"; configuration.config.appSecret = "s3"; configuration.config.appVersion = "1.2.0";
        configuration.config.market = "googlePlay"; configuration.config.debugLevel = "verbose"; configuration.config.serverType = "QA";
        ValrinorValues values = new ValrinorValues { permissions = new List<string> { "CAMERA", "RECORD_AUDIO" } };

        Assert.Contains("<uses-permission android:name=\"android.permission.INTERNET\" />", manifest);
        // This block is matched with its exact newlines and tabs, so a whitespace change in the
        // template fails here.
        Assert.Contains("<permission\n\tandroid:name=\"com.example.board.permission.C2D_MESSAGE\"\n\tandroid:protectionLevel=\"signature\" />\n"
            + "<uses-permission android:name=\"com.example.board.permission.C2D_MESSAGE\" />", manifest);
        Assert.Contains("android.permission.READ_EXTERNAL_STORAGE", manifest);
        Assert.DoesNotContain("Permission(Google)", manifest);
        // The custom permissions go with the reachkakao platform only.
        Assert.DoesNotContain("android.permission.CAMERA", manifest);
        // A second render must give identical text.
        Assert.Equal(manifest, permissions.TransformText());
        permissions.platforms = "reachkakao";
        Assert.Contains("<!-- KakaoGameSDK Permission(Custom) Start -->\n<uses-permission android:name=\"android.permission.CAMERA\" />\n", permissions.TransformText());
        // Expected verbatim: keys in field order, serverType indented by a tab and the others by
        // four spaces, no trailing newline.
        Assert.Equal("\n<configuartion-list>\n    <configuration key=\"appId\" value=\"104\" />\n    <configuration key=\"appSecret\" value=\"s3\" />\n"
            + "    <configuration key=\"appVersion\" value=\"1.2.0\" />\n    <configuration key=\"market\" value=\"googlePlay\" />\n"
            + "    <configuration key=\"debugLevel\" value=\"verbose\" />\n\t<configuration key=\"serverType\" value=\"QA\" />\n</configuartion-list>",
            configuration.TransformText());
        // This template writes CRLF line endings, and each entry gets the android.permission.
        // prefix, in list order.
        Assert.Equal("\r\n<resources>\r\n<string-array name=\"kakao_game_sdk_android_permissions\">\r\n<!-- KakaoGameSDK UserDefinedPermissions -->\r\n"
            + "<item>android.permission.CAMERA</item>\r\n<item>android.permission.RECORD_AUDIO</item>\r\n"
            + "<!-- /KakaoGameSDK UserDefinedPermissions -->\r\n</string-array>\r\n</resources>", values.TransformText());
    }
}
