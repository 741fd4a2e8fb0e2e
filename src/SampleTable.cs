#nullable disable
using System.Collections.Generic;

/// <summary>
/// Sample times are built from start to end inclusive with both grids sized rows by times and
/// columns by count.
/// </summary>
internal sealed class SampleTable {
    public double baseValue;
    public List<double> sampleTimes;
    public byte[,] primaryGrid;
    public byte[,] secondaryGrid;

    public SampleTable( double value, double start, double end, double step, int count ) {
        baseValue = value;
        sampleTimes = new List<double>();
        // The bound end + step / 2 keeps end itself; e.g. start 0, end 1, step 0.5 gives 0, 0.5, 1. A
        // step of zero or less never ends.
        for ( double i = start; i < end + step / 2; i += step ) {
            sampleTimes.Add( i );
        }

        primaryGrid = new byte[sampleTimes.Count, count];
        secondaryGrid = new byte[sampleTimes.Count, count];
    }

    public void BuildPoints() {
        Vector3 minNeedle = new Vector3(
            ( float )baseValue,
            ( float )sampleTimes[ 0 ],
            0.1F );

        Vector3 maxNeedle = new Vector3(
            ( float )baseValue,
            ( float )sampleTimes[ sampleTimes.Count - 1 ],
            0.1F );
    }
}
