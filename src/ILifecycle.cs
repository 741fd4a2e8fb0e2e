internal interface ILifecycle
{
	void Begin();
	void Finish();
	void Suspend();
}
