using System;
using System.IO;
using System.Xml.Serialization;

namespace IXVEVO.CSI.Localization.Resources.Languages
{
    /// <summary>
    /// The locales the user can choose, default first, read from localemapping.xml beside the exe.
    /// </summary>
    public class LocaleMapping
    {
        [XmlElement("Locale")]
        public MappingItem[] Items { get; set; }

        public static LocaleMapping Load()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localemapping.xml");
            using (var stream = File.OpenRead(path))
            {
                return (LocaleMapping) new XmlSerializer(typeof (LocaleMapping)).Deserialize(stream);
            }
        }

        /// <summary>
        /// A locale's name as shown to the user and its IETF tag.
        /// </summary>
        public class MappingItem
        {
            [XmlAttribute]
            public string Name { get; set; }

            [XmlAttribute]
            public string Ietf { get; set; }
        }
    }
}
