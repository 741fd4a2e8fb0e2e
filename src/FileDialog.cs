/*
 * Shows a panel with a gallery of illumination images and a key-value item holding the full path
 * of the chosen one. The constructor loads the image paths and builds a name and a 16×16 thumbnail
 * for each path. It then creates the items and connects the gallery's selection to the key-value
 * item. GetSelectedFileName reads from that item. The two change overrides keep the PrimaryChanged
 * flag and the shown path in step.
 */
#nullable enable
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

    /// <summary>
    /// Panel for choosing an illumination image and the exposure settings.
    /// </summary>
    internal sealed partial class FileDialog : ChartViewBase
    {
        private List<string> imagePaths;

        private List<string> imageNames;

        private List<SKBitmap> thumbnails;

        private IntegerInput imageSelector;

        public bool PrimaryChanged;

        private INamedItem exposureItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mzg(), null);

        private INamedItem offTimeItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mzj(), null);

        private IDisplaySettings exposureGroup = AppHost.ControlToolkit.CreateSelectableItem(null);

        private IDisplaySettings offTimeGroup = AppHost.ControlToolkit.CreateSelectableItem(null);

        private IColorItem headerItem = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.mzk());

        private IToggleItem selectedImage = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582417012), string.Empty);

        public FileDialog(ItemEventArgs uwXmlClass0)
            : base(uwXmlClass0, ResourceStrings2.mpq(), true, true, false)
        {
            // The path list comes from the platform services by a resource key. imagePaths,
            // imageNames and thumbnails are filled in the same loop order, so gallery index i maps
            // to imagePaths[i].
            imagePaths = Enumerable.ToList(AppHost.GetPlatformServices().__nd9326c7e67103a438dad33ba(ResourceStrings.GetString(1582501786)));
            imageNames = new List<string>();
            thumbnails = new List<SKBitmap>();

            foreach (string current in imagePaths)
            {
                imageNames.Add(Path.GetFileName(current));
                SKBitmap sKBitmap = AppHost.GetPlatformServices().__nfa6f63c422b3e71f1d732675(current);
                if (sKBitmap != null)
                {
                    SKBitmap item = BitmapHelpers.ResizeBitmap(sKBitmap, 16, 16);
                    thumbnails.Add(item);
                }
                else
                {
                    // A path whose bitmap cannot be loaded still gets a blank 16×16 thumbnail, so
                    // the three lists keep equal lengths.
                    thumbnails.Add(new SKBitmap(16, 16, false));
                }
            }
            // imageSelector is only created inside InitializeItems, so the selection handler can
            // only be attached after this call.
            InitializeItems();
            imageSelector.AddSelectionChangedHandler(new EventHandler((sender, e) =>
            {
                // -1 means no gallery entry is chosen, and the shown path then keeps its previous
                // text.
                if (imageSelector.GetChosenIndex() != -1)
                {
                    selectedImage.SetDisplayedText(imagePaths[imageSelector.GetChosenIndex()]);
                }
            }));
        }

        private void InitializeItems()
        {
            // The base chart is built before the groups are filled and added to Model along with
            // the base layout item.
            BuildChart(true);
            exposureGroup.SetPalette(new float[] { 100f });
            offTimeGroup.SetPalette(new float[] { 100f });
            imageSelector = AppHost.ControlToolkit.CreateGallery(ResourceStrings.GetString(1582392581), null, imageNames, thumbnails);
            exposureGroup.SetOptions(new object[] { imageSelector });
            selectedImage.Order(350);
            offTimeGroup.SetOptions(new object[] { selectedImage });
            exposureItem.AddChild(exposureGroup);
            offTimeItem.AddChild(offTimeGroup);
            ((ISceneNode)Model).AddChildren(new IPropertyBag[] {
                this.headerItem,
                this.exposureItem,
                this.offTimeItem,
                this.layout
            });
        }


        /// <summary>
        /// Returns the path of the selected illumination image.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedFileName()
        {
            return this.selectedImage.Heading();
        }

        protected override void OnPrimaryChanged(object sender, EventArgs e)
        {
            // This only raises the flag, which stays true until OnSecondaryChanged resets it.
            this.PrimaryChanged = true;
        }

        protected override void OnSecondaryChanged(object sender, EventArgs e)
        {
            // Empties the same item the selection handler fills, and resets the flag that
            // OnPrimaryChanged sets.
            this.selectedImage.SetDisplayedText(string.Empty);
            this.PrimaryChanged = false;
        }

    }
