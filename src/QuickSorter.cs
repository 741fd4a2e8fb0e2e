/// <summary>
/// Sorts RunEntry arrays in place by ascending Lyrn with a recursive quicksort. The partition uses
/// the first element of the range as its pivot. It moves j right over smaller-or-equal keys and k
/// left over larger-or-equal keys, swaps each out-of-place pair, and finally swaps the pivot into
/// k. Each recursion leaves out that index. Empty and one-element ranges return at once because end
/// &lt;= first.
/// </summary>
sealed class QuickSorter
{
    public void Sort(RunEntry[] array)
    {
        Sort(array, 0, array.Length - 1);
    }
    public void Sort(RunEntry[] array, int first, int end)
    {
        if (end <= first)
        {
            return;
        }
        int divPoint = NlogNsubQuicksort(array, first, end);
        if (divPoint > first)
        {
            Sort(array, first, divPoint - 1);
        }
        if (divPoint < end)
        {
            Sort(array, divPoint + 1, end);
        }
    }
    private int NlogNsubQuicksort(RunEntry[] array, int left, int right)
    {
        int i = left;
        int j = left + 1;
        int k = right;
        while (true)
        {
            while ((j < right) && (array[i].Lyrn >= array[j].Lyrn))
            {
                j++;
            }
            while ((k > left) && (array[i].Lyrn <= array[k].Lyrn))
            {
                k--;
            }
            if (j < k)
            {
                var temp = array[j];
                array[j] = array[k];
                array[k] = temp;
            }
            else
            {
                break;
            }
        }
        if (i != k)
        {
            var temp = array[k];
            array[k] = array[i];
            array[i] = temp;
        }
        return k;
    }
}
