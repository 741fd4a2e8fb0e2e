internal partial struct TextureCoord
{
	public float U;
	public float V;
}
