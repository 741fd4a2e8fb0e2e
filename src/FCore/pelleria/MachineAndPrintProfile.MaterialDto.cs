using System;
using System.Globalization;
namespace FCore.pelleria;
internal class MaterialDto
{
    public Guid MaterialId { get; set; }

    public string Name { get; set; }

    public string ImageBase64 { get; set; }

    public string Producer { get; set; }
}
