/*
 * Keeps product media entries as one JSON file per entry in a media folder under the application
 * data folder, and picks entries from there for the splash screen and the welcome box. Save writes
 * an instance to a path built from its MediaId, LoadAll reads every file back, and GetSplashBitmap
 * and FindWelcomeMedia filter that list by Type. Images are held as base64 text and turned into
 * SkiaSharp bitmaps by DecodeBitmap, while ClearStorage empties the folder.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace FCore.pelleria
{
    [Serializable()]
    public sealed class ProductMediaDto
    {
        private Guid _mediaid;
        private string _title;
        private DateTime _updatedutc;
        private string _url;
        private string _text;
        private ProductMediaType _type;
        /// <summary>
        /// Encoded image bytes; DecodeBitmap converts them, and an empty value makes
        /// GetSplashBitmap fall back to the default bitmap.
        /// </summary>
        private string _imagebase64;
        /// <summary>
        /// Returned alongside the splash image by GetSplashBitmap; fallback results carry 0
        /// instead.
        /// </summary>
        private int _splashscreendelayms;
        public Guid MediaId
        {
            get
            {
                return _mediaid;
            }
            set
            {
                _mediaid = value;
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public DateTime UpdatedUtc
        {
            get
            {
                return _updatedutc;
            }
            set
            {
                _updatedutc = value;
            }
        }
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        public ProductMediaType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public string ImageBase64
        {
            get
            {
                return _imagebase64;
            }
            set
            {
                _imagebase64 = value;
            }
        }
        public int SplashScreenDelayMs
        {
            get
            {
                return _splashscreendelayms;
            }
            set
            {
                _splashscreendelayms = value;
            }
        }

     	/// <summary>
     	/// Serializes this instance as JSON to its MediaId-based path; FileMode.Create truncates an
     	/// existing file, so saving two entries with the same MediaId leaves only the later one on
     	/// disk.
     	/// </summary>
     	public void Save()
     	{
            using (Stream stream = File.Open(GetFilePath(), System.IO.FileMode.Create))
            {
                try
                {
                    JsonSerializer.Serialize(stream, this);
                }
                catch (Exception hex)
                {
                    hex.Message.ToString();
                }
            }
        } // Save()
        /// <summary>
        /// Builds the list from every file in the storage folder in the order the file system
        /// returns them; the folder is not created here, so a missing folder makes GetFiles throw
        /// to the caller.
        /// </summary>
        public static List<ProductMediaDto> LoadAll()
        {
        	List<ProductMediaDto> objectList = new List<ProductMediaDto>();
         	foreach (string str in Directory.GetFiles(GetStorageDirectory()))
            {
                // A file that cannot be opened or parsed is skipped, and a file holding JSON null
                // adds nothing, so one bad file does not stop the others from loading.
                try
                {
                    Stream stream = File.Open(str, System.IO.FileMode.Open);
                    try
                    {
                        stream.Position = 0L;
                        ProductMediaDto productMediaDto = JsonSerializer.Deserialize<ProductMediaDto>(stream);
                        stream.Close();
                        if (productMediaDto != null)
                        {
                            objectList.Add(productMediaDto);
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return objectList;
        }
        public SKBitmap DecodeBitmap()
        {
            // Convert.FromBase64String throws on a null or malformed ImageBase64; GetSplashBitmap
            // checks for empty text before calling this.
            return SKBitmap.Decode(System.Convert.FromBase64String(ImageBase64));
        } // DecodeBitmap()
        /// <summary>
        /// Returns null only when no default splash bitmap is set; otherwise returns a stored
        /// splash entry's image and delay, or the default bitmap with delay 0 when there is no
        /// usable entry or any step throws.
        /// </summary>
        public static Tuple<SKBitmap, int> GetSplashBitmap()
        {
            if (ColorPalette.SplashBitmap == null)
                return null;

            List<ProductMediaDto> list = default(List<ProductMediaDto>);
            SKBitmap skbitmap = ColorPalette.SplashBitmap;
            try
            {
                List<ProductMediaDto> all = LoadAll();
                List<ProductMediaDto> list2 = (all.Where((ProductMediaDto t) => t.Type == ProductMediaType.SplashScreen_700x473_px)).ToList<ProductMediaDto>();
                list = list2;
                if (list.Count == 0)
                {
                    return new Tuple<SKBitmap, int>(skbitmap, 0);
                }
                int num3 = 0;
                if (list.Count > 1)
                {
                    // The clamp keeps the random index inside the list: with three entries it is
                    // forced into 0..2 whatever RandomInt returns.
                    num3 = MathUtil.Clamp(RandomUtils.RandomInt(0, list.Count), 0, list.Count - 1);
                }
                ProductMediaDto productMediaDto = list[num3];
                if (string.IsNullOrEmpty(productMediaDto.ImageBase64))
                {
                    return new Tuple<SKBitmap, int>(skbitmap, 0);
                }
                SKBitmap image = productMediaDto.DecodeBitmap();
                return new Tuple<SKBitmap, int>(image, productMediaDto.SplashScreenDelayMs);
            }
            catch (Exception ex)
            {
            }
            return new Tuple<SKBitmap, int>(skbitmap, 0);
        } // GetSplashBitmap()

        /// <summary>
        /// Returns the first entry of either welcome type in file enumeration order, or null when
        /// none exists or loading fails; image and text entries compete equally, so the result's
        /// Type tells which kind was found.
        /// </summary>
        public static ProductMediaDto FindWelcomeMedia()
        {
            List<ProductMediaDto> list = default(List<ProductMediaDto>);
            ProductMediaDto result = null;
            try
            {
                List<ProductMediaDto> all = LoadAll();
                List<ProductMediaDto> list2 = (
                    from t in all
                    where t.Type == ProductMediaType.WelcomeBoxImage_300x400_px
                          || t.Type == ProductMediaType.WelcomeBoxText
                    select t).ToList<ProductMediaDto>();
                list = list2;
                if (list.Count > 0)
                {
                    return list.First<ProductMediaDto>();
                }
            }
            catch (Exception ex )
            {
            }
            return result;
        } // FindWelcomeMedia()

        public string GetFilePath()
        {
            // The folder is created on demand so that Save can open a file inside it.
            if (!Directory.Exists(GetStorageDirectory()))
            {
                Directory.CreateDirectory(GetStorageDirectory());
            }
            Guid id = MediaId;
        	// The path is the storage directory string followed directly by the MediaId text and a
        	// fixed suffix from the string table.
        	return GetStorageDirectory() + id.ToString() + EncodedStringTable.LookupString(-2032502826);
        } // GetFilePath()

        public static string GetStorageDirectory()
        {
	        string folderpath = AppStartup.GetDataFolder();
	        return FileSystemHelper.JoinPaths(new string[] { folderpath, EncodedStringTable.LookupString(-2032645392) });
        } // GetStorageDirectory()

        /// <summary>
        /// Ensures the folder exists before clearing it; a failure while clearing is written to the
        /// console and rethrown to the caller.
        /// </summary>
        public static void ClearStorage()
        {
            if (!Directory.Exists(ProductMediaDto.GetStorageDirectory()))
            {
                Directory.CreateDirectory(ProductMediaDto.GetStorageDirectory());
            }
            try
            {
                string mediaPath = ProductMediaDto.GetStorageDirectory();
                FileSystemHelper.ClearDirectory(mediaPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        } // ClearStorage()

    } // ProductMediaDto
}
