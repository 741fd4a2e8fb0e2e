public interface IControlHandle
{
	void Start();
	void Stop();
	void Pause();
	string? Title();
	string? Subtitle();
}
