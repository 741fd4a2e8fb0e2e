internal interface IKeyMapper
{
	FCore.fservices.KeyService.FKey CreateKey( int keyCode, bool control, bool shift, bool alt, bool windows );
	object ResolveKey( FCore.fservices.KeyService.FKey key );
}
