using SkiaSharp;
using System;
using System.Collections.Generic;

namespace FCore.pelleria
{

	/// <summary>
	/// The members of the second Machine copy (MiteZa.pelleria.Machine, left out of the build) that
	/// its callers use: the nest areas and display settings it stored, and its names for steps this
	/// class already has, which forward to them.
	/// </summary>
	public sealed partial class Machine
	{

		/// <summary>
		/// Created by InitializeLists and copied per item, bound to the new Id, by CloneMachine.
		/// </summary>
		public List<FCore.pelleria.public_objects.NestArea> nestareas { get; set; }

		[NamePrefix]
		public string DisplayDensity { get; set; }

		[NamePrefix]
		public string DisplayPricePer { get; set; }

		[NamePrefix]
		public string DisplayCurrency { get; set; }

		[NamePrefix]
		public string DisplayPriceFormula { get; set; }

		public string Display3DOverlayText { get; set; }

		public bool Display3DOverlay { get; set; }

		public string SelectedPartsTemplate { get; set; }

		public void AssignOwnerIds() => AssignNewMachineId();

		public void EnsureProfiles() => EnsureDefaultProfiles();

		public string ExportXml(string path) => ExportToFile(path);

		public string GetSafeFileName() => GetSafeName();

		public bool IsDeadZoneSet() => HasDeadzone();

		public void SetAsDefault() => ToggleDefault();

		public void SetDefaultPrintProfile(Guid profileId) => UpdatePrintProfileDefaults(profileId);

		public void SetDefaultSupportProfile(Guid profileId) => UpdateSupportProfileDefaults(profileId);

		/// <summary>Millimetres per pixel in X and Y.</summary>
		public Vector2 GetPixelSize() => GetPixelPitch();

		/// <summary>Micrometres per pixel in X and Y.</summary>
		public Vector2 GetPixelSizeMicrons() => GetPixelPitchMicrons();

		public Vector3 GetOriginVector() => GetOrigin();

		/// <summary>Usable depth (Y) in millimetres: SizeY less the dead zones when they are on.</summary>
		public float GetUsableHeight() => GetUsableDepth();

		/// <summary>Half the usable width and depth, and the full height.</summary>
		public Vector3 GetUsableVolume() => GetHalfUsableSize();

		/// <summary>
		/// The whole platform without margins: centred in X and Y, running from Z 0 to SizeZ.
		/// </summary>
		public BoundingBox2 GetBuildBounds()
		{
			return new BoundingBox2(new Vector3(-SizeX / 2f, -SizeY / 2f, 0f), new Vector3(SizeX / 2f, SizeY / 2f, SizeZ));
		}

		public SKBitmap RenderImage(int size, bool showEditIcon, bool showBadge) => RenderBitmap(size, showEditIcon, showBadge);

		public static SKBitmap RenderBucketSlice(int size, bool flipX, bool flipY, double sizeX, double sizeY, int pixelsX, int pixelsY, bool showDeadZone, float deadzoneXmin, float deadzoneXmax, float deadzoneYmin, float deadzoneYmax, float originX, float originY, int mode, bool forSlice, bool diamondShape, float maxSize)
		{
			return RenderSwathImage(size, flipX, flipY, sizeX, sizeY, pixelsX, pixelsY, showDeadZone, deadzoneXmin, deadzoneXmax, deadzoneYmin, deadzoneYmax, originX, originY, mode, forSlice, diamondShape, maxSize);
		}

		/// <summary>
		/// Writes a build plate STL (optionally with a grid of holes) and points PlatformStlFileName
		/// at it; returns an empty string or the error message.
		/// </summary>
		public string GenerateInkjetSupports(bool addHoles, float thickness, int holesX, int holesY, float holeDiameter, float spacingX, float spacingY)
		{
			return GenerateBuildPlatformStl(addHoles, thickness, holesX, holesY, holeDiameter, spacingX, spacingY);
		}
	}
}
