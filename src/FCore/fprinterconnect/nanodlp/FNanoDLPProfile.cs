/*
 * Stores a profile's id, title, description, cure time and depth as settable properties.
 */
using FCore;
using OpenTK;
using SkiaSharp;

namespace FCore.fprinterconnect.nanodlp;

class FNanoDLPProfile
{
    int ProfileID_;
    string Title_;
    string Desc_;
    float CureTime_;
    float Depth_;

    public int ProfileID { get { return ProfileID_; } set { ProfileID_ = value; } }
    public string Title { get { return Title_; } set { Title_ = value; } }
    public string Desc { get { return Desc_; } set { Desc_ = value; } }
    public float CureTime { get { return CureTime_; } set { CureTime_ = value; } }
    public float Depth { get { return Depth_; } set { Depth_ = value; } }

    /// <summary>
    /// Joins id, title, depth and cure time plus "ms", in the current culture. Format 0.00# keeps
    /// two to three decimals, so 3, A, 0.05 and 2500 give 3,A,0.05,2500.00ms. Desc is left out.
    /// </summary>
    public override string ToString()
    {
        return ProfileID + "," + Title + "," + Depth.ToString("0.00#") + "," + CureTime.ToString("0.00#") + "ms";
    }
}
