using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class ChunkedList<TSource> : IEnumerable<TSource>, IEnumerable
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkedList{TSource}"/> class
    /// </summary>
    public ChunkedList()
    {
        this.st_index = 0;
        this.lt_chunk = 0;
        // Chunk 0 always exists, so Add, PeekLast and the enumerators can index data[lt_chunk]
        // without checking for an empty list.
        this.data = new List<TSource[]>();
        this.data.Add(new TSource[this.chunk_size]);
    }
    public ChunkedList(ChunkedList<TSource> gl)
    {
        // The chunk size is copied before allocating, so the new chunks match the source's length
        // for Array.Copy.
        this.chunk_size = gl.chunk_size;
        this.lt_chunk = gl.lt_chunk;
        this.st_index = gl.st_index;
        this.data = new List<TSource[]>();
        // Every allocated chunk is copied, including spare chunks past lt_chunk, so the copy keeps
        // the source's reserve.
        for (int i = 0; i < gl.data.Count; i++)
        {
            this.data.Add(new TSource[chunk_size]);
            Array.Copy(gl.data[i], this.data[i], gl.data[i].Length);
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkedList{TSource}"/> class
    /// </summary>
    /// <param name="array">An array used to initialize this collection</param>
    public ChunkedList(TSource[] array)
    {
        this.LoadArray(array);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkedList{TSource}"/> class
    /// </summary>
    /// <param name="a">A collection used to initialize this instance</param>
    public ChunkedList(IEnumerable<TSource> a)
    {
        this.lt_chunk = 0;
        this.st_index = 0;
        this.data = new List<TSource[]>();
        this.data.Add(new TSource[chunk_size]);
        foreach (TSource e in a)
            this.Add(e);
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Gets or sets the item at a numerical index regardless of how this collection is subdivided
    /// </summary>
    /// <param name="index">A position in this collection</param>
    /// <returns>The value of the item in that position</returns>
    [IndexerName("DataCollection")]
    public TSource this[int index]
    {
        // The shift and mask only work while chunk_size is 2048. For example, index 5000 maps to
        // chunk 5000 >> 11 = 2, slot 5000 & 2047 = 904.
        get => data[index >> 11][index & 2047];
        set => data[index >> 11][index & 2047] = value;
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Gives the length of this instance
    /// </summary>
    /// <returns>The number of elements in this instance</returns>
    public int GetCount()
        => lt_chunk * chunk_size + st_index;
    /// <summary>
    /// Gives the number of elements held by one chunk of this instance
    /// </summary>
    /// <returns>The number of elements per chunk</returns>
    public int GetChunkSize()
        => chunk_size;
    /// <summary>
    /// Gives the actual number of elements that this instance contains
    /// </summary>
    /// <returns>The actual number of elements that this instance contains</returns>
    public int GetCapacity()
        => GetCount();
    /// <summary>
    /// Checks to see if this instance is empty
    /// </summary>
    /// <returns>True if this instance is empty</returns>
    public bool IsEmpty()
        => (lt_chunk == 0 && st_index == 0);
    /// <summary>
    /// Returns the size (in bytes) of this instance of allocated memory
    /// </summary>
    /// <returns>The size in bytes of this instance of allocated memory</returns>
    public int GetByteSize()
    {
        // This counts every allocated chunk, including spare ones past the current chunk, so it
        // can exceed GetCount() times the element size.
        if(data.Count > 0)
            return data.Count * chunk_size * Marshal.SizeOf(data[0][0]);
        else
            return 0;
    }

    /// <summary>
    /// Add a specified object to this instance
    /// </summary>
    /// <param name="item">The object to add</param>
    public void Add(TSource item)
    {
        // st_index reaches chunk_size only when the current chunk is full. A spare chunk left by
        // RemoveLast or Resize is reused before a new one is allocated.
        if(st_index == chunk_size)
        {
            if(lt_chunk == data.Count - 1)
            {
                data.Add(new TSource[chunk_size]);
            }
            lt_chunk++;
            st_index = 0;
        }

        data[lt_chunk][st_index] = item;
        st_index++;
    }

    public void Add(TSource item, int n)
    {
        for (int i = 0; i < n; i++)
            Add(item);
    }
    /// <summary>
    /// Adds an array to the end of the current instance
    /// </summary>
    /// <param name="item">An array containing items to add to this instance</param>
    public void Add(TSource[] item)
    {
        for (int i = 0; i < item.Length; i++)
            Add(item[i]);
    }

    public void Add(TSource[] item, int n)
    {
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < item.Length; j++)
            {
                Add(item[j]);
            }
        }
    }

    /// <summary>
    /// Adds an element to the end of this instance
    /// </summary>
    /// <param name="item">The object to add</param>
    public void Append(TSource item)
        => Add(item);
    /// <summary>
    /// Deletes the last object in this instance
    /// </summary>
    public void RemoveLast()
    {
        // An empty current chunk is left first by stepping back to the previous chunk as full. Moving
        // from (lt, 0) to (lt - 1, chunk_size) leaves the count unchanged.
        if (st_index == 0 && lt_chunk > 0)
        {
            lt_chunk--;
            st_index = chunk_size;
        }
        if (st_index > 0)
            st_index--;
    }

    public void Put(TSource item, int index)
        => SetAt(item, index);
    public void SetAt(TSource item, int index)
    {
        int count = GetCapacity();
        // An index equal to the count extends the list by one instead of writing past the end.
        if (index == count)
        {
            Append(item);
            return;
        }
        if (index > count)
        {
            // Resize moves the end to the index, so Append puts the item exactly there. The gap
            // holds whatever the chunks already contain, which is the default value in newly
            // allocated chunks.
            Resize(index);
            Append(item);
            return;
        }
        this[index] = item;
    }
    public void Resize(int size)
    {
        if (GetCount() == size)
            return;

        // Resize always keeps one chunk more than size / chunk_size. For size 5000, that gives 3
        // chunks with lt_chunk 2 and st_index 904. For size 4096, it also gives 3 chunks, but the
        // last one is empty.
        int equiv_lt = 1 + size/chunk_size;
        int clt = data.Count;

        for (int i = equiv_lt; i < clt; i++)
        {
            data[i] = null;
        }
        // Raising Capacity only reserves room in the outer list. The loop below still adds the
        // missing chunks.
        if(equiv_lt >= data.Count)
            data.Capacity = equiv_lt;
        else
            data.RemoveRange(equiv_lt, data.Count - equiv_lt);

        for (int i = clt; i < equiv_lt; i++)
        {
            data.Add(new TSource[chunk_size]);
        }

        st_index = size - (equiv_lt - 1) * chunk_size;
        lt_chunk = equiv_lt - 1;
    }

    public void CopyFrom(ChunkedList<TSource> et)
    {
        // When the chunk counts match, the existing arrays are overwritten in place instead of
        // being reallocated.
        if (data != null && et.data.Count == data.Count) // Re-use allocated data if possible
        {
            for (int i = 0, limit = et.data.Count; i < limit; i++)
                Array.Copy(et.data[i], data[i], et.data[i].Length);
            lt_chunk = et.lt_chunk;
            st_index = et.st_index;
        }
        else
        {
            // Lengthen/shorten this instance
            Resize(et.GetCapacity());

            // add the TSource elements
            for (int i = 0, limit = Math.Min(et.data.Count, data.Count); i < limit; i++)
            {
                Array.Copy(et.data[i], data[i], et.data[i].Length);
            }
            lt_chunk = et.lt_chunk;
            st_index = et.st_index;
        }
    }

    /// <summary>
    /// Gives the last item in this instance
    /// </summary>
    /// <returns>The last inserted item in this collection</returns>
    public TSource PeekLast()
        => this[GetCount() - 1];
    /// <summary>
    /// Replaces the last item in this instance
    /// </summary>
    /// <param name="item">An object that will replace the end of this collection</param>
    public void SetLast(TSource item)
        => this[GetCount() - 1] = item;
    /// <summary>
    /// Gives the first item inserted in this instance
    /// </summary>
    /// <returns>The first item inserted in this collection</returns>
    public TSource PeekFirst()
        => data[0][0];
    /// <summary>
    /// Replaces the first item in this instance
    /// </summary>
    /// <param name="item">An object that will replace the front of this collection</param>
    public void SetFirst(TSource item)
        => data[0][0] = item;

    /// <summary>
    /// The destination must hold at least GetCount() elements.
    /// </summary>
    public void CopyTo(TSource[] to)
    {
        for (int i = 0, length = GetCount(); i < length; i++)
        {
            to[i] = this[i];
        }
    }
    public TSource[] ToArray()
    {
        TSource[] to = new TSource[GetCount()];
        for (int i = 0; i < GetCount(); i++)
        {
            to[i] = this[i];
        }

        return to;
    }
    public TSource[] Snapshot()
        => ToArray();
    /// <summary>
    /// Returns the content of this instance converted to another type
    /// </summary>
    /// <typeparam name="T">Target element type. It must be supported by System.Convert.ChangeType.</typeparam>
    /// <returns>An array of type T containing all the elements of this instance</returns>
    public T[] ToConvertedArray<T>()
    {
        T[] to = new T[GetCount()];
        for (int i = 0; i < GetCount(); i++)
        {
            // Each element is boxed and converted one by one. A conversion that is not supported
            // throws partway through, and no array is returned.
            to[i] = (T)Convert.ChangeType(this[i], typeof(T));
        }

        return to;
    }
    /// <summary>
    /// Gets an array representation of the internal data storage of this instance
    /// </summary>
    /// <returns>An array of <see cref="byte"/> containing the allocated memory of this instance</returns>
    public byte[] ToBytes()
    {
        // Marshal.SizeOf and Buffer.BlockCopy restrict TSource to primitive value types.
        int sizeof_one = Marshal.SizeOf(typeof(TSource));

        int cn;
        byte[] ba = new byte[GetCount() * sizeof_one];
        cn = 0;

        int length = this.lt_chunk + 1;
        // Every chunk before lt_chunk is copied whole. Only st_index elements of chunk lt_chunk
        // are copied.
        for(int i = 0; i < length - 1; i++)
        {
            System.Buffer.BlockCopy(this.data[i], 0, ba, cn, chunk_size * sizeof_one);
            cn += chunk_size * sizeof_one;
        }

        System.Buffer.BlockCopy(this.data[length - 1], 0, ba, cn, st_index * sizeof_one);
        return ba;
    }

    /// <summary>
    /// Replaces the content of this instance with the content of an array
    /// </summary>
    /// <param name="array">The array whose elements are loaded into this instance</param>
    public void LoadArray(TSource[] array)
    {
        this.data = new List<TSource[]>();

        int cn, i;
     
        // Import pre-packed array
        int chunk = array.Length / chunk_size;
        cn = 0;
        // The array is cut into whole chunks first. Any remainder goes into one further, partly
        // filled chunk.
        for (i = 0; i < chunk; i++)
        {
            TSource[] t = new TSource[this.chunk_size];
            Array.Copy(array, cn, t, 0, this.chunk_size);
            this.data.Add(t);
            cn += chunk_size;
        }

        // Put the rest onto the next index
        this.st_index = array.Length - cn;
        if (this.st_index != 0)
        {
            TSource[] t = new TSource[this.chunk_size];
            Array.Copy(array, cn, t, 0, this.st_index);
            this.data.Add(t);
        }
        else if (chunk == 0)
        {
            this.data.Add(new TSource[this.chunk_size]);
        }
        else
        {
            // An exact multiple of chunk_size leaves the last chunk full (st_index = chunk_size)
            // rather than opening an empty chunk. This matches the state Add produces.
            this.st_index = chunk_size;
        }
        this.lt_chunk = this.data.Count - 1;
    }
    public void Clear()
    {
        // Only the contents are zeroed. lt_chunk and st_index are left as they are, so GetCount()
        // is unchanged.
        foreach(var chunk in data)
        {
            var array = chunk;
            Array.Clear(array, 0, array.Length);
        }
    }

    /// <summary>
    /// Calls an action for every element of this instance
    /// </summary>
    /// <param name="a">The action, given the element and its position inside its chunk</param>
    public void ForEach(Action<TSource, int> a)
    {
        int k, i, j;
        TSource[] dt;
        for (j = 0; j < lt_chunk; j++)
        {
            dt = data[j];
            for (k = 0; k < chunk_size; k++)
            {
                // The second argument is the position inside the chunk, not the overall index. For
                // example, element 2050 receives 2.
                a(dt[k], k);
            }
        }
        dt = data[lt_chunk];
        for (i = 0; i < st_index; i++)
        {
            a(dt[i], i);
        }
    }
    public void Transform(Func<TSource, int, TSource> a)
    {
        int k, i, j;
        TSource[] dt;
        for (j = 0; j < lt_chunk; j++)
        {
            dt = data[j];
            for (k = 0; k < chunk_size; k++)
            {
                // The delegate's result is written back into the same slot, and it gets the
                // in-chunk position as in ForEach.
                dt[k] = a(dt[k], k);
            }
        }
        dt = data[lt_chunk];
        for (i = 0; i < st_index; i++)
        {
            dt[i] = a(dt[i], i);
        }
    }

    /// <summary>
    /// The destination must have room for every element. The pointer advances 8 bytes per double
    /// per full chunk.
    /// </summary>
    public static unsafe void CopyToPointer(ChunkedList<double> list, double* destination)
    {
        IntPtr ptr = new IntPtr(destination);
        int count = list.lt_chunk + 1;
        for (int i = 0; i < count - 1; i++)
        {
            Marshal.Copy(list.data[i], 0, ptr, list.chunk_size);
            ptr = new IntPtr(ptr.ToInt64() + list.chunk_size * 8);
        }
        // Only the used part of the current chunk is copied.
        Marshal.Copy(list.data[count - 1], 0, ptr, list.st_index);
    }
    public static unsafe void CopyToPointer(ChunkedList<float> list, float* destination)
    {
        IntPtr ptr = new IntPtr(destination);
        int count = list.lt_chunk + 1;
        for (int i = 0; i < count - 1; i++)
        {
            Marshal.Copy(list.data[i], 0, ptr, list.chunk_size);
            // A float takes 4 bytes, so each full chunk advances the pointer chunk_size * 4 bytes.
            ptr = new IntPtr(ptr.ToInt64() + list.chunk_size * 4);
        }
        Marshal.Copy(list.data[count - 1], 0, ptr, list.st_index);
    }
    public static unsafe void CopyToPointer(ChunkedList<int> list, int* destination)
    {
        IntPtr ptr = new IntPtr(destination);
        int count = list.lt_chunk + 1;
        for (int i = 0; i < count - 1; i++)
        {
            Marshal.Copy(list.data[i], 0, ptr, list.chunk_size);
            // An int takes 4 bytes, so each full chunk advances the pointer chunk_size * 4 bytes.
            ptr = new IntPtr(ptr.ToInt64() + list.chunk_size * 4);
        }
        Marshal.Copy(list.data[count - 1], 0, ptr, list.st_index);
    }

    #endregion Public Methods

    #region Memory-Register Methods

    /// <summary>
    /// Gets an IEnumerator interface allowing for each-loop access
    /// </summary>
    /// <returns>Returns an IEnumerator interface for this instance</returns>
    public IEnumerator<TSource> GetEnumerator()
    {
        // Elements are read lazily from the live chunks, so changes made during enumeration show
        // up in the sequence.
        for (int j = 0; j < lt_chunk; j++)
        {
            TSource[] dt = data[j];
            for (int k = 0; k < chunk_size; k++)
            {
                yield return dt[k];
            }
        }
        TSource[] dt2 = data[lt_chunk];
        for (int i = 0; i < st_index; i++)
        {
            yield return dt2[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
        => this.GetEnumerator();
    public IEnumerable<ChunkSegment> EnumerateSegments()
    {
        for (int j = 0; j < lt_chunk; j++)
        {
            // Full chunks report chunk_size as their length. Only the last segment reports
            // st_index, which can be 0.
            yield return new ChunkSegment { Items = data[j], Length = chunk_size };
        }
        yield return new ChunkSegment { Items = data[lt_chunk], Length = st_index };
    }

    /// <summary>
    /// A chunk of this instance together with the number of elements used in it.
    /// </summary>
    public struct ChunkSegment
    {
        /// <summary>
        /// Items is the internal chunk itself, not a copy. Writes to it change the list.
        /// </summary>
        public TSource[] Items;
        public int Length;
    }

    #endregion Memory-Register Methods

    #region Private Fields

    /// <summary>
    /// Contains all elements of this instance. Data is subdivided as necessary.
    /// </summary>
    private List<TSource[]> data;

    /// <summary>
    /// The index of the chunk currently being filled.
    /// </summary>
    private int lt_chunk;

    /// <summary>
    /// The number of items used in the chunk currently being filled.
    /// </summary>
    private int st_index;

    /// <summary>
    /// Sets the number of items to add before generating a new array.
    /// </summary>
    private int chunk_size = 2048;

    #endregion Private Fields
}
