
/// <summary>
/// 디스크에 기록하는 record의 기본형.
/// filePath가 null이면 메모리에만 남고 저장/읽기를 하지 않는다.
/// </summary>
public abstract class SPRecord
{
	// 기록파일 경로
	protected string filePath;

	public abstract void Clear();

	public abstract void Record(string id);

	protected abstract void save();

	protected abstract void load();
}
