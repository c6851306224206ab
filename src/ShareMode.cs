/// <summary>
/// Chooses whether Social shares only text or also attaches a picture file.
/// </summary>
public enum ShareMode
{
	Text = 0,
	Image = 1
}
