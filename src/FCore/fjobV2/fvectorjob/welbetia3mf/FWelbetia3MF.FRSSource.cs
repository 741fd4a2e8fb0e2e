using System.Xml.Serialization;

namespace FCore.fjobV2.fvectorjob.welbetia3mf
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "source")]
    public sealed class FRSSource
    {
        private string application;
        private string version;
        private string date;
        private string extApplication;
        private string extVersion;
        private object extDate;

        [System.Xml.Serialization.XmlElement(ElementName = "application")]
        public string Application { get => application; set => application = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "version")]
        public string Version { get => version; set => version = value; }

        /// <summary>
        /// Kept as text and never parsed here, so any date format in the file passes through
        /// unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "date")]
        public string Date { get => date; set => date = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "extapplication")]
        public string ExtApplication { get => extApplication; set => extApplication = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "extversion")]
        public string ExtVersion { get => extVersion; set => extVersion = value; }

        /// <summary>
        /// Like PostProcess, the content of &lt;extdate&gt; is taken as is, unlike Date, which is a
        /// plain string.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "extdate")]
        public object ExtDate { get => extDate; set => extDate = value; }
    }
}
