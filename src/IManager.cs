/// <summary>
/// Managers implementing this share one parameterless Init setup call.
/// </summary>
public interface IManager
{
	void Init();
}
