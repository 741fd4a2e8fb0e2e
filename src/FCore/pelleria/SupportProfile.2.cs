/*
 * Holds one support-generation profile bound to a machine: identity and display data, the
 * top-level generation options, and fifteen nested settings objects, one per support kind. The
 * seeding constructor renders and stores a thumbnail, fills default options, and then calls
 * ApplyGeometry with the standard preset. ApplyGeometry derives diameters, foot sizes and tip
 * values in most nested objects from three numbers. Duplicate makes a copy that shares no settings
 * object with its source. RenderImage composes the stored thumbnail with status badges, and
 * WriteXml and SaveToFile serialize the whole profile through XmlSerializer, which relies on the
 * parameterless constructor and the public read/write members.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FCore.pelleria
{
    [Serializable]
    public sealed class SupportProfile : IPrintProfile
    {
        /// <summary>
        /// Backing fields for the S-prefixed properties and Default. Because they are private,
        /// XmlSerializer reaches them only through those public properties.
        /// </summary>
        bool _default;
        Guid _id;
        Guid _machineid;
        string _uniqueKey;
        string _name;
        bool _archived;
        bool _locked;
        byte[] _image;

        /// <summary>
        /// Each nested settings object is created by its initializer, so even a profile built by
        /// the parameterless constructor starts with no null settings. Duplicate and ApplyGeometry
        /// replace or mutate these instances, so they must stay public fields or properties for XML
        /// round-tripping.
        /// </summary>
        public FSupportSingleSettings SupportSingleSetting = new FSupportSingleSettings();
        public FSupportLatticeSettings SupportLatticeSetting = new FSupportLatticeSettings();
        public FSupportTreeSettings SupportTreeSetting = new FSupportTreeSettings();
        public FSupportInternalSettings SupportInternalSetting = new FSupportInternalSettings();
        public FSupportInternalTreeSettings SupportInternalTreeSetting = new FSupportInternalTreeSettings();
        public FSupportBasePlateSetting SupportBasePlateSetting = new FSupportBasePlateSetting();
        public FSupportLatticeSplitSettings SupportLatticeSplitSetting = new FSupportLatticeSplitSettings();
        public FSupportBaseConnectorSettings SupportBaseConnectorSetting = new FSupportBaseConnectorSettings();
        public FDrainageHoleSettings DrainageHoleSettings = new FDrainageHoleSettings();
        public FSupportFeetConnectorSettings SupportFeetConnectorSettings = new FSupportFeetConnectorSettings();
        public FSupportBasicSettings SupportBasicSettings = new FSupportBasicSettings();
        public FSupportInternalPropSettings SupportInternalPropSettings = new FSupportInternalPropSettings();
        public FSupportCrossSettings SupportCrossSettings = new FSupportCrossSettings();
        public FSupportScaffoldingSettings SupportScaffoldingSettings = new FSupportScaffoldingSettings();
        public FSupportLargeLatticeSettings SupportLargeLatticeSettings = new FSupportLargeLatticeSettings();

        /// <summary>
        /// The argument becomes SMachineId. The thumbnail is rendered first, while SImage is still
        /// null, so RenderImage falls back to the placeholder bitmap. Size 150 makes RenderImage
        /// return that bitmap without compositing, so the stored PNG has no badges.
        /// </summary>
        public SupportProfile(Guid a)
        {
            var b = RenderImage(150, false);
            var d = new MemoryStream();
            // Encodes at PNG quality 100 and keeps the raw bytes. Later calls to RenderImage
            // decode these bytes instead of loading the placeholder.
            b.Encode(SKEncodedImageFormat.Png, 100).SaveTo(d);
            SImage = d.ToArray();
            SId = Guid.NewGuid();
            SMachineId = a;
            SName = "default";
            Density = 100.0f;
            CriticalAngle = 30.0f;
            TipDiameter = 0.5f;
            TipBeamDiameter = TipDiameter * 0.8f;
            TipContactDepth = 0.1f;
            TopBeamLength = 4.0f;
            TopBeamJointMultiplier = 1.4f;
            CreaseOffset = true;
            CreaseOffsetAmount = 0.5f;
            PointPlacement = PointPlacement.CreasesAndSurfaces;
            PointSampling = PointSampling.Random;
            Diameter = 1.0f;
            DiameterWideningFactor = 2.0f;
            FootHeight = 1.0f;
            FootDiameterBottom = 5.0f;
            FootDiameterTop = 4.0f;
            FootAddBaseplate = false;
            FootAbsoluteFootSizes = false;
            PlaceAboveBase = true;
            PlaceAboveBaseAmount = 8.0f;
            StructureSegments = false;
            StructureSegmentsX = 2;
            StructureSegmentsY = 2;
            InternalSupports = true;
            InternalSupportsLowerBorder = 10f;
            InternalSupportsLowerBorderProps = true;
            InternalSupportFeetCount = 3;

            // ApplyGeometry must run last because it overwrites TipDiameter, Diameter, FootHeight,
            // both foot diameters, TopBeamLength, TopBeamJointMultiplier, TipBeamDiameter and
            // TipContactDepth assigned above. Values it does not touch, such as Density,
            // CriticalAngle, the crease, placement, widening, segmentation and internal options,
            // keep the defaults set here.
            var c = CreateStandardPreset();
            // The preset's Y component is passed as the tip diameter, X as the column diameter and
            // Z as the foot height. This is not the order in which the components are stored.
            ApplyGeometry(c.Y, c.X, c.Z, FSupportGeometryType.Cylinder);
        }

        /// <summary>
        /// Required by XmlSerializer to create an instance before filling it. It sets no identity,
        /// no thumbnail and no option values, so scalars keep their type defaults and SImage stays
        /// null until deserialization or assignment fills them.
        /// </summary>
        public SupportProfile() { }

        public bool Default { get { return _default; } set { _default = value; } }

        public Guid SId { get { return _id; } set { _id = value; } }

        public Guid SMachineId { get { return _machineid; } set { _machineid = value; } }

        public string SUniqueKey { get { return _uniqueKey; } set { _uniqueKey = value; } }

        public string SName { get { return _name; } set { _name = value; } }

        public bool SArchived { get { return _archived; } set { _archived = value; } }

        public bool SLocked { get { return _locked; } set { _locked = value; } }

        public byte[] SImage { get { return _image; } set { _image = value; } }

        [Image("Density",
            SettingsPage.SupportGenerationBasic,
            "The density percentage is a multiplier for how many support points will be generated. Together with the tip diameter it results in a density (mm) that is absolute to your model. Critical creases/surfaces will be sampled with this density.",
            0)]
        public float Density { get; set; }

        [Image("Critical angle",
            SettingsPage.SupportGenerationBasic,
            "The critical build angle determines which surfaces/creases are critical. Critical parts receive support points. This setting typically depends on your printer but a start would be 30 degrees. If you choose this value to low your prints might fail.",
            0)]
        public float CriticalAngle { get; set; }

        [Image("Tip diameter",
            SettingsPage.SupportGenerationBasic,
            "The diameter in millimeter of the tip of connecting to your object. This influences the absolute density at which points are generated. Depending on your printer you can go as low as 0.1mm. The smaller the easier supports are removed.",
            0)]
        public float TipDiameter { get; set; }

        [Image("Length of the first beam",
            SettingsPage.SupportGenerationAdvanced,
            "this has a big influence on how far your supports are from your model. It will depend a bit per model what is best.",
            0)]
        public float TopBeamLength { get; set; }

        [Image("Thickness multiplier top joint",
            SettingsPage.SupportGenerationAdvanced,
            "this will make your top joint (just before the tip) bigger by this factor. This increases the strength of your connection to your object to reduce warping.",
            0)]
        public float TopBeamJointMultiplier { get; set; }

        [Image("Point placement",
            SettingsPage.SupportGenerationBasic,
            "The way the software adds support points can also be chosen. For certain models it might not be useful to support surface but only to look at creases and vice versa.\n\nCreases & surfaces (places points at critical creases and critical surfaces)\nCreases only (best for geometrical shapes only like cubes, certain but not all machine parts etc.)\nSurface only (best for natural objects or highly detailed meshes)",
            0)]
        public PointPlacement PointPlacement { get; set; }

        [Image("Surface sampling",
            SettingsPage.SupportGenerationBasic,
            "This determines the method that is used for generating support points on a surface. A random placement is very fast. For placing the supports on a grid a slower calculation runs so this might take some more time. For some printers a regular interval between supports can produce better prints.",
            0)]
        public PointSampling PointSampling { get; set; }

        [Image("Crease offset",
            SettingsPage.SupportGenerationAdvanced,
            "this will place your contact tips of your supports on a small distance from sharp creases in your part. This will enable you to print very sharp creases",
            0)]
        public bool CreaseOffset { get; set; }

        /// <summary>
        /// Distance used together with CreaseOffset. The seeding constructor sets it to 0.5 while
        /// CreaseOffset is true.
        /// </summary>
        public float CreaseOffsetAmount { get; set; }

        [Image("Ignore small items",
            SettingsPage.SupportGenerationAdvanced,
            "The support generation algorithm works by detecting amongst others creases and surfaces that are under a critical angle and need support. With these to options you can select at which size it should ignore these features. This might be handy if you have a large model with some small features at the bottom like a text imprint.",
            0)]
        public bool IgnoreSmallCreases { get; set; }

        /// <summary>
        /// These two sizes pair with IgnoreSmallCreases and IgnoreSmallSurfaces. None of the four
        /// is set by the seeding constructor, so they start as false and 0.
        /// </summary>
        public float IgnoreSmallCreasesAmount { get; set; }

        public bool IgnoreSmallSurfaces { get; set; }

        public float IgnoreSmallSurfacesAmount { get; set; }

        [Image("Structure type",
            SettingsPage.SupportGenerationBasic,
            "The strategy shows which options you have for automatically adding supports. It can be one of the following:\nSplit style lattice supports (recommended)\nSingle supports\nLattice supports",
            0)]
        public SupportStructureType SupportStructureType { get; set; }

        [Image("Diameter",
            SettingsPage.SupportGenerationBasic,
            "In the splitting/combining algorithms this is the starting diameter for a column",
            0)]
        public float Diameter { get; set; }

        [Image("Pole widening factor",
            SettingsPage.SupportGenerationBasic,
            "This factor multiplies the diameter of columns at the bottom of the build table. Hence increasing your column strength. Please note the full multiplication is only reached at the highest column. The others are scaled down proportionally to their length. This keeps all columns proportionally the same.",
            0)]
        public float DiameterWideningFactor { get; set; }

        [Image("Internal supports",
            SettingsPage.SupportGenerationBasic,
            "This option allows you to turn off any internal supports. This might be handy when you have an infill generated already for hollow parts.",
            0)]
        public bool InternalSupports { get; set; }

        [Image("Internal supports",
            SettingsPage.SupportGenerationAdvanced,
            "The internal support settings allow for more fine grained control over the automatically generated internal supports. Internal supports are categorized in 2 types based on their length; small or large. For both types you can set how many feet the algoritm should try to add. With more feet you create more stability for your supports but the downside is more post processing time.\n\n",
            0)]
        public int InternalSupportFeetCount { get; set; }

        public float InternalSupportsLowerBorder { get; set; }

        public bool InternalSupportsLowerBorderProps { get; set; }

        [Image("Support segmentation",
            SettingsPage.SupportGenerationAdvanced,
            "Segmentation allows you to create your supports in multiple parts. The main reason for this is to make support removal more easy.\n\n",
            0)]
        public bool StructureSegments { get; set; }

        /// <summary>
        /// Segment counts along X and Y that go with StructureSegments. The seeding constructor
        /// sets 2 by 2 but leaves segmentation off.
        /// </summary>
        public int StructureSegmentsX { get; set; }

        public int StructureSegmentsY { get; set; }

        [Image("Place above base",
            SettingsPage.SupportGenerationBasic,
            "If this option is checked the support generation places your object at an exact height above the base.",
            0)]
        public bool PlaceAboveBase { get; set; }

        public float PlaceAboveBaseAmount { get; set; }

        [Image("Foot height",
            SettingsPage.SupportGenerationBasic,
            "This option adapts the height of the feet of the generated supports.",
            0)]
        public float FootHeight { get; set; }

        public float FootDiameterTop { get; set; }

        public float FootDiameterBottom { get; set; }

        [Image("Absolute foot sizes",
            SettingsPage.SupportGenerationBasic,
            "This option allows you to use an absolute size for the feet of the automatically generated supports. This gives you a little more flexibility when peeling your models from the build platform.",
            0)]
        public bool FootAbsoluteFootSizes { get; set; }

        [Image("Base plate",
            SettingsPage.SupportGenerationBasic,
            "Check this option if you would like to add a base plate support right after generation. This can be added later on as well.",
            0)]
        public bool FootAddBaseplate { get; set; }

        public float TipBeamDiameter { get; set; }

        public float TipContactDepth { get; set; }

        /// <summary>
        /// The parameter d only controls unlocking: when it is true and this profile is locked, the
        /// copy is unlocked. Otherwise the copy inherits SLocked. The copy always gets a new SId,
        /// the given machine id and Default false, and its name is SName + postfix, e.g. "default"
        /// + " copy" gives "default copy".
        /// </summary>
        public SupportProfile Duplicate(Guid machineId, bool d, string postfix)
        {
            // MemberwiseClone copies references, so each nested settings object is cloned below to
            // keep edits on the copy from changing the original. SImage is not cloned: the copy
            // refers to the same byte array.
            SupportProfile sp = (SupportProfile)MemberwiseClone();
            sp.SId = Guid.NewGuid();
            sp.SName = this.SName + postfix;
            sp.SMachineId = machineId;
            sp.Default = false;
            if (d) if (SLocked) sp.SLocked = false;
            sp.SupportSingleSetting = (FSupportSingleSettings)this.SupportSingleSetting.Clone();
            sp.SupportLatticeSetting = (FSupportLatticeSettings)this.SupportLatticeSetting.Clone();
            sp.SupportTreeSetting = (FSupportTreeSettings)this.SupportTreeSetting.Clone();
            sp.SupportInternalSetting = (FSupportInternalSettings)this.SupportInternalSetting.Clone();
            sp.SupportInternalTreeSetting = (FSupportInternalTreeSettings)this.SupportInternalTreeSetting.Clone();
            sp.SupportBasePlateSetting = (FSupportBasePlateSetting)this.SupportBasePlateSetting.Clone();
            sp.SupportLatticeSplitSetting = (FSupportLatticeSplitSettings)this.SupportLatticeSplitSetting.Clone();
            sp.DrainageHoleSettings = (FDrainageHoleSettings)this.DrainageHoleSettings.Clone();
            sp.SupportBaseConnectorSetting = (FSupportBaseConnectorSettings)this.SupportBaseConnectorSetting.Clone();
            sp.SupportScaffoldingSettings = (FSupportScaffoldingSettings)this.SupportScaffoldingSettings.Clone();
            sp.SupportFeetConnectorSettings = (FSupportFeetConnectorSettings)this.SupportFeetConnectorSettings.Clone();
            sp.SupportBasicSettings = (FSupportBasicSettings)this.SupportBasicSettings.Clone();
            sp.SupportInternalPropSettings = (FSupportInternalPropSettings)this.SupportInternalPropSettings.Clone();
            sp.SupportCrossSettings = (FSupportCrossSettings)this.SupportCrossSettings.Clone();
            sp.SupportLargeLatticeSettings = (FSupportLargeLatticeSettings)this.SupportLargeLatticeSettings.Clone();
            return sp;
        }

        /// <summary>
        /// A profile flagged Default is shown with a suffix, e.g. SName "default" becomes
        /// "default_customized". Any other profile shows its name unchanged.
        /// </summary>
        public string GetDisplayName()
        {
            if (Default) return SName + "_customized";
            return SName;
        }

        /// <summary>
        /// Never adds the support-type badge. At size 150 it yields the undecorated stored or
        /// placeholder bitmap.
        /// </summary>
        public SKBitmap GetThumbnail(int size)
        {
            return RenderImage(size, false);
        }

        /// <summary>
        /// The parameter a is the square output size in pixels, and d asks for the support-type
        /// badge. The source is the decoded SImage when present; otherwise it is the placeholder
        /// loaded at size a. If neither yields a bitmap, a blank a-by-a bitmap is used. Size 150
        /// short-circuits and returns that source bitmap directly, with no scaling and no badges.
        /// Every other size draws the source stretched into a new a-by-a bitmap and overlays
        /// badges.
        /// </summary>
        public SKBitmap RenderImage(int a, bool d)
        {
            // The variable cached remembers the placeholder bitmap so that the final step does not
            // dispose it. The bitmap is obtained from TypeHelper rather than created here.
            SKBitmap bm = null, cached = null;
            if (SImage != null)
                bm = SKBitmap.Decode(SImage);
            else
                bm = cached = TypeHelper.LoadBitmap(typeof(PlaceholderImage), a);
            // Reached when decoding the stored bytes or loading the placeholder returns null. The
            // blank bitmap counts as owned here, because bm then differs from cached.
            if (bm == null) bm = new SKBitmap(a, a, false);
            if (a == 150) return bm;

            var c = BitmapHelpers.CreateBitmap(a, a);
            using (var b = new SKCanvas(c))
            using (var p = new SKPaint())
            {
                // High filter quality and antialiasing apply when the source is scaled to the
                // target rectangle. They also apply to the support-type and default badges, which
                // share this paint.
                p.FilterQuality = SKFilterQuality.High;
                p.IsAntialias = true;
                var t = new SKRect(0, 0, a, a);

                b.DrawBitmap(bm, t, p);

                if (d)
                {
                    var m = TypeHelper.LoadBitmap(typeof(SupportType), null);
                    // Places the support-type badge in the bottom-right corner. The right and
                    // bottom edges sit 3 pixels inside the border.
                    var rm = new SKRect(a - m.Width, a - m.Height, a - 3, a - 3);
                    b.DrawBitmap(m, rm, p);
                }

                if (Default)
                {
                    var m = TypeHelper.LoadBitmap(typeof(DefaultBadgeImage), null);
                    // Places the default badge in the top-right corner with a 3-pixel margin at
                    // its natural size. For example, a = 64 with a 16 by 16 badge gives the
                    // rectangle (45, 3, 61, 19).
                    var rm = new SKRect(a - m.Width - 3, 3, a - 3, 3 + m.Height);
                    b.DrawBitmap(m, rm, p);
                }

                if (SLocked)
                {
                    var m = TypeHelper.LoadBitmap(typeof(LockBadgeImage), null);
                    // Places the lock badge in the top-left corner with a 3-pixel margin. It is
                    // drawn without the shared paint, so the default filter settings apply.
                    var rm = new SKRect(3, 3, m.Width + 3, 3 + m.Height);
                    b.DrawBitmap(m, rm);
                }
            }
            // Frees the decoded or blank source bitmap after compositing, but leaves the
            // placeholder alone. The caller owns the returned bitmap c.
            if (bm != cached) bm.Dispose();
            return c;
        }

        public string GetStructureTypeName()
        {
            // Returns the enum member name as written in code, e.g. the identifier of
            // SupportStructureType, not a localized label.
            return this.SupportStructureType.ToString();
        }

        public string GetFootDescription()
        {
            // When a base plate is enabled, this returns the string from DisableBaseplate;
            // otherwise it returns the string from AddBaseplate. The text therefore follows the
            // current state of FootAddBaseplate.
            if (FootAddBaseplate) return ResourceStrings2.DisableBaseplate();
            return ResourceStrings2.AddBaseplate();
        }        

        public string GetPlaceAboveBaseDescription()
        {
            if (PlaceAboveBase)
                return ResourceStrings2.ActiveHeightAboveBaseGroundLabel() + ": " + PlaceAboveBaseAmount.ToString("0.00") + "mm";
            else
                return ResourceStrings2.TurnOffHeightAboveGroundLabel();
        }

        /// <summary>
        /// Here a is the tip diameter, d the column diameter, fh the foot height and st the
        /// geometry type applied to every nested object that has a Type. Foot diameters derive from
        /// d: fdt = 3d + 1 and fdb = 3d, so d = 0.5 gives 2.5 and 1.5. The factors cdo = 0.1 and
        /// btf = 0.7 scale a into the tip contact depth and tip beam diameter, so a = 0.5 gives
        /// 0.05 and 0.35.
        /// </summary>
        public void ApplyGeometry(float a, float d, float fh, FSupportGeometryType st)
        {
            float fdt = d * 3 + 1.0f;
            float fdb = d * 3 + 0.0f;
            float cdo = 0.1f;
            float btf = 0.7f;

            SupportSingleSetting.DiameterTop = a;
            SupportSingleSetting.DiameterMiddle = d;
            SupportSingleSetting.DiameterBottom = d * 1.2f;
            SupportSingleSetting.FootHeight = fh;
            SupportSingleSetting.DiameterFootTop = fdt;
            SupportSingleSetting.DiameterFootBottom = fdb;
            // The single-support first beam is four tip diameters long, e.g. a = 0.5 gives 2. This
            // is separate from the profile-level TopBeamLength set further down.
            SupportSingleSetting.TopBeamLength = a * 4.0f;
            SupportSingleSetting.Type = st;
            SupportSingleSetting.TipContactDepth = cdo * SupportSingleSetting.DiameterTop;
            SupportSingleSetting.TipBeamDiameter = btf * SupportSingleSetting.DiameterTop;

            SupportBasicSettings.DiameterTop = a;
            SupportBasicSettings.DiameterBottom = d * 1.2f;
            SupportBasicSettings.FootHeight = fh;
            SupportBasicSettings.DiameterFootTop = fdt;
            SupportBasicSettings.DiameterFootBottom = fdb;
            SupportBasicSettings.Type = st;
            // These tip values read SupportSingleSetting.DiameterTop, so they depend on that field
            // having been set to a above. Moving this block before the single-support block would
            // give them a stale value.
            SupportBasicSettings.TipContactDepth = cdo * SupportSingleSetting.DiameterTop;
            SupportBasicSettings.TipBeamDiameter = btf * SupportSingleSetting.DiameterTop;

            SupportLatticeSetting.DiameterTop = a;
            SupportLatticeSetting.Diameter = d;
            SupportLatticeSetting.FootHeight = fh;
            SupportLatticeSetting.DiameterFootTop = fdt;
            SupportLatticeSetting.DiameterFootBottom = fdb;
            // All three grid spacings are 3.6 times d, e.g. d = 0.5 gives a 1.8 lattice cell.
            SupportLatticeSetting.GridSizeX = 0.6f * d * 3 * 2;
            SupportLatticeSetting.GridSizeY = 0.6f * d * 3 * 2;
            SupportLatticeSetting.GridSizeZ = 0.6f * d * 3 * 2;
            SupportLatticeSetting.Type = st;
            SupportLatticeSetting.TipContactDepth = cdo * SupportLatticeSetting.DiameterTop;
            SupportLatticeSetting.TipBeamDiameter = btf * SupportLatticeSetting.DiameterTop;

            SupportTreeSetting.DiameterObject = a;
            SupportTreeSetting.DiameterJunction = d;
            SupportTreeSetting.DiameterJunction2 = d * 1.5f;
            SupportTreeSetting.DiameterBottom = d * 2f;
            SupportTreeSetting.FootHeight = fh * 1.0f;
            SupportTreeSetting.DiameterFootTop = fdt;
            SupportTreeSetting.DiameterFootBottom = fdb;
            // Tree spacings scale with d: the object distance is 7.2d and the junction distance is
            // 5.4d. For d = 0.5 these are 3.6 and 2.7.
            SupportTreeSetting.DistanceObject = 1.2f * d * 3 * 2;
            SupportTreeSetting.DistanceJunction = 1.2f * d * 3 * 1.5f;
            SupportTreeSetting.Type = st;
            SupportTreeSetting.TipContactDepth = cdo * SupportTreeSetting.DiameterObject;
            SupportTreeSetting.TipBeamDiameter = btf * SupportTreeSetting.DiameterObject;

            SupportInternalSetting.DiameterTop = a;
            SupportInternalSetting.DiameterMiddle = d;
            // Internal supports taper back to the tip diameter a at the bottom. Their foot beam
            // diameter is then 0.7 a, the same as the top beam.
            SupportInternalSetting.DiameterBottom = a;
            SupportInternalSetting.Type = st;
            SupportInternalSetting.TipContactDepth = cdo * SupportInternalSetting.DiameterTop;
            SupportInternalSetting.TipBeamDiameter = btf * SupportInternalSetting.DiameterTop;
            SupportInternalSetting.TipFootBeamDiameter = btf * SupportInternalSetting.DiameterBottom;

            SupportInternalPropSettings.DiameterTop = a;
            SupportInternalPropSettings.Type = st;
            // Prop tip values are read from SupportInternalSetting.DiameterTop, so the
            // internal-support block above must run first.
            SupportInternalPropSettings.TipContactDepth = cdo * SupportInternalSetting.DiameterTop;
            SupportInternalPropSettings.TipBeamDiameter = btf * SupportInternalSetting.DiameterTop;

            SupportInternalTreeSetting.DiameterTop = a;
            SupportInternalTreeSetting.DiameterMiddle = d;
            SupportInternalTreeSetting.DiameterBottom = a * 1.5f;
            SupportInternalTreeSetting.Type = st;
            SupportInternalTreeSetting.TipContactDepth = cdo * SupportInternalTreeSetting.DiameterTop;
            SupportInternalTreeSetting.TipBeamDiameter = btf * SupportInternalTreeSetting.DiameterTop;
            SupportInternalTreeSetting.TipFootBeamDiameter = btf * SupportInternalTreeSetting.DiameterBottom;

            // The base plate is twice the foot height thick and offset by one foot height. Its
            // holes use the bottom foot diameter fdb, so d = 0.5 gives 1.5 mm holes.
            SupportBasePlateSetting.Height = 2 * fh;
            SupportBasePlateSetting.Offset = fh;
            SupportBasePlateSetting.AddHoles = true;
            SupportBasePlateSetting.Hollow = true;
            SupportBasePlateSetting.Type = BasePlateType.Contour_Beta;
            SupportBasePlateSetting.AddText = true;
            SupportBasePlateSetting.HoleDiameter = fdb;

            SupportBaseConnectorSetting.Height = 2 * fh;
            SupportBaseConnectorSetting.Width = 4 * d;
            SupportBaseConnectorSetting.Offset = fh;
            SupportBaseConnectorSetting.Hollow = true;

            // Drainage holes use the same inner and outer diameter, 3d, e.g. 1.5 for d = 0.5.
            DrainageHoleSettings.DiameterInside = 3 * d;
            DrainageHoleSettings.DiameterOutside = 3 * d;

            TipDiameter = a;
            Diameter = d;
            FootHeight = fh;
            FootDiameterTop = fdt;
            FootDiameterBottom = fdb;
            // The profile-level first beam grows with the column diameter, 3 + 2d, e.g. d = 0.5
            // gives 4. The joint multiplier is reset to 1.1, replacing any earlier value.
            TopBeamLength = 3 + d * 2;
            TopBeamJointMultiplier = 1.1f;
            // Reads TipDiameter, which was assigned a two lines above, so the order of these
            // assignments matters.
            TipBeamDiameter = TipDiameter * btf;
            TipContactDepth = cdo * a;

            // Replaces the cross settings with a fresh instance, discarding any values in the
            // previous one. The lattice-split, scaffolding and feet-connector settings are left
            // untouched.
            SupportCrossSettings = new FSupportCrossSettings();

            SupportLargeLatticeSettings.DiameterTop = a;
            SupportLargeLatticeSettings.ColumnThickness = d;
            SupportLargeLatticeSettings.FootHeight = fh;
            SupportLargeLatticeSettings.DiameterFootTop = fdt;
            SupportLargeLatticeSettings.DiameterFootBottom = fdb;
            SupportLargeLatticeSettings.TipBeamDiameter = TipDiameter * btf;
            SupportLargeLatticeSettings.TipContactDepth = cdo * a;
        }

        /// <summary>
        /// Each preset packs a tip diameter, a column diameter and a foot height for ApplyGeometry,
        /// in the argument order the constructor uses. From small to extra large, all three values
        /// grow.
        /// </summary>
        public static Point3F CreateSmallPreset()
        {
            return new Point3F(0.6f, 0.2f, 0.6f);
        }

        public static Point3F CreateMediumPreset()
        {
            return new Point3F(1.0f, 0.5f, 1.0f);
        }

        public static Point3F CreateStandardPreset()
        {
            return new Point3F(1.5f, 0.8f, 1.5f);
        }

        public static Point3F CreateLargePreset()
        {
            return new Point3F(2.0f, 1.0f, 1.6f);
        }

        public static Point3F CreateXLargePreset()
        {
            return new Point3F(2.5f, 1.2f, 2.0f);
        }

        /// <summary>
        /// Replaces each character that is invalid in file names on the current platform with '-',
        /// e.g. "a/b" becomes "a-b". Valid characters and dots pass through unchanged. A null SName
        /// throws.
        /// </summary>
        public string GetSafeFileName()
        {
            string name = SName;
            foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '-');
            return name;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file or creates a new one, and file and
        /// serialization exceptions propagate to the caller. The same path is returned for the
        /// caller's convenience.
        /// </summary>
        public string SaveToFile(string filepath)
        {
            using (var w = new FileStream(filepath, FileMode.Create))
            {
                WriteXml(w);
            }
            return filepath;
        }

        /// <summary>
        /// XmlSerializer writes the public read/write properties and public fields, including every
        /// nested settings object and the thumbnail bytes. It skips the private backing fields. The
        /// writer settings come from GCodeText, and disposing the XmlWriter flushes the output into
        /// w.
        /// </summary>
        public void WriteXml(Stream w)
        {
            var serializer = new XmlSerializer(typeof(SupportProfile));
            using (var writer = XmlWriter.Create(w, GCodeText.GetWriterSettings()))
            {
                serializer.Serialize(writer, this);
            }
        }
    }
}
