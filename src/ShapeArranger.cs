/*
 * Exposes a static ArrangeShapes entry point whose body is empty, so calls leave every argument
 * unchanged.
 */
using System.Collections.Generic;

internal sealed class ShapeArranger {
    public static void ArrangeShapes(NodeLine line, List<NodeLine> lines, List<BraceElement> braces, float first, float second, float third, float fourth, float fifth, VoxelSdfGrid grid) {
    }
}
