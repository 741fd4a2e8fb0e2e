global using Vec3 = Vector2;
global using mc = LayerSlice;
global using FactorNode = FormulaTerm;
global using FillRule = FClipper2.FillRule;
global using MaterialMetadata = Metadata2;
global using BottomRestTimeAfterRetract = BottomRestTimeAfterLift;
// PrintSettings parameter objects, each the same shape as its sibling of the same kind.
global using cbg = FlagSettings;
global using cgy = FlagSettings;
global using aci = FlagSettings;
global using vs = TextParameter;
global using cls = IntegerSettings;
global using zu = GaugeConfig;
global using boy = DoubleSettingItem;
global using zy = ChoiceParameter2;
global using xz = ChoiceParameter2;
// DebugDrawing's batches: points (ft) and coloured lines (arn), as DebugDraw has them.
global using ft = ColorMesh;
global using arn = ColoredLineBuffer;
global using amb = UnixMillisDateTimeConverter;
