namespace Kakaogame.SDK.Editor
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Base class for this transformation
    /// </summary>
    public class ValrinorConfigurationAndroidBase
    {
        /// <summary>
        /// Output machinery for ValrinorConfigurationAndroid: a text buffer, an indent stack, errors
        /// and invariant-culture formatting.
        /// </summary>
        private global::System.Text.StringBuilder generationEnvironmentField;

        private global::System.CodeDom.Compiler.CompilerErrorCollection errorsField;

        private global::System.Collections.Generic.List<int> indentLengthsField;

        private string currentIndentField = "";

        private global::System.Collections.Generic.IDictionary<string, object> sessionField;

        private ValrinorConfigurationAndroidBase.ToStringInstanceHelper _toStringHelperField = new ValrinorConfigurationAndroidBase.ToStringInstanceHelper();

        /// <summary>
        /// The string builder that generation-time code is using to assemble generated output
        /// </summary>
        public System.Text.StringBuilder GenerationEnvironment
        {
            get
            {
                // The builder is created on first use. Assigning null resets it, so the next write
                // starts empty output.
                if ((this.generationEnvironmentField == null))
                {
                    this.generationEnvironmentField = new global::System.Text.StringBuilder();
                }
                return this.generationEnvironmentField;
            }
            set
            {
                this.generationEnvironmentField = value;
            }
        }

        /// <summary>
        /// The error collection for the generation process
        /// </summary>
        protected System.CodeDom.Compiler.CompilerErrorCollection Errors
        {
            get
            {
                if ((this.errorsField == null))
                {
                    this.errorsField = new global::System.CodeDom.Compiler.CompilerErrorCollection();
                }
                return this.errorsField;
            }
        }

        /// <summary>
        /// A list of the lengths of each indent that was added with PushIndent
        /// </summary>
        private System.Collections.Generic.List<int> indentLengths
        {
            get
            {
                if ((this.indentLengthsField == null))
                {
                    this.indentLengthsField = new global::System.Collections.Generic.List<int>();
                }
                return this.indentLengthsField;
            }
        }

        /// <summary>
        /// Gets the current indent we use when adding lines to the output
        /// </summary>
        public string CurrentIndent
        {
            get
            {
                return this.currentIndentField;
            }
        }

        /// <summary>
        /// Current transformation session
        /// </summary>
        public virtual System.Collections.Generic.IDictionary<string, object> Session
        {
            get
            {
                return this.sessionField;
            }
            set
            {
                this.sessionField = value;
            }
        }

        /// <summary>
        /// Gets an object that has a ToString() method to print out the current 'this' value
        /// </summary>
        public ToStringInstanceHelper ToStringHelper
        {
            get
            {
                return this._toStringHelperField;
            }
        }

        /// <summary>
        /// Add a new error to the Errors collection
        /// </summary>
        public void Error(string message)
        {
            global::System.CodeDom.Compiler.CompilerError error = new global::System.CodeDom.Compiler.CompilerError();
            this.Errors.Add(error);
        }

        /// <summary>
        /// Add a new warning to the Errors collection
        /// </summary>
        public void Warning(string message)
        {
            global::System.CodeDom.Compiler.CompilerError warning = new global::System.CodeDom.Compiler.CompilerError();
            warning.IsWarning = true;
            this.Errors.Add(warning);
        }

        /// <summary>
        /// Returns the current indent that was added so it can be removed later
        /// </summary>
        public string PopIndent()
        {
            // With no indent pushed, an empty string is returned and nothing changes.
            if ((this.indentLengths.Count == 0))
            {
                return "";
            }
            // The cut point is the indent length minus the last pushed length. For example, "    "
            // followed by "  " gives 6 - 2 = 4, so "  " is returned.
            int lastPos = (this.currentIndentField.Length - this.indentLengths[(this.indentLengths.Count - 1)]);
            this.indentLengths.RemoveAt((this.indentLengths.Count - 1));
            string last = this.currentIndentField.Substring(lastPos);
            this.currentIndentField = this.currentIndentField.Substring(0, lastPos);
            return last;
        }

        /// <summary>
        /// Add a value to the current indent level
        /// </summary>
        public void PushIndent(string indent)
        {
            // The indent and the lengths list must stay in step, because PopIndent depends on
            // both.
            this.currentIndentField = (this.currentIndentField + indent);
            this.indentLengths.Add(indent.Length);
        }

        /// <summary>
        /// Removes any indentation
        /// </summary>
        public void ClearIndent()
        {
            this.currentIndentField = string.Empty;
            this.indentLengths.Clear();
        }

        /// <summary>
        /// The current indent is not applied here; only the WriteLine overloads prepend it.
        /// </summary>
        public void Write(string textToAppend)
        {
            GenerationEnvironment.Append(textToAppend);
        }

        /// <summary>
        /// The text is treated as a format string, so literal braces must be escaped as {{ and }}.
        /// </summary>
        public void Write(string format, params object[] args)
        {
            GenerationEnvironment.AppendFormat(format, args);
        }

        public void WriteLine(string textToAppend)
        {
            GenerationEnvironment.Append(this.currentIndentField);
            GenerationEnvironment.AppendLine(textToAppend);
        }

        public void WriteLine(string format, params object[] args)
        {
            GenerationEnvironment.Append(this.currentIndentField);
            GenerationEnvironment.AppendFormat(format, args);
            GenerationEnvironment.AppendLine();
        }

        /// <summary>
        /// Utility class to produce culture-oriented representation of an object as a string.
        /// </summary>
        public class ToStringInstanceHelper
        {
            /// <summary>
            /// Invariant culture keeps the generated values independent of the editor machine's
            /// locale.
            /// </summary>
            private System.IFormatProvider formatProviderField = global::System.Globalization.CultureInfo.InvariantCulture;

            /// <summary>
            /// Gets or sets format provider to be used by ToStringWithCulture method.
            /// </summary>
            public System.IFormatProvider FormatProvider
            {
                get
                {
                    return this.formatProviderField;
                }
                set
                {
                    // Null is rejected silently, leaving the current provider in place.
                    if ((value != null))
                    {
                        this.formatProviderField = value;
                    }
                }
            }

            /// <summary>
            /// This is called from the compile/run appdomain to convert objects within an expression block to a string
            /// </summary>
            public string ToStringWithCulture(object objectToConvert)
            {
                // A null value throws, so every configuration field written must be set.
                if ((objectToConvert == null))
                {
                    throw new global::System.ArgumentNullException("objectToConvert");
                }
                System.Type t = objectToConvert.GetType();
                System.Type convertibleType = typeof(System.IConvertible);
                // IConvertible values, including strings and numbers, are formatted with the
                // provider. Anything else falls back to reflection or ToString().
                if (convertibleType.IsAssignableFrom(t))
                {
                    return ((System.IConvertible)(objectToConvert)).ToString(this.formatProviderField);
                }
                System.Reflection.MethodInfo methInfo = t.GetMethod("ToString", new System.Type[] {
                        convertibleType});
                if ((methInfo != null))
                {
                    return ((string)(methInfo.Invoke(objectToConvert, new object[] {
                                this.formatProviderField})));
                }
                return objectToConvert.ToString();
            }
        }
    }
}
