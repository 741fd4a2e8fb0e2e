/*
 * Wraps an ObjectGroup as per-object display values that are read and written through Get/Set
 * pairs. The constructor copies the group's Id and Label, sets opacity to 1, copies to 1 and the
 * lock state to null. When the group's first mesh is a MeshModel, it also fills bounds, layer,
 * scale and priority from that mesh and keeps the mesh in Mesh. BuildInfoText and GetLayerLabel
 * turn the stored scale, bounds and layer into display strings, so they report whatever the
 * setters last stored rather than reading the mesh again.
 */
using System;
using FCore.objects;

        internal sealed class ObjectInspector
        {
            private Guid _guid;
            private int _copies;
            private string _name;
            /// <summary>
            /// Three-state lock flag; the constructor sets it to null, and _isHidden is not set
            /// there, so it also starts as null.
            /// </summary>
            private bool? _isLocked;
            private BoundingBox2 _bounds;
            private int _layer;
            private float _scale;
            private int _priority;
            private bool? _isHidden;
            private float _opacity;
            public ObjectGroup Source;
            public MeshModel Mesh;
            public ImportOperation Host;
            /// <summary>
            /// Starts true, and the constructor does not change it.
            /// </summary>
            public bool IsEnabled = true;

            public ObjectInspector(ObjectGroup source, ImportOperation host)
            {
                // A null source throws NullReferenceException here, before any field is set.
                SetId(source.Id);
                Host = host;
                SetName(source.Label);
                SetIsLocked(null);
                SetOpacity(1f);
                SetCopies(1);
                // Only a first child that is a mesh fills bounds, layer, scale and priority.
                // Otherwise they keep their zero defaults and Mesh stays null.
                if (source.GetAllMeshes().Count > 0 && source.GetAllMeshes()[0] is MeshModel mesh)
                {
                    SetBounds(mesh.GetBounds());
                    // The layer field receives the mesh's triangle id count, and GetLayerLabel
                    // later prints this number.
                    SetLayer(mesh.GetTriangleIdCount());
                    // The scale field receives the mesh's signed volume, which BuildInfoText
                    // divides by 1000 for display.
                    SetScale(mesh.GetSignedVolume());
                    SetPriority(1);
                    Mesh = mesh;
                }

                Source = source;
            }

            public Guid GetId()
            {
                return this._guid;
            }

            public void SetId(Guid value)
            {
                this._guid = value;
            }

            public int GetCopies()
            {
                return this._copies;
            }

            public void SetCopies(int value)
            {
                this._copies = value;
            }

            public string GetName()
            {
                return this._name;
            }

            public void SetName(string value)
            {
                this._name = value;
            }

            public bool? GetIsLocked()
            {
                return this._isLocked;
            }

            public void SetIsLocked(bool? value)
            {
                this._isLocked = value;
            }

            public BoundingBox2 GetBounds()
            {
                return this._bounds;
            }

            public void SetBounds(BoundingBox2 value)
            {
                this._bounds = value;
            }

            public int GetLayer()
            {
                return this._layer;
            }

            public void SetLayer(int value)
            {
                this._layer = value;
            }

            public float GetScale()
            {
                return this._scale;
            }

            public void SetScale(float value)
            {
                this._scale = value;
            }

            public int GetPriority()
            {
                return this._priority;
            }

            public void SetPriority(int value)
            {
                this._priority = value;
            }

            public bool? GetIsHidden()
            {
                return this._isHidden;
            }

            public void SetIsHidden(bool? value)
            {
                this._isHidden = value;
            }

            public float GetOpacity()
            {
                return this._opacity;
            }

            public void SetOpacity(float value)
            {
                this._opacity = value;
            }

            public string BuildInfoText()
            {
                Vector33 size = GetBounds().GetSize();
                string dimensions = string.Format(EncodedStringTable.LookupString(-2032651324), size.X, size.Y, size.Z);
                // The stored value is divided by 1000 before formatting, so a stored 2500 is shown
                // as 2.5.
                float volume = GetScale() / 1000f;
                // The first line is a localized label, a separator, the volume in the table format
                // and a suffix; Environment.NewLine then puts the X, Y and Z dimensions on a
                // second line.
                return string.Concat(LocalizedStrings.ResourceText1202() + EncodedStringTable.LookupString(-2032513939) + volume.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032651743), Environment.NewLine, dimensions);
            }

            public string GetLayerLabel()
            {
                // Layer number, a table separator, then localized text; when the constructor found
                // no mesh, this number is 0.
                return GetLayer().ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032500509();
            }
        }
