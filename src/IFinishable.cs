internal interface IFinishable
{
	void Finish();
}
