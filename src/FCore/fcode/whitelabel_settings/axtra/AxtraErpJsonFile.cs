/*
 * Serializable record of a platform, an application, three profile ids and a list of part files.
 * The constructor starts Files empty so a new object can take files without a null check.
 */
using System;
using System.Collections.Generic;
namespace FCore.fcode.whitelabel_settings.axtra;

[Serializable]
internal sealed class AxtraErpJsonFile
{
	public Guid PlatformId { get; set; }

	public string PlatformName { get; set; }

	public string Application { get; set; }

	public Guid MachineProfileId { get; set; }

	public Guid MaterialProfileId { get; set; }

	public Guid SupportProfileId { get; set; }

	public List<AxtraErpStlSlcFile> Files { get; set; }

	public AxtraErpJsonFile()
	{
		Files = new List<AxtraErpStlSlcFile>();
	}
}
