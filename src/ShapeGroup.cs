/*
 * Groups Chunk shapes into one nest region that can be tested for a shared chunk, merged without
 * duplicates, and judged valid by chunk count and largest chunk size.
 */
using System.Linq;

public sealed class ShapeGroup
{
    // 套料区域.
    public System.Collections.Generic.List<Chunk> shapes = new System.Collections.Generic.List<Chunk>();

    public ShapeGroup()
    {
    }

    // 判断两个套料区域是否有共同的部分.
    public bool OverlapsWith(ShapeGroup other)
    {
        // Checks every pair, so cost grows with the product of both counts.
        foreach (Chunk mine in shapes)
        {
            foreach (Chunk theirs in other.shapes)
            {
                if (mine == theirs)
                {
                    // 找到共同点,终止查找.
                    return true;
                }
            }
        }

        return false;
    }

    // 将指定区域中的部分添加到当前区域.
    public void AppendFrom(ShapeGroup other)
    {
        Chunk shape = default;

        foreach (Chunk item in other.shapes)
        {
            shape = item;

            ListUtil.AddUnique(shapes, shape);
        }
    }

    // 返回True表示区域是有效的,否则返回False.
    public bool HasEnoughArea()
    {
        // Fewer than two chunks fails first, which also keeps Max off an empty list, where it
        // would throw.
        if (shapes.Count <= 1)
        {
            // 无效的区域.
            return false;
        }

        // 检查每一个区域的最小杯口判断区域是否有效.
        if (shapes.Max(s => s.GetSize()) < SceneState.GetSettings().CupMinimumSize)
        {
            return false;
        }

        return true;
    }
}
