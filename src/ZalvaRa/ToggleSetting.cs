/*
 * Describes a boolean setting: value type, current and default values, tooltip, display name, and
 * visibility and enabled flags, matching ToggleItem and ToggleOption. Each accessor only reads or
 * writes its field, so nothing ties the current value to the default. Booleans start false and
 * strings start null.
 */
namespace ZalvaRa
{
    internal sealed class ToggleSetting
    {
        private string valueType;
        private bool currentValue;
        private bool defaultValue;
        private string tooltipText;
        private string showName;
        private bool isVisible;
        private bool isEnabled;

        public string ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
            }
        }

        /// <summary>
        /// Holds the live state; defaultvalue is never copied here automatically.
        /// </summary>
        public bool currentvalue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }

        public bool defaultvalue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        public string tooltip
        {
            get
            {
                return tooltipText;
            }
            set
            {
                tooltipText = value;
            }
        }

        public string showname
        {
            get
            {
                return showName;
            }
            set
            {
                showName = value;
            }
        }

        /// <summary>
        /// False until set, so a new setting is hidden.
        /// </summary>
        public bool visible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }

        /// <summary>
        /// False until set, so a new setting is disabled.
        /// </summary>
        public bool enable
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
    }
}
