/*
 * Describes how a numeric field is shown and edited, with its limits, step, unit, decimals, label
 * and category, and GetMinMax reads that description back for one named field of a given type.
 * GetMinMax reads the attribute's recorded metadata through CustomAttributeData instead of
 * creating the attribute. It fills a fresh instance with defaults, overwrites them with each named
 * argument it finds, and finally appends the Letter suffix to the label.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace FCore.pelleria
{
	[AttributeUsage(AttributeTargets.Field)]
    internal class FRangeAttribute : Attribute
    {
        public float Min { get; set; }
        public float Max { get; set; }
        public float Delta { get; set; }
        public bool Editable { get; set; }
        public string Name { get; set; }
        public bool NameVisible { get; set; }
        public string Unit { get; set; }
        public int Decimals { get; set; }
        public string Letter { get; set; }
        public bool ControlVisible { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// Only fields that Type.GetFields returns are searched, so a property or non-public field
        /// of that name falls through to the defaults.
        /// </summary>
        public static FRangeAttribute GetMinMax(Type o, string property)
        {
            var variable = new
            {
                PROPERTYNAME = property
            };
            // These defaults are what the caller gets when the field or its attribute is missing;
            // for example "Gain" with no attribute yields Name "Gain - ", Decimals -1,
            // ControlVisible true and zero limits.
            var x = new FRangeAttribute();
            x.Decimals = -1;
            x.Name = variable.PROPERTYNAME + " - ";
            x.ControlVisible = true;
            var info = o.GetFields().Where(a => a.Name == variable.PROPERTYNAME).FirstOrDefault();
            if (info is not null)
            {
                // The attribute is matched by the simple name of its type, not by type identity.
                var a = info.GetCustomAttributesData().Where(a => a.Constructor.DeclaringType.Name == "FRangeAttribute").FirstOrDefault();
                if (a is not null)
                {
                    // Min, Max, Delta and Editable are unboxed without a null check, so the
                    // attribute on the field must set all four.
                    var item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Min").FirstOrDefault();
                    x.Min = (float)item.TypedValue.Value;

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Max").FirstOrDefault();
                    x.Max = (float)item.TypedValue.Value;

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Delta").FirstOrDefault();
                    x.Delta = (float)item.TypedValue.Value;

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Editable").FirstOrDefault();
                    x.Editable = (bool)item.TypedValue.Value;

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Name").FirstOrDefault();
                    // The attribute's Name replaces the default label entirely, so the " - "
                    // suffix appears only when no attribute is found.
                    x.Name = LocalizedText.Localize((string)item.TypedValue.Value);

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "NameVisible").FirstOrDefault();
                    if (item.TypedValue.Value is not null)
                    {
                        x.NameVisible = (bool)item.TypedValue.Value;
                    }

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Unit").FirstOrDefault();
                    x.Unit = (string)item.TypedValue.Value;
                    // Unit is never left null once an attribute is found.
                    if (x.Unit is null)
                    {
                        x.Unit = "";
                    }

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Letter").FirstOrDefault();
                    x.Letter = (string)item.TypedValue.Value;

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Category").FirstOrDefault();
                    // Category stays null unless a non-empty value was given.
                    if (item.TypedValue.Value is not null)
                    {
                        if (!string.IsNullOrEmpty(item.TypedValue.Value.ToString()))
                        {
                            x.Category = LocalizedText.Localize((string)item.TypedValue.Value);
                        }
                    }

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "Decimals").FirstOrDefault();
                    if (item.TypedValue.Value is not null)
                    {
                        x.Decimals = (int)item.TypedValue.Value;
                    }
                    // An omitted Decimals or an explicit -1 both become 1, but only inside this
                    // branch; without an attribute the -1 default is returned as is.
                    if (x.Decimals == -1)
                    {
                        x.Decimals = 1;
                    }

                    item = a.NamedArguments.Where(a => a.MemberInfo.Name == "ControlVisible").FirstOrDefault();
                    if (item.TypedValue.Value is not null)
                    {
                        x.ControlVisible = (bool)item.TypedValue.Value;
                    }
                }
            }
            // With Name "Gain" and Letter "B" the label ends as the localized "Gain" followed by
            // "Kamera B ".
            if (!string.IsNullOrEmpty(x.Letter))
            {
                x.Name += "Kamera " + x.Letter + " ";
            }
            return x;
        }
    }
}
