using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class TextParameter {
    public string Type {get;set;}
    public string currentvalue {get;set;}
    public string defaultvalue {get;set;}
    public string tooltip {get;set;}
    public string showname {get;set;}
    public bool visible {get;set;}
    public bool enable {get;set;}
}
