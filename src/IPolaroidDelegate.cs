/// <summary>
/// A single parameterless request to unveil a photo.
/// </summary>
public interface IPolaroidDelegate {
	void UnveilPhoto();
}
