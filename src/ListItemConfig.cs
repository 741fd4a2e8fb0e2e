/*
 * Holds one list-based setting: integer current and default values, a list of shown items and a
 * list of value items, plus tooltip, display name, and visible and enabled flags. Each property
 * passes straight through to its private field. Nothing checks that the two lists match in length
 * or that the integers relate to them.
 */
using System.Collections.Generic;

sealed class ListItemConfig {
        string valueType;
        int currentValue;
        int defaultValue;
        string toolTipText;
        string displayName;
        bool isVisible;
        bool isEnabled;
        List<object> showItems;
        List<object> valueItems;
        public string ValueType {
            get { return valueType; }
            set { valueType = value; }
        }
        public int currentvalue {
            get { return currentValue; }
            set { currentValue = value; }
        }
        public int defaultvalue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
        public string tooltip {
            get { return toolTipText; }
            set { toolTipText = value; }
        }
        public string showname {
            get { return displayName; }
            set { displayName = value; }
        }
        public bool visible {
            get { return isVisible; }
            set { isVisible = value; }
        }
        public bool enable {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
        /// <summary>
        /// Returns the stored list itself, so changes made through it alter this object; valuelist
        /// behaves the same way.
        /// </summary>
        public List<object> showlist {
            get { return showItems; }
            set { showItems = value; }
        }
        public List<object> valuelist {
            get { return valueItems; }
            set { valueItems = value; }
        }
    }
