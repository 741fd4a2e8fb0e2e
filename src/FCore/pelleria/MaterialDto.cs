using System;

namespace FCore.pelleria
{
	/// <summary>
	/// Class describes a material and its producer
	/// </summary>
	internal class MaterialDto
	{
		/// <summary>
		/// Every field starts non-null, the id as Guid.Empty and the strings as empty, so an unset
		/// material reads as empty rather than null.
		/// </summary>
		Guid _MaterialId = Guid.Empty;

		/// <summary>
		/// Unique id of material
		/// </summary>
		public Guid MaterialId
		{
			get { return _MaterialId; }
			set { _MaterialId = value; }
		}

		string _Name = string.Empty;

		/// <summary>
		/// Name of material
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		string _ImageBase64 = string.Empty;

		/// <summary>
		/// Image as base64
		/// </summary>
		public string ImageBase64
		{
			get { return _ImageBase64; }
			set { _ImageBase64 = value; }
		}

		string _Producer = string.Empty;

		/// <summary>
		/// Producer of material
		/// </summary>
		public string Producer
		{
			get { return _Producer; }
			set { _Producer = value; }
		}
	}
}
