/*
 * Turns boxes into a flat batch of textured quads and draws it through a vertex array. BuildQuads
 * writes two triangles per box, BuildUvs adds matching texture coordinates, and SetBuffers stores
 * both arrays and sets StepCount. Begin uploads the arrays, so a build call must run first or
 * Begin reads null arrays. The instance Draw overloads run only when TryRefresh succeeds and wrap
 * the plain Draw in the layer service's HandleClick and OnLoad. The marker methods and DrawIndexed
 * draw the viewport's shared unit quad instead.
 */
using System.Collections.Generic;

internal sealed partial class TriangleBatch : ProcessTaskBase {
	// One pick id per triangle: 3 vertices each.
	public TriangleBatch(string name) : base(name, 3) {
	}

	/// <summary>
	/// Holds the positions from SetBuffers, six per box when built by BuildQuads; StepCount matches
	/// its length.
	/// </summary>
	private Vector33[] vertices;

	private Vector22[] uvs;

	public override void Begin() {
		AppStartup.GetThemeManager().GenVertexArrays(1, out MainHandle);
		AppStartup.GetThemeManager().BindVertexArray(MainHandle);
		FirstHandle = AppStartup.GetThemeManager().GenBuffer();
		SecondHandle = AppStartup.GetThemeManager().GenBuffer();
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
		// The byte size is the element count times the element size, so 2 boxes give 12 vertices
		// times Vector33.SizeInBytes.
		AppStartup.GetThemeManager().BufferData(BufferTarget.ArrayBuffer, vertices.Length * Vector33.SizeInBytes, vertices, BufferUsage.StaticDraw);
		AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
		AppStartup.GetThemeManager().EnableVertexAttribArray(0);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
		AppStartup.GetThemeManager().BufferData(BufferTarget.ArrayBuffer, uvs.Length * Vector22.SizeInBytes, uvs, BufferUsage.StaticDraw);
		AppStartup.GetThemeManager().VertexAttribPointer(1, 2, VertexAttribType.Float, true, Vector22.SizeInBytes, 0);
		AppStartup.GetThemeManager().EnableVertexAttribArray(1);
		// The vertex array is unbound before the buffer, so later buffer binds cannot change what
		// it recorded.
		AppStartup.GetThemeManager().BindVertexArray(0);
		AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
	}

	protected override void ConfirmChange() {
	}

	public void Draw() {
		if (TryRefresh())
		{
			AppStartup.GetThemeManager().BindVertexArray(MainHandle);
			// All StepCount vertices are drawn as separate triangles, two per box.
			AppStartup.GetThemeManager().DrawArrays(DrawMode.Triangles, 0, StepCount);
			AppStartup.GetThemeManager().BindVertexArray(0);
		}
	}

	public void Draw(Matrix42 transform) {
		if (TryRefresh())
		{
			ServiceRegistry.GetLayers().HandleClick(transform, new Vector4(0f, 0f, 0f, 1f), MeshDrawMode.Textured);
			Draw();
			ServiceRegistry.GetLayers().OnLoad();
		}
	}

	/// <summary>
	/// This draws the viewport's unit quad into the picking layer with pickId, not this batch's
	/// buffers, and it does not check TryRefresh. Face culling is disabled so the quad is picked
	/// whichever way it faces.
	/// </summary>
	public void DrawIndexed(Matrix42 transform, uint pickId) {
		AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
		ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Picking, pickId, false);
		AppStartup.GetMainWindow().Viewport.UnitQuad.Draw();
		ServiceRegistry.GetCollision().OnLoad();
		AppStartup.GetMainWindow().Viewport.ResetState();
	}

	public void Draw(Matrix42 transform, Vector4 color, MeshDrawMode mode) {
		if (TryRefresh())
		{
			ServiceRegistry.GetLayers().HandleClick(transform, color, mode);
			Draw();
			ServiceRegistry.GetLayers().OnLoad();
		}
	}

	public void Draw(float scaleX, float scaleY, float offsetX, float offsetY, float offsetZ) {
		if (TryRefresh())
		{
			// Z is scaled by 1 so the offset alone sets depth; this overload and the one it calls
			// both check TryRefresh.
			Matrix42 transform = Matrix42.CreateScale(scaleX, scaleY, 1f) * Matrix42.CreateTranslation(offsetX, offsetY, offsetZ);
			Draw(transform);
		}
	}

	public void Draw(float scaleX, float scaleY, float offsetX, float offsetY, float offsetZ, Vector4 color, MeshDrawMode mode) {
		if (TryRefresh())
		{
			Matrix42 transform = Matrix42.CreateScale(scaleX, scaleY, 1f) * Matrix42.CreateTranslation(offsetX, offsetY, offsetZ);
			Draw(transform, color, mode);
		}
	}

	public static void DrawMarker(Vector33 position, float width, float height, Vector33 direction) {
		// The unit quad is sized to width by height, turned by LookAt toward direction with Up as
		// the up vector, and moved to position. It is drawn white and textured here; the next
		// overload uses the given colour in solid mode.
		Matrix42 transform = Matrix42.CreateScale(width, height, 1f) * Matrix42.LookAt(Vector33.Zero, direction, Vector33.Up) * Matrix42.CreateTranslation(position);
		ServiceRegistry.GetLayers().HandleClick(transform, new Vector4(1f, 1f, 1f, 1f), MeshDrawMode.Textured);
		AppStartup.GetMainWindow().Viewport.UnitQuad.Draw();
		ServiceRegistry.GetLayers().OnLoad();
	}

	public static void DrawMarker(Vector33 position, float width, float height, Vector33 direction, Vector4 color) {
		Matrix42 transform = Matrix42.CreateScale(width, height, 1f) * Matrix42.LookAt(Vector33.Zero, direction, Vector33.Up) * Matrix42.CreateTranslation(position);
		ServiceRegistry.GetLayers().HandleClick(transform, color, MeshDrawMode.Solid);
		AppStartup.GetMainWindow().Viewport.UnitQuad.Draw();
		ServiceRegistry.GetLayers().OnLoad();
	}

	public static void DrawIndexedMarker(Vector33 position, float width, float height, Vector33 direction, uint pickId) {
		Matrix42 transform = Matrix42.CreateScale(width, height, 1f) * Matrix42.LookAt(Vector33.Zero, direction, Vector33.Up) * Matrix42.CreateTranslation(position);
		AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
		ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Picking, pickId, false);
		AppStartup.GetMainWindow().Viewport.UnitQuad.Draw();
		ServiceRegistry.GetCollision().OnLoad();
		AppStartup.GetMainWindow().Viewport.ResetState();
	}

	public void BuildUvs(Vector33[] quadVertices) {
		Vector22[] array = new Vector22[quadVertices.Length];
		// Coordinates are assigned in whole groups of six, so with 13 vertices only two groups are
		// filled and index 12 keeps a default value.
		for (int i = 0; i < array.Length / 6; i++) {
			array[i * 6] = new Vector22(0f, 0f);
			array[i * 6 + 1] = new Vector22(1f, 0f);
			array[i * 6 + 2] = new Vector22(1f, 1f);
			array[i * 6 + 3] = new Vector22(0f, 0f);
			array[i * 6 + 4] = new Vector22(1f, 1f);
			array[i * 6 + 5] = new Vector22(0f, 1f);
		}
		SetBuffers(quadVertices, array);
	}

	public void BuildQuads(List<BoundingBox3> boxes, float depth) {
		// Every corner takes the given depth, and the boxes' own Z is ignored. A box from (0,0) to
		// (2,1) at depth 0.5 yields (0,0), (2,0), (2,1), then (0,0), (2,1), (0,1). These are two
		// triangles with the same winding, matched one to one by the coordinates in BuildUvs. An
		// empty list gives empty arrays and a StepCount of 0.
		Vector33[] array = new Vector33[boxes.Count * 6];
		int num = 0;
		foreach (BoundingBox3 item in boxes) {
			array[num * 6] = new Vector33(item.Min.X, item.Min.Y, depth);
			array[num * 6 + 1] = new Vector33(item.Max.X, item.Min.Y, depth);
			array[num * 6 + 2] = new Vector33(item.Max.X, item.Max.Y, depth);
			array[num * 6 + 3] = new Vector33(item.Min.X, item.Min.Y, depth);
			array[num * 6 + 4] = new Vector33(item.Max.X, item.Max.Y, depth);
			array[num * 6 + 5] = new Vector33(item.Min.X, item.Max.Y, depth);
			num++;
		}
		BuildUvs(array);
	}

	/// <summary>
	/// The arrays are kept by reference, and their lengths are not compared. Nothing reaches the
	/// GPU until Begin runs.
	/// </summary>
	public void SetBuffers(Vector33[] vertexData, Vector22[] uvData) {
		vertices = vertexData;
		uvs = uvData;
		StepCount = vertexData.Length;
	}
}
