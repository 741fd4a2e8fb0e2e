/*
 * Holds a named file with a Guid identity, storing its contents as Base64 text that is decoded to
 * bytes on request.
 */
using System;

internal sealed class FileAttachment
	{
		private Guid id;

		private string name;

		private string fileDataBase64;

		public Guid Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string FileDataBase64
		{
			get
			{
				return fileDataBase64;
			}
			set
			{
				fileDataBase64 = value;
			}
		}

		/// <summary>
		/// Decodes on every call and throws FormatException for invalid Base64 text.
		/// </summary>
		public byte[] GetFileBytes()
		{
			return Convert.FromBase64String(FileDataBase64);
		}
	}
