/*
 * Holds the state for one layer index and reads parallel arrays that are shared across layers and
 * hold one layer index, position and energy per entry. Accumulate bins this layer's entry energies
 * into a cubic grid, and FindDominantValue picks one representative energy. Each filters entries
 * by LayerIndex on its own and does not use the other's output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class LayerGrid
{
    /// <summary>
    /// Key compared against each entry's layer index, so only entries equal to it are used.
    /// </summary>
    public int LayerIndex;

    public Matrix42 Mode = Matrix42.IdentityTransform;

    public float SliceHeight;

    public float MinimumValue = float.MaxValue;

    public int SampleCount;

    public float Scale;

    public BoundingBox2 Contour;

    public Vector33 MinCorner = new Vector33(float.MaxValue);

    public Vector33 MaxCorner = new Vector33(float.MinValue);

    public bool IsFilled;

    public bool IsSolid;

    public bool IsMarked;

    public Vector33[] Corners = new Vector33[8];

    /// <summary>
    /// Allocated on the first Accumulate call and reused after that, so later calls must pass the
    /// same _size.
    /// </summary>
    public float[,,] Energies;

    /// <summary>
    /// Both start at -1 and hold FindDominantValue's outcome.
    /// </summary>
    public float ResultValue = -1f;

    public int ResultIndex = -1;

    public LayerGrid(int k)
    {
        LayerIndex = k;
    }

    /// <summary>
    /// A reused grid is zeroed first, so each call reflects only the current arrays. Positions are
    /// expected in [-1, 1] and map to cell (v + 1) * _halfsize, clamped above at _size - 1. With
    /// _size 16 and _halfsize 8: x = -1 gives cell 0, x = 0 gives 8, and x = 1 gives 16, clamped to
    /// 15.
    /// </summary>
    public void Accumulate(int _size, int[] _cubeIdx, Vector33[] _pixelpos, float[] _energy, float _halfsize)
    {
        if (Energies == null)
        {
            Energies = new float[_size, _size, _size];
        }
        else
        {
            for (int i = 0; i < _size; i++)
            {
                for (int j = 0; j < _size; j++)
                {
                    for (int k = 0; k < _size; k++)
                    {
                        Energies[i, j, k] = 0f;
                    }
                }
            }
        }

        for (int l = 0; l < _cubeIdx.Length; l++)
        {
            if (_cubeIdx[l] != LayerIndex)
                continue;

            var vector = _pixelpos[l];

            if (!float.IsNaN(vector.Z) && !float.IsNaN(vector.X) && !float.IsNaN(vector.Y))
            {
                int num = Math.Min((int)((vector.X + 1f) * _halfsize), _size - 1);
                int num2 = Math.Min((int)((vector.Y + 1f) * _halfsize), _size - 1);
                int num3 = Math.Min((int)((vector.Z + 1f) * _halfsize), _size - 1);
                Energies[num, num2, num3] += _energy[l];
            }
        }
    }

    /// <summary>
    /// Entries with energy at or below zero, or already in the exclusion list, are skipped. For
    /// layer energies [a, b, a], a becomes the candidate and the second a matches within 1e-5. That
    /// match excludes a and restarts the scan at index 1, because the loop increments after i = 0.
    /// b then survives, giving ResultValue b and ResultIndex 1.
    /// </summary>
    public void FindDominantValue(int[] _cubeIdx, float[] _energy)
    {
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();
        float num = -1f;
        int num2 = -1;
        List<float> list = new List<float>();

        for (int i = 0; i < _cubeIdx.Length; i++)
        {
            if (_cubeIdx[i] != LayerIndex || _energy[i] <= 0f || list.Contains(_energy[i]))
                continue;

            if (num == -1f)
            {
                num = _energy[i];
                num2 = i;
            }
            else if (MathUtil.WithinTolerance(num, _energy[i], 1e-05f))
            {
                list.Add(num);
                num = -1f;
                num2 = i;
                i = 0;
            }
        }

        stopwatch.Stop();
        DebugDraw.LogTimedMessage("PostProcecssor : ", stopwatch);
        ResultValue = num;
        ResultIndex = num2;
    }
}
