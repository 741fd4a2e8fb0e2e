global using Vec3 = Vector2;
global using FactorNode = FormulaTerm;
global using FillRule = FClipper2.FillRule;
global using MaterialMetadata = Metadata2;
global using BottomRestTimeAfterRetract = BottomRestTimeAfterLift;
