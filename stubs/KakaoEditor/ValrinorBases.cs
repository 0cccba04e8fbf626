// Stands in for the Kakao Game SDK editor's bases (Kakaogame.SDK.Editor.ValrinorConfigurationBase
// and ValrinorValuesBase), which the SDK's editor code in src builds its Android settings text
// on: the app's settings, and a text template's output buffer.
using System;
using System.Globalization;
using System.Text;

namespace Kakaogame.SDK.Editor
{
    // The app's settings for the SDK.
    public class ValrinorConfigurationBase
    {
        public string appId { get; set; }
        public string appSecret { get; set; }
        public string appVersion { get; set; }
        public string market { get; set; }
        public string debugLevel { get; set; }
        public string serverType { get; set; }
    }

    // Output of a text template: Write appends to GenerationEnvironment.
    public class ValrinorValuesBase
    {
        private StringBuilder m_generationEnvironment;
        private readonly ToStringInstanceHelper m_toStringHelper = new ToStringInstanceHelper();

        public StringBuilder GenerationEnvironment
        {
            get
            {
                if (m_generationEnvironment == null)
                    m_generationEnvironment = new StringBuilder();
                return m_generationEnvironment;
            }
            set { m_generationEnvironment = value; }
        }

        public ToStringInstanceHelper ToStringHelper
        {
            get { return m_toStringHelper; }
        }

        public void Write(string textToAppend)
        {
            GenerationEnvironment.Append(textToAppend);
        }

        // Turns values into text the same way on every machine.
        public class ToStringInstanceHelper
        {
            public string ToStringWithCulture(object objectToConvert)
            {
                IFormattable formattable = objectToConvert as IFormattable;
                if (formattable != null)
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                return objectToConvert == null ? string.Empty : objectToConvert.ToString();
            }
        }
    }
}
