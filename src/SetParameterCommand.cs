/*
 * Sets one named property on a settings object from a text value, and supplies a comparer that
 * orders dash- or underscore-separated version strings. Run parses the arguments into a
 * SettingItem2 and hands it to Execute. Execute picks the target object from SceneState by setting
 * type, finds the property by reflection, converts the text to the property's type and logs the
 * result. Each failure inside Execute logs to the console and returns CommandResult.Error, while
 * bad arguments give InvalidArguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;



/// <summary>
/// Compares strings part by part after splitting on '-' and '_', treating a part as an integer when
/// both sides parse and as text otherwise. For example, '1_10' against '1_9' splits to [1,10] and
/// [1,9]; the first parts match and 10 beats 9, so the result is 1. Split results are cached per
/// distinct string until Dispose.
/// </summary>
internal sealed class VersionComparer<T> : IComparer<string>, IDisposable{
    private bool _name;
    private Dictionary<string,string[]> _cache = new Dictionary<string,string[]>();
    /// <summary>
    /// Passing false negates every non-zero result, which turns the order into descending.
    /// </summary>
    public VersionComparer(bool s=true) {
        _name=s;
    }

    int IComparer<string>.Compare(string x, string y) {
        if (x==y) {
            return 0;
        }
        string[] a;
        // A null argument that differs from the other fails here, because Dictionary rejects null
        // keys.
        if (!_cache.TryGetValue(x,out a)) {
            a = Regex.Split(x.Replace("-[A-Za-z]",""),"[-_]");
            _cache.Add(x,a);
        }
        string[] b;
        if (!_cache.TryGetValue(y,out b)) {
            b = Regex.Split(y.Replace("-[A-Za-z]",""),"[-_]");
            _cache.Add(y,b);
        }
        int i;
        for(i=0;i<a.Length && i<b.Length;i++) {
            if (a[i]!=b[i]) {
                int f = ComparePart(a[i],b[i]);
                if (!_name) {
                    return -f;
                }
                else {
                    return f;
                }
            }
        }
        // When all shared parts match, the string with more parts compares as smaller: '1' against
        // '1_2' gives 1.
        int e;
        if (b.Length > a.Length) {
            e=1;
        }
        else if (a.Length > b.Length) {
            e=-1;
        }
        else {
            e=0;
        }
        if (!_name) {
            return -e;
        }
        else {
            return e;
        }
    }

    private static int ComparePart(string s1,string s2) {
        string a=s1;
        int n;
        if (int.TryParse(a,out n)) {
            int i;
            if (int.TryParse(s2, out i)) {
                return n.CompareTo(i);
            }
        }
        // Text parts use string.CompareTo, which is culture-sensitive.
        return s1.CompareTo(s2);
    }

    public void Dispose() {
        _cache.Clear();
        _cache = null;
    }
}

internal sealed class SetParameterCommand : ElementBase2 {
    public SetParameterCommand() : base("-setpelleria") {
        SetCategory(string.Empty);
        SetDescription(string.Empty);
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(2);
    }
    public override string GetTag() {
        return string.Empty;
    }
    public override string GetDescription() {
        return string.Empty;
    }
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
    }
    public CommandResult Execute(SettingItem2 com) {
        // Falls back to SceneState.GetSettings() for any setting type other than the three profile
        // kinds checked below.
        object obj = SceneState.GetSettings();
        if (com.SettingType == FCore.pelleria.FSettingType.PrintProfile) {
            obj = SceneState.GetPrintProfile();
        }
        else if (com.SettingType == FCore.pelleria.FSettingType.PrinterProfile) {
            obj = SceneState.GetMachine();
        }
        else if (com.SettingType == FCore.pelleria.FSettingType.SupportProfile) {
            obj = SceneState.GetSupportProfile();
        }
        // The property name must match exactly, including case, and only public properties of the
        // object's runtime type are searched.
        System.Reflection.PropertyInfo pi = (from p in obj.GetType().GetProperties() where p.Name.Equals(com.Name) select p).FirstOrDefault();
        if (pi==null) {
            AppStartup.LogConsole("Property value is not valid. : "+com.Name);
            return CommandResult.Error;
        }
        try {
            // Dispatch is by the CLR type name, so only bool, float, double, int and string are
            // accepted. Number parsing follows the current culture, so '1.5' may fail where the
            // decimal separator is a comma.
            if (pi.PropertyType.Name.Equals("Boolean")) {
                bool r;
                if (bool.TryParse(com.Value,out r)) {
                    pi.SetValue(obj, r,null);
                }
                else {
                    AppStartup.LogConsole("Type Convertor error!( "+com.Value +" -> "+pi.PropertyType.FullName );
                    return CommandResult.Error;
                }
            }
            else if (pi.PropertyType.Name.Equals("Single")) {
                float r1;
                if (float.TryParse(com.Value, out r1)) {
                    pi.SetValue(obj, r1, null);
                }
                else {
                    AppStartup.LogConsole("Type Convertor error!( "+com.Value +" -> "+pi.PropertyType.FullName );
                    return CommandResult.Error;
                }
            }
            else if (pi.PropertyType.Name.Equals("Double")) {
                double r2;
                if (double.TryParse(com.Value, out r2)) {
                    pi.SetValue(obj, r2, null);
                }
                else {
                    AppStartup.LogConsole("Type Convertor error!( "+com.Value +" -> "+pi.PropertyType.FullName );
                    return CommandResult.Error;
                }
            }
            else if (pi.PropertyType.Name.Equals("Int32")) {
                int r3;
                if (int.TryParse(com.Value, out r3)) {
                    pi.SetValue(obj, r3, null);
                }
                else {
                    AppStartup.LogConsole("Type Convertor error!( "+com.Value +" -> "+pi.PropertyType.FullName );
                    return CommandResult.Error;
                }
            }
            else if (pi.PropertyType.Name.Equals("String")) {
                pi.SetValue(obj, com.Value, null);
            }
            else {
                AppStartup.LogConsole("Type Convertor error!( "+com.Value +" -> "+pi.PropertyType.FullName );
                return CommandResult.Error;
            }
        }
        catch (Exception ex) {
            AppStartup.LogConsole(ex.Message);
            return CommandResult.Error;
        }
        // Reads the property back after setting it, so the log shows the value the object actually
        // holds.
        AppStartup.LogConsole(com.SettingType.ToString() + "." + com.Name + " = " + ListUtil.FormatValue(pi.GetValue(obj, null)));
        return CommandResult.Success;
    }
    /// <summary>
    /// Returns InvalidArguments without touching any settings when SettingItem2.Parse rejects the
    /// arguments.
    /// </summary>
    public override CommandResult Run(params string[] args) {
        SettingItem2 com = new SettingItem2();
        if (com.Parse(args)==false) {
            return CommandResult.InvalidArguments;
        } else {
            return Execute(com);
        }
    }
    public override void Save() {
        SettingItem2 cm = new SettingItem2();
        AppStartup.LogConsole(GetName().Replace("Framework.Interface.",string.Empty) + " 수행 오류  : "+cm.DescribeProperties());
    }
}
