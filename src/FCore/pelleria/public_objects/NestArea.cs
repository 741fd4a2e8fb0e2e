/*
 * Holds one named, colored area, described by X and Y coordinate lists and tied to a machine by
 * its guid, with enabled and selected flags. Every field has a default, so a bare instance already
 * has fresh ids and empty coordinate lists. CloneForMachine copies the area for another machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FCore.pelleria.public_objects
{
    /// <summary>
    /// NestArea settings
    /// </summary>
    [Serializable]
    public sealed class NestArea
    {
        /// <summary>
        /// Each new instance gets its own random ids. The setters can replace them, as
        /// CloneForMachine does when it moves a copy to another machine.
        /// </summary>
        private Guid id = Guid.NewGuid();
        private Guid machineId = Guid.NewGuid();
        private string name = string.Concat(LocalizedStrings.LocalizedText2032495740(), EncodedStringTable.LookupString(-2032513257), LocalizedStrings.LocalizedText200());
        private string color = "Black";
        private bool enabled = false;
        private bool selected = false;
        /// <summary>
        /// The coordinates are kept in two separate lists. The setters store the given list itself,
        /// so the caller and this object share it.
        /// </summary>
        private List<float> listXCoordinates = new List<float>();
        private List<float> listYCoordinates = new List<float>();

        public NestArea()
        {
        }

        /// <summary>
        /// The area guid
        /// </summary>
        public Guid Id { get => id; set => id = value; }

        /// <summary>
        /// The machine guid
        /// </summary>
        public Guid AMachineId { get => machineId; set => machineId = value; }

        /// <summary>
        /// Name of the area
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Area color
        /// </summary>    
        public string Color { get => color; set => color = value; }

        /// <summary>
        /// Area enabled 
        /// </summary>
        public bool Enabled { get => enabled; set => enabled = value; }

        /// <summary>
        /// Area selected
        /// </summary>    
        public bool Selected { get => selected; set => selected = value; }

        /// <summary>
        /// List of the X coordinates
        /// </summary>    
        public List<float> XCoordinates { get => listXCoordinates; set => listXCoordinates = value; }

        /// <summary>
        /// List of the Y Coordinates
        /// </summary>
        public List<float> YCoordinates { get => listYCoordinates; set => listYCoordinates = value; }

        public NestArea CloneForMachine(Guid newMachineId) 
        {
            // MemberwiseClone copies every field, including the list references. Without the new
            // lists below, the clone and the original would edit the same coordinates.
            var fileSettings = (NestArea)MemberwiseClone();
            // A fresh id keeps the copy distinct from its source. The name, color and the enabled
            // and selected flags carry over unchanged.
            fileSettings.Id = Guid.NewGuid();
            fileSettings.AMachineId = newMachineId;
            fileSettings.XCoordinates = new List<float>();
            fileSettings.XCoordinates.AddRange(this.XCoordinates);
            fileSettings.YCoordinates = new List<float>();
            fileSettings.YCoordinates.AddRange(this.YCoordinates);
            return fileSettings;
        }
    }
}
