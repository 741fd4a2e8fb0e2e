internal interface IStepperProvider
{
	IItemStepper? CreateStepper();
}
