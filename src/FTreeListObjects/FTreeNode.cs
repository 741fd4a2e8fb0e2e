using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SkiaSharp;

namespace FTreeListObjects
{
    /// <summary>
    /// A row of the object tree list (TreeListPanel): a name, up to five icon cells (FIcon1 to
    /// FIcon5, listed in FTreeIcons in column order), a selection flag and child rows. FObjectId is
    /// the id of the scene object the row stands for, or null for a grouping row.
    /// </summary>
    public partial class FTreeNode : INotifyPropertyChanged
    {
        private string name;
        private bool selected;
        private bool visible = true;
        private SKBitmap image;

        public FTreeNode()
            : this(string.Empty, null)
        {
        }

        public FTreeNode(string name, Guid? objectId)
        {
            this.name = name ?? string.Empty;
            FObjectId = objectId;
            FChildren = new ObservableCollection<FTreeNode>();
            FTreeIcons = new List<FTreeIcon>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string FName
        {
            get => name;
            set
            {
                name = value ?? string.Empty;
                OnPropertyChanged(nameof(FName));
            }
        }

        public Guid? FObjectId { get; set; }

        public bool FSelected
        {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged(nameof(FSelected));
            }
        }

        public bool FVisible
        {
            get => visible;
            set
            {
                visible = value;
                OnPropertyChanged(nameof(FVisible));
            }
        }

        /// <summary>Image of the name cell, or null.</summary>
        public SKBitmap FImage
        {
            get => image;
            set
            {
                image = value;
                OnPropertyChanged(nameof(FImage));
            }
        }

        /// <summary>Image of the name cell (the same as FImage).</summary>
        public SKBitmap FIcon
        {
            get => FImage;
            set => FImage = value;
        }

        public FTreeIcon FIcon1 { get; set; }

        public FTreeIcon FIcon2 { get; set; }

        public FTreeIcon FIcon3 { get; set; }

        public FTreeIcon FIcon4 { get; set; }

        public FTreeIcon FIcon5 { get; set; }

        /// <summary>The icon cells in column order.</summary>
        public List<FTreeIcon> FTreeIcons { get; }

        public ObservableCollection<FTreeNode> FChildren { get; }

        public void Add(FTreeNode child)
        {
            if (child != null)
            {
                FChildren.Add(child);
            }
        }

        /// <summary>Renames the row.</summary>
        public void Update(string newName)
        {
            FName = newName;
        }

        /// <summary>Runs when the name cell is clicked; tells listeners the row changed.</summary>
        public virtual void Click()
        {
            OnPropertyChanged(nameof(FSelected));
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString() => FName;
    }
}
