// Second names of GL enums: each pair has the same members used the same way,
// and IDrawCommandSink takes the GlApi enums under these names.
global using BufferBinding = EnableCap;
global using DrawCall = DrawMode;
global using RendererInfo = StringName;
global using VertexBinding = RenderbufferFormat;
global using ProgramInfo = GetPName;
global using PipelineState = FramebufferAttachment;
global using CopySource = StencilFace;
global using ClearValue = StencilFunction;
global using LinePoint = BlendFactor;
global using RenderState = BlitFilter;
global using DrawBatch = TextureTarget;
global using ShaderProgram2 = RenderbufferTarget;
global using BufferHandle = FramebufferStatus;
global using FramebufferHandle = DrawBufferMode;
global using FenceHandle = MipmapTarget;
global using SamplerDesc = PolygonMode2;
global using BufferAccess = PixelType;
global using VertexLayout = PixelInternalFormat;
global using ShadingMode = LayoutMode;
global using ViewStyle = CameraModeKind;
global using PickKind = PrimitiveKind;
global using ArrayUniform = VertexAttribType;
// Four-float values the renderers pass as colours and matrix rows: the program's Vector4.
global using Color4 = Vector4;
// GL enums that already exist in bad.cs, under the names GlApi/GlCallRecorder use.
global using ShaderStageKind = ShaderType;
global using ErrorCode = GlError;
// IDrawCommandSink's names for GL enums (the same members as the GlApi enums).
global using BlendState = ReadBufferMode;
global using ResourceBinding = CullFaceMode;
global using SamplerState = MaterialFace;
global using VertexRange = TextureParameter;
global using VertexFormat = PixelStoreParameter;
global using InfoLog = ConfigKey;
// Other names of existing classes (same constructor and members): the curve pick kind, a numeric JSON setting,
// the G-code part, the helper-tip selection command.
global using RenderOption = PrimitiveKind;
global using OverlayModel = MeshModel;
global using ChildRecord = ShapeGroupMembership;
