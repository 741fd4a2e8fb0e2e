/*
 * Maps a source XML element onto FRSSource via XmlSerializer; each child element binds by its
 * lowercase name to a property, and Date stays unparsed text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FCore.fjobV2.fvectorjob.welbetia3mf;

/// <summary>
/// XML classes to deserialize WelbeTia Job Processing Schema
/// </summary>






[Serializable(), XmlRoot(ElementName = "source")]
public sealed class FRSSource
{
    [XmlElement(ElementName = "application")]
    public string Application { get; set; }

    [XmlElement(ElementName = "version")]
    public string Version { get; set; }

    [XmlElement(ElementName = "date")]
    public string Date { get; set; }

    [XmlElement(ElementName = "extapplication")]
    public string ExtApplication { get; set; }

    [XmlElement(ElementName = "extversion")]
    public string ExtVersion { get; set; }

    /// <summary>
    /// Declared object, unlike Date, so callers cannot assume a string here.
    /// </summary>
    [XmlElement(ElementName = "extdate")]
    public object ExtDate { get; set; }
}


