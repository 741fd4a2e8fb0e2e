/// <summary>
/// Fades the nonzero bytes of a mask buffer by a thickness derived from the frame number, and both
/// ApplyFade overloads do identical work in place. A thickness inside [minCm, maxCm] turns every
/// nonzero byte into a grey that falls linearly from 255 toward 127. Any other thickness sets them
/// to 255, and zero bytes are never changed. Each pass is timed between StartTiming and StopTiming.
/// </summary>
class AlphaFadeEffect : ExposureInfo
{
    float minCm;
    float maxCm;
    float refreshRate;
    public AlphaFadeEffect(float mincm, float maxcm, float refresh) : base(ResourceStrings2.AlphaFadeName(), true)
    {
        refreshRate = refresh;
        minCm = mincm;
        maxCm = maxcm;
        AppSettings.SetLicenseVerified(false);
    }
    public override void ApplyFade(byte[] buffer, int frame)
    {
        System.Diagnostics.Stopwatch stopwatch = StartTiming();
        // Equals (frame - 0.5) * refreshRate / 1000, the middle of that frame's layer: refreshRate
        // 50 and frame 3 give 0.125.
        float currentthickness = -refreshRate / 1000 * 0.5f + frame * (refreshRate / 1000);

        if (currentthickness >= minCm && currentthickness <= (maxCm))
        {
            float ifo = (currentthickness - minCm) / (maxCm - minCm);
            // ifo runs from 0 to 1 across the range, so ifo 0.5 gives 255 - 64 = 191.
            byte newcolor = (byte)ArrayUtil2.ClampInt(255 - (int)(128 * ifo), 255, 0);

            for (int i = 0; i < buffer.Length; i++)
                if (buffer[i] != 0)
                    buffer[i] = newcolor;
        }
        else
        {
            for (int i = 0; i < buffer.Length; i++)
                if (buffer[i] != 0)
                    buffer[i] = 255;
        }


        StopTiming(stopwatch);



    }

    public override void ApplyFade(byte[] source, int width, int frame)
    {


        System.Diagnostics.Stopwatch stopwatch = StartTiming();
        float currentthickness = -refreshRate / 1000 * 0.5f + frame * (refreshRate / 1000);

        if (currentthickness >= minCm && currentthickness <= (maxCm))
        {
            float ifo = (currentthickness - minCm) / (maxCm - minCm);
            byte newcolor = (byte)ArrayUtil2.ClampInt(255 - (int)(128 * ifo), 255, 0);

            for (int i = 0; i < source.Length; i++)
                if (source[i] != 0)
                    source[i] = newcolor;
        }
        else
        {
            for (int i = 0; i < source.Length; i++)
                if (source[i] != 0)
                    source[i] = 255;
        }


        StopTiming(stopwatch);

    }
}
