/// <summary>
/// Exposes a readable and writable float Range for fade implementers.
/// </summary>
public interface IFade
{
	float Range { get; set; }
}
