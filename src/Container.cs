
/// <summary>
/// Holds a value that a coroutine fills in for its caller (coroutines cannot return values or
/// take out/ref parameters).
/// </summary>
public class Container<T>
{
	public T contents;
}
