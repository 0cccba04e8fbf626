namespace Kakaogame.SDK.Editor {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    /// <summary>
    /// Builds the AndroidManifest permission fragment from platforms and packageName. Platforms are
    /// matched by substring, so a value containing "reachkakao" also passes the "kakao" check.
    /// </summary>
    public class Permissions : PermissionsBase {
        private string platformsField;
        private string packageNameField;
        private System.Collections.Generic.List<string> permissionsField;
        
        public Permissions() {
        }
        
        public virtual string TransformText() {
            // Setting the builder to null makes the lazy getter start a fresh one, so calling
            // TransformText again does not append to the earlier output.
            this.GenerationEnvironment = null;
            this.Write("\n<!-- KakaoGameSDK Permission(Common) Start -->\n<uses-permission android:name=\"andr" +
                    "oid.permission.INTERNET\" />\n<uses-permission android:name=\"android.permission.ACCE" +
                    "SS_NETWORK_STATE\" />\n<uses-permission android:name=\"com.android.launcher.permi" +
                    "ssion.INSTALL_SHORTCUT\" />\n<!-- KakaoGameSDK Permission(Common) End -->\n\n"); 
            // Platforms must be set before this call: a null value throws here. The common block
            // above is always written, whatever the platforms.
            if (platforms.Contains("push")) {
                this.Write("<!-- KakaoGameSDK Permission(Push) Start -->\n<uses-permission android:name=\"a" +
                        "ndroid.permission.USE_CREDENTIALS\" />\n<uses-permission android:name=\"android." +
                        "permission.WAKE_LOCK\" />\n<uses-permission android:name=\"android.permission.VI" +
                        "BRATE\" />\n<uses-permission android:name=\"com.google.android.c2dm.permission.R" +
                        "ECEIVE\" />\n<permission\n\tandroid:name=\""); 
                // PackageName must be non-null, because ToStringWithCulture throws on null. The
                // same name is written twice and must match, once in the declared signature
                // permission and once in the uses-permission that requests it.
                this.Write(this.ToStringHelper.ToStringWithCulture(packageName));
                this.Write(".permission.C2D_MESSAGE\"\n\tandroid:protectionLevel=\"signature\" />\n<uses-permis" +
                        "sion android:name=\""); 
                this.Write(this.ToStringHelper.ToStringWithCulture(packageName));
                this.Write(".permission.C2D_MESSAGE\" />\n<!-- KakaoGameSDK Permission(Push) End -->\n"); 
            }
            this.Write("\n");
            if (platforms.Contains("google")) {
                // USE_CREDENTIALS also appears in the push block, so choosing both push and google
                // writes it twice.
                this.Write("<!-- KakaoGameSDK Permission(Google) Start -->\n<uses-permission android:name=\"a" +
                        "ndroid.permission.USE_CREDENTIALS\" />\n<!-- KakaoGameSDK Permission(Google) End" +
                        " -->\n"); 
            }
            this.Write("\n");
            if (platforms.Contains("kakao")) {
                this.Write("<!-- KakaoGameSDK Permission(Kakao) Start -->\n<uses-permission android:name=\"a" +
                        "ndroid.permission.WRITE_EXTERNAL_STORAGE\" />\n<uses-permission android:name=\"an" +
                        "droid.permission.READ_EXTERNAL_STORAGE\" />\n<!-- KakaoGameSDK Permission(Kakao) E" +
                        "nd -->\n"); 
            }
            this.Write("\n");
            if (platforms.Contains("reachkakao")) {
                this.Write("<!-- KakaoGameSDK Permission(Reachkakao) Start -->\n<uses-permission android:name" +
                        "=\"android.permission.RECEIVE_SMS\" />\n<uses-feature android:name=\"android.hardware" +
                        ".telephony\" android:required=\"false\"/>\n<!-- KakaoGameSDK Permission(Reachkakao) " +
                        "End -->\n\n<!-- KakaoGameSDK Permission(Custom) Start -->\n" );
                // Custom entries are written only when "reachkakao" is selected. Each entry is a
                // bare suffix: "CAMERA" becomes android.permission.CAMERA. A null list or a null
                // entry throws.
                foreach (string permission in permissions) {
                    this.Write("<uses-permission android:name=\"android.permission.");
                    this.Write(this.ToStringHelper.ToStringWithCulture(permission));
                    this.Write("\" />\n");
                }
                this.Write("<!-- KakaoGameSDK Permission(Custom) End -->\n\n" );
            }
            return this.GenerationEnvironment.ToString();
        }
        
        public virtual void Initialize() {
        }
        
        public string platforms {
            get {
                return this.platformsField;
            }
            set {
                this.platformsField = value;
            }
        }
        
        public string packageName {
            get {
                return this.packageNameField;
            }
            set {
                this.packageNameField = value;
            }
        }
        
        public System.Collections.Generic.List<string> permissions {
            get {
                return this.permissionsField;
            }
            set {
                this.permissionsField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds the output buffer, the indent stack, the error list and the culture-invariant
    /// formatter used by the Permissions template.
    /// </summary>
    public class PermissionsBase {
        private global::System.Text.StringBuilder generationEnvironmentField;
        private global::System.CodeDom.Compiler.CompilerErrorCollection errorsField;
        private global::System.Collections.Generic.List<int> indentLengthsField;
        private string currentIndentField = "";
        private global::System.Collections.Generic.IDictionary<string, object> sessionField;
        private PermissionsBase.ToStringInstanceHelper _toStringHelperField = new PermissionsBase.ToStringInstanceHelper();
        /// <summary>
        /// The string builder that generation-time code is using to assemble generated output
        /// </summary>
        public System.Text.StringBuilder GenerationEnvironment {
            get {
                if ((this.generationEnvironmentField == null)) {
                    this.generationEnvironmentField = new global::System.Text.StringBuilder();
                }
                return this.generationEnvironmentField;
            }
            set {
                this.generationEnvironmentField = value;
            }
        }
        /// <summary>
        /// The error collection for the generation process
        /// </summary>
        protected System.CodeDom.Compiler.CompilerErrorCollection Errors {
            get {
                if ((this.errorsField == null)) {
                    this.errorsField = new global::System.CodeDom.Compiler.CompilerErrorCollection();
                }
                return this.errorsField;
            }
        }
        /// <summary>
        /// A list of the lengths of each indent that was added with PushIndent
        /// </summary>
        private System.Collections.Generic.List<int> indentLengths {
            get {
                if ((this.indentLengthsField == null)) {
                    this.indentLengthsField = new global::System.Collections.Generic.List<int>();
                }
                return this.indentLengthsField;
            }
        }
        /// <summary>
        /// Gets the current indent we use when adding lines to the output
        /// </summary>
        public string CurrentIndent {
            get {
                return this.currentIndentField;
            }
        }
        /// <summary>
        /// Current transformation session
        /// </summary>
        public virtual System.Collections.Generic.IDictionary<string, object> Session {
            get {
                return this.sessionField;
            }
            set {
                this.sessionField = value;
            }
        }
        /// <summary>
        /// Gets an object that has a ToString() method to print out the current 'this' value
        /// </summary>
        public ToStringInstanceHelper ToStringHelper {
            get {
                return this._toStringHelperField;
            }
        }
        /// <summary>
        /// Add a new error to the Errors collection
        /// </summary>
        public void Error(string message) {
            CompilerError compilerError = new global::System.CodeDom.Compiler.CompilerError();
            this.Errors.Add(compilerError);
        }
        /// <summary>
        /// Add a new warning to the Errors collection
        /// </summary>
        public void Warning(string message) {
            CompilerError compilerError = new global::System.CodeDom.Compiler.CompilerError();
            compilerError.IsWarning = true;
            this.Errors.Add(compilerError);
        }
        /// <summary>
        /// Returns the current indent that was added so it can be removed later
        /// </summary>
        public string PopIndent() {
            // Popping with nothing pushed is a no-op and returns an empty string.
            if ((this.indentLengths.Count == 0)) {
                return "";
            }
            // Only the most recent push is removed. For example, after pushing "  " and then "\t",
            // the indent is 3 characters long with a last length of 1. The cut then falls at 2,
            // "\t" is returned and "  " is left.
            int num = (this.currentIndentField.Length - this.indentLengths[(this.indentLengths.Count - 1)]);
            this.indentLengths.RemoveAt((this.indentLengths.Count - 1));
            string result = this.currentIndentField.Substring(num);
            this.currentIndentField = this.currentIndentField.Substring(0, num);
            return result;
        }
        /// <summary>
        /// Add a value to the current indent level
        /// </summary>
        public void PushIndent(string indent) {
            // The indent string and the lengths list grow together. PopIndent relies on that to
            // strip exactly the last piece.
            this.currentIndentField = (this.currentIndentField + indent);
            this.indentLengths.Add(indent.Length);
        }
        /// <summary>
        /// Removes any indentation
        /// </summary>
        public void ClearIndent() {
            this.currentIndentField = string.Empty;
            this.indentLengths.Clear();
        }
        /// <summary>
        /// Write never adds the current indent; only WriteLine does. Because TransformText uses
        /// Write alone, indentation has no effect on this output.
        /// </summary>
        public void Write(string textToAppend) {
            this.GenerationEnvironment.Append(textToAppend);
        }
        /// <summary>
        /// The text goes through AppendFormat, so any literal braces in it must be doubled.
        /// </summary>
        public void Write(string format, params object[] args) {
            this.GenerationEnvironment.AppendFormat(format, args);
        }
        public void WriteLine(string textToAppend) {
            this.GenerationEnvironment.Append(this.currentIndentField);
            this.GenerationEnvironment.AppendLine(textToAppend);
        }
        public void WriteLine(string format, params object[] args) {
            this.GenerationEnvironment.Append(this.currentIndentField);
            this.GenerationEnvironment.AppendFormat(format, args);
            this.GenerationEnvironment.AppendLine();
        }
        /// <summary>
        /// Utility class to produce culture-oriented representation of an object as a string.
        /// </summary>
        public class ToStringInstanceHelper {
            /// <summary>
            /// The default is the invariant culture, so formatted values come out the same on every
            /// machine locale.
            /// </summary>
            private System.IFormatProvider formatProviderField = global::System.Globalization.CultureInfo.InvariantCulture;
            /// <summary>
            /// Gets or sets format provider to be used by ToStringWithCulture method.
            /// </summary>
            public System.IFormatProvider FormatProvider {
                get {
                    return this.formatProviderField ;
                }
                set {
                    // A null assignment is ignored and the previous provider is kept.
                    if ((value != null)) {
                        this.formatProviderField  = value;
                    }
                }
            }
            /// <summary>
            /// This is called from the compile/run appdomain to convert objects within an expression block to a string
            /// </summary>
            public string ToStringWithCulture(object objectToConvert) {
                if ((objectToConvert == null)) {
                    throw new global::System.ArgumentNullException("objectToConvert");
                }
                System.Type t = objectToConvert.GetType();
                System.Type convertibleType = typeof(System.IConvertible);
                // Strings and numeric types are IConvertible and are formatted with the provider.
                // A string comes back unchanged.
                if (convertibleType.IsAssignableFrom(t)) {
                    return ((System.IConvertible)(objectToConvert)).ToString(this.formatProviderField);
                }
                // Other types use a ToString(IConvertible) overload when they declare one, and
                // otherwise plain ToString().
                System.Reflection.MethodInfo methInfo = t.GetMethod("ToString", new System.Type[] {
                        convertibleType});
                if ((methInfo != null)) {
                    return ((string)(methInfo.Invoke(objectToConvert, new object[] {
                                this.formatProviderField})));
                }
                return objectToConvert.ToString();
            }
        }
    }
}
