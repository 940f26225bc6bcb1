/// <summary>
/// Social sign-in services.
/// </summary>
public enum SocialServiceType
{
	Facebook,
	GooglePlay,
	GameCenter
}
