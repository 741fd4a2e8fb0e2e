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
	public sealed partial class Machine : IItemProvider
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

		/// <summary>The machine's extra template variables (none besides its properties).</summary>
		List<ListElement> IItemProvider.GetVariables() => GetAlmList();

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

		/// <summary>
		/// The platform less the dead zones (when they are on), from Z 0 to SizeZ: the area the
		/// head may move in.
		/// </summary>
		public BoundingBox2 GetMovementBounds()
		{
			Vector2 min = GetMinCorner();
			Vector2 max = GetMaxCorner();
			return new BoundingBox2(new Vector3(min.X, min.Y, 0f), new Vector3(max.X, max.Y, SizeZ));
		}

		public BoundingBox2 GetClippingBounds() => GetBuildBounds();

		public Machine Clone() => CloneMachine();

		public static SKBitmap GenerateMachineImage(MachineType type, int size) => CreateMachineBitmap(type, size);

		public SKBitmap GetIcon(int size, bool edit, bool showtext) => RenderBitmap(size, edit, showtext);

		/// <summary>Millimetres per pixel in X and Y.</summary>
		public Vector2 PixelSizeMm() => GetPixelPitch();

		/// <summary>Usable width and depth (dead zones removed) and the full height.</summary>
		public Vector3 GetBuildVolume() => GetUsableSize();

		public Vector3 GetHalfSize() => GetHalfUsableSize();

		/// <summary>The platform size in millimetres.</summary>
		public Vector3 GetSize() => new Vector3(SizeX, SizeY, SizeZ);

		public Vector3 GetOffset() => GetOrigin();

		public Placement GetPlacement() => GetBuildArea();

		/// <summary>Lower corner of the usable plate (dead zones removed) at Z 0.</summary>
		public Vector3 GetMinBuildPlate()
		{
			Vector2 min = GetMinCorner();
			return new Vector3(min.X, min.Y, 0f);
		}

		/// <summary>Upper corner of the usable plate (dead zones removed) at SizeZ.</summary>
		public Vector3 GetMaxBuildPlate()
		{
			Vector2 max = GetMaxCorner();
			return new Vector3(max.X, max.Y, SizeZ);
		}

		public float GetPlatformMinX() => GetMinX();

		public float GetPlatformMinY() => GetMinY();

		public float GetPlatformMaxX() => GetMaxCorner().X;

		public float GetPlatformMaxY() => GetMaxCorner().Y;

		/// <summary>The usable plate area (dead zones removed when they are on), for nesting.</summary>
		public BoundingBox3 GetNestingArea()
		{
			Vector2 min = GetMinCorner();
			Vector2 max = GetMaxCorner();
			return new BoundingBox3(min, max);
		}
	}
}
