/// <summary>
/// Builds, stores and draws nest areas. Each area is kept as parallel XCoordinates and YCoordinates
/// lists, with one entry per corner, and is stamped with the current machine's Id. CreateNestArea
/// insets the machine build area into a rectangle. SaveNestArea replaces the scene's list with one
/// area, AddNestArea appends to it, and ClearNestAreas empties and removes it. DrawOutline renders
/// an area as a closed loop at a given height.
/// </summary>
internal static class NestAreaBuilder
{
    public static FCore.pelleria.public_objects.NestArea CreateNestArea(FCore.pelleria.Machine machine, float margin)
    {
        Placement box = machine.GetBuildArea();

        float minSide = System.Math.Min(box.Size.X, box.Size.Y);

        if (margin != 0)
        {
            // Margin becomes positive and at most a quarter of the shorter side, so at least half
            // of that side remains: for a 200 by 100 area, 40 becomes 25, leaving 150 by 50.
            margin = System.Math.Min(System.Math.Abs(minSide / 4), System.Math.Abs(margin));
        }

        return CreateRectangleArea(LocalizedStrings.NestAreaDefaultName(), true, box.Min.X + margin, box.Min.Y + margin, box.Size.X - 2 * margin, box.Size.Y - 2 * margin);
    }

    public static FCore.pelleria.public_objects.NestArea CreateRectangleArea(string name, bool enabled, float x, float y, float width, float height)
    {
        FCore.pelleria.public_objects.NestArea area = new FCore.pelleria.public_objects.NestArea();
        area.Name = name;
        area.Enabled = enabled;
        area.AMachineId = SceneState.GetMachine().Id;
        // Corners are added in the order (x,y), (x+w,y), (x+w,y+h), (x,y+h).
        area.XCoordinates.Add(x);
        area.XCoordinates.Add(x + width);
        area.XCoordinates.Add(x + width);
        area.XCoordinates.Add(x);
        area.YCoordinates.Add(y);
        area.YCoordinates.Add(y);
        area.YCoordinates.Add(y + height);
        area.YCoordinates.Add(y + height);

        return area;
    }

    public static FCore.pelleria.public_objects.NestArea CreatePolygonArea(string name, bool enabled, System.Collections.Generic.List<Vector2D> points)
    {
        FCore.pelleria.public_objects.NestArea area = new FCore.pelleria.public_objects.NestArea()
        {
            Name = name,
            Enabled = enabled,
            AMachineId = SceneState.GetMachine().Id,
        };

        foreach (Vector2D point in points)
        {
            area.XCoordinates.Add(point.X);
            area.YCoordinates.Add(point.Y);
        }

        return area;
    }

    public static void SaveNestArea(FCore.pelleria.public_objects.NestArea area)
    {
        // Replaces any existing areas instead of appending.
        SceneState.SetNestAreas(
            new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea>
            {
                area
            }
        );
    }

    // 将 NestArea 添加到当前的Nest区域列表.
    public static void AddNestArea(FCore.pelleria.public_objects.NestArea area)
    {
        if (SceneState.GetNestAreas() == null)
        {
            SceneState.SetNestAreas(new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea>());
        }

        SceneState.GetNestAreas().Add(area);
    }

    public static System.Collections.Generic.List<Vector2D> ToPoints(FCore.pelleria.public_objects.NestArea area)
    {
        var points = new System.Collections.Generic.List<Vector2D>();

        // Loops over the X count and indexes Y at the same position, so YCoordinates needs at
        // least as many entries.
        for (int i = 0; i < area.XCoordinates.Count; i++)
        {
            points.Add(
                new Vector2D(area.XCoordinates[i], area.YCoordinates[i])
            );
        }

        return points;
    }

    public static void ClearNestAreas()
    {
        // Empties the list before dropping it, so any other holder of the same list also sees it
        // empty.
        SceneState.GetNestAreas()?.Clear();

        SceneState.SetNestAreas(null);
    }

    // 绘制所提供的Nest区域.
    internal static void DrawOutline(FCore.pelleria.public_objects.NestArea area, float z)
    {
        // Fewer than three corners, or unequal X and Y counts, draw nothing.
        if (area.YCoordinates.Count < 3 || area.XCoordinates.Count < 3)
        {
            return;
        }

        if (area.YCoordinates.Count != area.XCoordinates.Count)
        {
            return;
        }

        int i, next;

        Vector33 start = Vector33.Zero;

        Vector33 end = Vector33.Zero;

        start.Z = z;

        end.Z = z;

        float lineWidth = area.Selected ? 4 : 2;

        for (i = 0; i < area.XCoordinates.Count; i++)
        {
            // Wraps to the first corner to close the outline: with four corners, i = 3 gives next
            // = 0.
            next = (i + 1) % area.XCoordinates.Count;

            start.X = area.XCoordinates[i];

            end.X = area.XCoordinates[next];

            start.Y = area.YCoordinates[i];

            end.Y = area.YCoordinates[next];

            ShapeRenderer.DrawSegment(start, end, DrawingHelpers.ToNormalizedRgba(DrawingHelpers.ParseColor(area.Color)), lineWidth);
        }
    }
}
