/*
 * XML type named PrintRequest that holds the list of ExocadFile entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fio.Exocad;

[XmlType("PrintRequest")]
public class ExocadFiles
{
	public List<ExocadFile> Files { get; set; }
}
