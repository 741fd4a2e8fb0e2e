/*
 * XML element named File that holds one part's path, material, colour and transformation matrix.
 */
using System.Xml.Serialization;
namespace FCore.fio.Exocad;

[XmlType("File")]
public class ExocadFile
{
	public string Path { get; set; }

	public string Material { get; set; }

	public string MaterialColor { get; set; }

	public ExocadTransformationMatrix TransformationMatrix { get; set; }
}
