/*
 * Applies mirroring to every contour of a layer by passing per-axis factors of 1 or -1 to
 * ScalePoints. The factors come once from the machine's flip flags at construction.
 */
#region

using FCore;
using System.Windows.Forms;

#endregion

namespace ZalvaRa;

internal sealed class FlipScaler : ActionHandlerBase
{
    private double flipFactorX;    //x轴镜像系数，1或者-1
    private double flipFactorY; //y轴镜像系数，1或者-1
    private bool flipEnabled; //初始状态为false，仅当镜像功能开通时初始化为true
    /// <summary>
    /// With only FlipX set, the factors are (-1, 1). With neither set, they are (1, 1) and
    /// flipEnabled stays false.
    /// </summary>
    public FlipScaler(pelleria.Machine machine) : base(ResourceStrings2.lib() + ResourceStrings.GetString(1582503838) + ResourceStrings2.lic())
    {
        var ftempValueX= machine.FlipX? -1 :1;
        flipFactorX = ftempValueX;
  
  
        var ftempValueY = machine.FlipY? -1 : 1;
       flipFactorY =ftempValueY;
        //都为false，则无镜像效果
        if (machine.FlipX || machine.FlipY)
        {
            flipEnabled = true;
        }
    }

    public override void HandleAction(Layer sourceUnit)
    {
        // The contour list is fetched even when flipping is off and the method returns.
        var contours = sourceUnit.GetContourList();
        //只有初始化2个系数都为1时，镜像没打开
        if (!flipEnabled)
        {
            return;
        }

        // Only the scaling loop is timed, so the skipped case records no timing.
        System.Diagnostics.Stopwatch sw = StartTimer();
        foreach (var contour in contours)
        {
            contour.ScalePoints((float)flipFactorX, (float)flipFactorY);
        }
        StopTimer(sw);
    }
}
