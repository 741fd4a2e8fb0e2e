using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal sealed class NumericParameter3
{
    public string Type { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    public int @decimal {  get; set; }        
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public Boolean visible { get; set; }
    public Boolean enable { get; set; }
}
