/// <summary>
/// Sorts ValueSnapshot arrays in place by ascending MinX using a recursive quicksort that takes the
/// first element of each range as its pivot. Partition moves smaller keys left and larger keys
/// right, then returns the pivot's final index, which Sort leaves out of both halves. The order of
/// items with equal MinX values may change.
/// </summary>
internal sealed class SegmentSorter
{
    public void Sort(ValueSnapshot[] items)
    {
        // An empty array gives the range 0 to −1, which the high <= low check ends at once.
        this.Sort(items, 0, items.Length - 1);
    }

    public void Sort(ValueSnapshot[] items, int low, int high)
    {
        if (high <= low)
        {
            return;
        }
        int pivotIndex = this.Partition(items, low, high);
        if (pivotIndex > low)
        {
            this.Sort(items, low, pivotIndex - 1);
        }
        if (pivotIndex < high)
        {
            this.Sort(items, pivotIndex + 1, high);
        }
    }

    private int Partition(ValueSnapshot[] items, int low, int high)
    {
        int pivot = low;
        int i = low + 1;
        int j = high;
        while (true)
        {
            while (i < high && items[pivot].MinX >= items[i].MinX)
            {
                i++;
            }
            while (j > low && items[pivot].MinX <= items[j].MinX)
            {
                j--;
            }
            if (i >= j)
            {
                break;
            }
            ValueSnapshot temp = items[i];
            items[i] = items[j];
            items[j] = temp;
        }
        // For [3, 1, 2], the scans stop with i and j both at 2, and this swap gives [2, 1, 3] with
        // pivot index 2.
        if (pivot != j)
        {
            ValueSnapshot temp2 = items[j];
            items[j] = items[pivot];
            items[pivot] = temp2;
        }
        return j;
    }
}
