internal struct TextureCoord
{
	public float U;
	public float V;
}
