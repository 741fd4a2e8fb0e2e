/*
 * Maps a 4x4 matrix written as sixteen XML elements, _00 through _33, onto float properties and
 * packs them into a Matrix42.
 */
using System.Xml.Serialization;
namespace FCore.fio.Exocad;

[XmlType("TransformationMatrix")]
public class ExocadTransformationMatrix
{
	/// <summary>
	/// The first digit of an element name groups it with the other three that share it, so _10
	/// through _13 form one vector.
	/// </summary>
	[XmlElement("_00")]
	public float M00 { get; set; }

	[XmlElement("_01")]
	public float M01 { get; set; }

	[XmlElement("_02")]
	public float M02 { get; set; }

	[XmlElement("_03")]
	public float M03 { get; set; }

	[XmlElement("_10")]
	public float M10 { get; set; }

	[XmlElement("_11")]
	public float M11 { get; set; }

	[XmlElement("_12")]
	public float M12 { get; set; }

	[XmlElement("_13")]
	public float M13 { get; set; }

	[XmlElement("_20")]
	public float M20 { get; set; }

	[XmlElement("_21")]
	public float M21 { get; set; }

	[XmlElement("_22")]
	public float M22 { get; set; }

	[XmlElement("_23")]
	public float M23 { get; set; }

	[XmlElement("_30")]
	public float M30 { get; set; }

	[XmlElement("_31")]
	public float M31 { get; set; }

	[XmlElement("_32")]
	public float M32 { get; set; }

	[XmlElement("_33")]
	public float M33 { get; set; }

	public Matrix42 GetTransformationMatrix()
	{
		// Each group of four, taken in the order of its second digit, becomes one Vector4, and the
		// four vectors go to the Matrix42 constructor in the order of their first digit.
		Vector4 row0 = new Vector4(M00, M01, M02, M03);
		Vector4 row1 = new Vector4(M10, M11, M12, M13);
		Vector4 row2 = new Vector4(M20, M21, M22, M23);
		Vector4 row3 = new Vector4(M30, M31, M32, M33);
		return new Matrix42(row0, row1, row2, row3);
	}
}
