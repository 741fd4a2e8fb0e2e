/*
 * Describes one part file with its ids, path, label, done flag and a nested-list transform, which
 * BuildMatrix turns into a Matrix42.
 */
using System;
using System.Collections.Generic;
namespace FCore.fcode.whitelabel_settings.axtra;

[Serializable]
internal sealed class AxtraErpStlSlcFile
{
	public Guid Id { get; set; }

	public Guid RowId { get; set; }

	public string Path { get; set; }

	public string Label { get; set; }

	public bool Done { get; set; }

	public List<List<float>> TransformationMatrix { get; set; }

	public Matrix42 BuildMatrix()
	{
		Matrix42 result = Matrix42.Identity;
		// Any shape other than four lists of four values yields the identity matrix, never a
		// partial copy.
		if (TransformationMatrix.Count != 4)
		{
			return result;
		}
		foreach (List<float> item in TransformationMatrix)
		{
			if (item.Count != 4)
			{
				return result;
			}
		}
		for (int column = 0; column < 4; column++)
		{
			for (int row = 0; row < 4; row++)
			{
				// Each inner list is read as a column, so TransformationMatrix[1][3] lands at row
				// 3, column 1.
				result[row, column] = TransformationMatrix[column][row];
			}
		}
		return result;
	}
}
