internal interface IItemStepper
{
	bool HasNext();
	object? Current();
	void Advance();
}
