/*
 * Builds and writes the XML that describes a slice job. SliceBuildConfig gathers build settings
 * from a print profile and a machine, and manifest lists the job's slice files and the manifold
 * models loaded in the scene. Each class saves itself with XmlSerializer in its SaveToXml method.
 * That method appends a file name looked up in EncodedStringTable to the path it is given, writes
 * the XML there and returns the full path. A small Launcher class passes start-up arguments on to
 * Program.RunApplication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Xml;
using System.Xml.Serialization;
using FCore.objects;
namespace FCore.slicer.creationworkshop {
    [Serializable]
    public sealed class SliceBuildConfig {
        float  dotsPermmX ;
        float  dotsPermmY ;
        int    xResolution ;
        int    yResolution ;
        int    blankTime ;
        int    platformTemp ;
        bool   export ;
        int    exportSVG ;
        bool   exportPNG ;
        int    xOffset ;
        int    yOffset ;
        string direction ;
        float  liftDistance ;
        float  slideTiltValue ;
        bool   antiAliasing ;
        bool   useMainLiftGCode ;
        int    antiAliasingValue ;
        int    liftFeedRate ;
        int    bottomLiftFeedRate ;
        int    liftRetractRate ;
        string exportOption ;
        bool   renderOutlines ;
        int    outlineWidthInset ;
        int    outlineWidthOutset ;
        bool   flipX ;
        bool   flipY ;
        bool   colorImage ;
        string notes ;
        string gCodeHeader ;
        string gCodeFooter ;
        string gCodePreslice ;
        string gCodeLift ;
        string gCodeLayer ;
        string selectedInk ;
        InkConfig inkConfig ;
        int    minTestExposure ;
        int    textExposureStep ;
        string exportPreview ;
        List<string> userParameters ;
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build this type. Objects made
        /// here keep default values (null strings and lists, zero numbers, false flags) until
        /// setters fill them.
        /// </summary>
        public SliceBuildConfig() {
        }
        /// <summary>
        /// Fills every setting in one pass. Screen geometry, flips, lift values and start/end
        /// G-code come from the machine d or the profile a; the rest are fixed defaults or entries
        /// from EncodedStringTable.
        /// </summary>
        public SliceBuildConfig(FCore.pelleria.PrintProfile a, FCore.pelleria.Machine d) {
            // Pixels per unit of machine size along each axis, for example 1920 pixels over a
            // SizeX of 96 gives 20.
            this.DotsPermmX            =   d.PixelsX/d.SizeX;
            this.DotsPermmY            =   d.PixelsY/d.SizeY;
            this.XResolution           =   d.PixelsX;
            this.YResolution           =   d.PixelsY;
            this.BlankTime             =   4800;
            this.PlatformTemp          =   75;
            this.ExportSVG             =   0;
            this.Export                =   true;
            this.ExportPNG             =   true;
            this.XOffset               =   0;
            this.YOffset               =   0;
            // Direction, ExportOption, SelectedInk and ExportPreview all take their text from
            // EncodedStringTable entries, never from the profile or the machine.
            this.Direction             =   EncodedStringTable.LookupString(-2032606896);
            this.LiftDistance          =   a.ZLiftDistance;
            this.SlideTiltValue        =   0f;
            // The flag is true only when the profile's anti-aliasing setting maps to more than one
            // sample, so 1 sample gives false and 4 give true. AntiAliasingValue below is set to 3
            // no matter what this gives.
            this.AntiAliasing          =   FCore.pelleria.PrintProfile.GetAntiAliasingSamples(a.AntiAliasing) > 1;
            this.UseMainLiftGCode      =   false;
            this.AntiAliasingValue     =   3;
            // The cast keeps only the whole part of each speed, so 59.9 becomes 59 when the
            // profile value has a fraction.
            this.LiftFeedRate          =   (int) a.ZLiftSpeed;
            this.BottomLiftFeedRate    =   (int) a.ZLiftSpeedBottom;
            this.LiftRetractRate       =   (int)a.ZLiftSpeedRetract;
            this.ExportOption          =   EncodedStringTable.LookupString(-2032624144);
            this.RenderOutlines        =   false;
            this.OutlineWidth_Inset    =   3;
            this.OutlineWidth_Outset   =   3;
            this.FlipX                 =   d.FlipX;
            this.FlipY                 =   d.FlipY;
            this.Notes                 =   string.Empty;
            // The machine's start and end G-code become the header and footer. Preslice G-code
            // starts empty.
            this.GCodeHeader           =   d.GCodeStart;
            this.GCodeFooter           =   d.GCodeEnd;
            this.GCodePreslice         =   string.Empty;
            // The machine's per-layer G-code is stored as GCodeLift, and GCodeLayer starts empty,
            // so anything that reads these must use GCodeLift for the machine's per-layer text.
            this.GCodeLift             =   d.GCodeLayer;
            this.GCodeLayer            =   string.Empty;
            this.SelectedInk           =   EncodedStringTable.LookupString(-2032624182);
            // The ink settings are built from the same profile and machine pair, so the ink values
            // match the rest of this config.
            this.InkConfig             =   new InkConfig(a, d);
            this.MinTestExposure       =   500;
            this.TextExposureStep      =   200;
            this.ExportPreview         =   EncodedStringTable.LookupString(-2032448853);
            this.UserParameters        =   new List<string>();
            this.ColorImage            =   false;
        }
        public float DotsPermmX          {
            get { return this.dotsPermmX; } set { this.dotsPermmX                   =   value; } }
        public float DotsPermmY          {
            get { return this.dotsPermmY; } set { this.dotsPermmY                   =   value; } }
        public int   XResolution         {
            get { return this.xResolution; } set { this.xResolution                 =   value; } }
        public int   YResolution         {
            get { return this.yResolution; } set { this.yResolution                 =   value; } }
        public int   BlankTime           {
            get { return this.blankTime; } set { this.blankTime                     =   value; } }
        public int   PlatformTemp        {
            get { return this.platformTemp; } set { this.platformTemp               =   value; } }
        public bool  Export              {
            get { return this.export; } set { this.export                           =   value; } }
        public int   ExportSVG           {
            get { return this.exportSVG; } set { this.exportSVG                     =   value; } }
        public bool  ExportPNG           {
            get { return this.exportPNG; } set { this.exportPNG                     =   value; } }
        public int   XOffset             {
            get { return this.xOffset; } set { this.xOffset                         =   value; } }
        public int   YOffset             {
            get { return this.yOffset; } set { this.yOffset                         =   value; } }
        public string Direction          {
            get { return this.direction; } set { this.direction                     =   value; } }
        public float LiftDistance        {
            get { return this.liftDistance; } set { this.liftDistance               =   value; } }
        public float SlideTiltValue      {
            get { return this.slideTiltValue; } set { this.slideTiltValue           =   value; } }
        public bool  AntiAliasing        {
            get { return this.antiAliasing; } set { this.antiAliasing               =   value; } }
        public bool  UseMainLiftGCode    {
            get { return this.useMainLiftGCode; } set { this.useMainLiftGCode       =   value; } }
        public int   AntiAliasingValue   {
            get { return this.antiAliasingValue; } set { this.antiAliasingValue     =   value; } }
        public int   LiftFeedRate        {
            get { return this.liftFeedRate; } set { this.liftFeedRate               =   value; } }
        public int   BottomLiftFeedRate  {
            get { return this.bottomLiftFeedRate; } set { this.bottomLiftFeedRate   =   value; } }
        public int   LiftRetractRate     {
            get { return this.liftRetractRate; } set { this.liftRetractRate         =   value; } }
        public string ExportOption       {
            get { return this.exportOption; } set { this.exportOption               =   value; } }
        public bool  RenderOutlines      {
            get { return this.renderOutlines; } set { this.renderOutlines           =   value; } }
        public int   OutlineWidth_Inset  {
            get { return this.outlineWidthInset; } set { this.outlineWidthInset     =   value; } }
        public int   OutlineWidth_Outset {
            get { return this.outlineWidthOutset; } set { this.outlineWidthOutset   =   value; } }
        public bool  FlipX               {
            get { return this.flipX; } set { this.flipX                             =   value; } }
        public bool  FlipY               {
            get { return this.flipY; } set { this.flipY                             =   value; } }
        public bool ColorImage           {
            get { return this.colorImage; } set { this.colorImage                   =   value; } }
        public string Notes              {
            get { return this.notes; } set { this.notes                             =   value; } }
        public string GCodeHeader        {
            get { return this.gCodeHeader; } set { this.gCodeHeader                 =   value; } }
        public string GCodeFooter        {
            get { return this.gCodeFooter; } set { this.gCodeFooter                 =   value; } }
        public string GCodePreslice      {
            get { return this.gCodePreslice; } set { this.gCodePreslice             =   value; } }
        public string GCodeLift          {
            get { return this.gCodeLift; } set { this.gCodeLift                     =   value; } }
        public string GCodeLayer         {
            get { return this.gCodeLayer; } set { this.gCodeLayer                   =   value; } }
        public string SelectedInk        {
            get { return this.selectedInk; } set { this.selectedInk                 =   value; } }
        public InkConfig InkConfig       {
            get { return this.inkConfig; } set { this.inkConfig                     =   value; } }
        public int MinTestExposure       {
            get { return this.minTestExposure; } set { this.minTestExposure         =   value; } }
        public int TextExposureStep      {
            get { return this.textExposureStep; } set { this.textExposureStep       =   value; } }
        public string ExportPreview      {
            get { return this.exportPreview; } set { this.exportPreview             =   value; } }
        public List<string> UserParameters {
            get { return this.userParameters; } set { this.userParameters           =   value; } }
        /// <summary>
        /// The returned string is the path the XML was written to: a with a fixed file name from
        /// EncodedStringTable added. The caller needs this return value to know the full file name.
        /// </summary>
        public string SaveToXml(string a) {
            XmlSerializer d =                           new XmlSerializer(typeof(SliceBuildConfig));
            a                                          +=                EncodedStringTable.LookupString(-2032624167);
            // XmlWriter.Create with a path creates the file, or overwrites it if it already
            // exists. The writer settings come from XmlAndTextHelper, and the using block closes
            // the file even if Serialize throws.
            using (XmlWriter o = XmlWriter.Create(a,    XmlAndTextHelper.CreateWriterSettings())){   d.Serialize(o, this);
                                                                               o.Close();  }
            return a;
        }
    }
    [Serializable]
    public sealed class manifest {
        /// <summary>
        /// Needed by XmlSerializer. The lists and the SliceProfile and GCode entries stay null here
        /// until they are set.
        /// </summary>
        public manifest() {
        }
        /// <summary>
        /// Takes slice names from the job a and model names from the global scene state, so the
        /// result depends on what is loaded in SceneState when this runs.
        /// </summary>
        public manifest(SliceJob a) {
            this.VectorSlices  =   new List<string>();
            this.Slices        =   new List<Slice>();
            this.Models        =   new List<model>();
            // One Slice entry per job slice, in job order, holding only its file name.
            foreach (FCore.slicer.Slice b in a.Slices) this.Slices.Add(new Slice { name=b.filename });
            int tag = 0;
            // Only scene objects whose GetAlignment returns DisplayLayer.LoadedManifold are
            // listed, in scene order. SceneState.stlObjects must be enumerable as ObjectGroup, or
            // the cast throws.
            foreach (ObjectGroup d in ((IEnumerable<ObjectGroup>)SceneState.stlObjects).Where(c => c.GetAlignment()==DisplayLayer.LoadedManifold)) {
                model @do =       new model { name=d.Label, tag=tag }; this.Models.Add(@do);
            }
            // This uses the same EncodedStringTable entry that SliceBuildConfig.SaveToXml appends
            // to its path, so the manifest names the file that method writes.
            this.SliceProfile =  new SliceProfile  { name= EncodedStringTable.LookupString(-2032624167) };
            this.GCode        =  new GCode         { name= EncodedStringTable.LookupString(-2032641567) };
        }
        public List<model>      Models        { get; set; }
        public List<Slice>      Slices        { get; set; }
        /// <summary>
        /// Always an empty list after the job constructor. Nothing here adds to it.
        /// </summary>
        public List<string>     VectorSlices  { get; set; }
        public SliceProfile     SliceProfile  { get; set; }
        public GCode            GCode         { get; set; }

        /// <summary>
        /// Works the same way as SliceBuildConfig.SaveToXml but uses its own file-name entry. It
        /// overwrites any existing file at that path and returns the full path it wrote.
        /// </summary>
        public string SaveToXml(string a) {
            XmlSerializer d =                                      new XmlSerializer(typeof(manifest));
            a                                                     +=                 EncodedStringTable.LookupString(-2032624601);
            using (XmlWriter o = XmlWriter.Create(a,               XmlAndTextHelper.CreateWriterSettings())){ d.Serialize(o, this);
                                                                                               o.Close();  }
            return a;
        }
    }
}
namespace ZalvaRa {
    [Serializable]
    public  class Launcher {
        /// <summary>
        /// Passes the arguments unchanged to Program.RunApplication and returns when it returns.
        /// </summary>
        public static void Launch(string[] args) {
            Program.RunApplication(args);
        }
    }
}
