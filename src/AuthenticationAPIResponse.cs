/// <summary>
/// Carries the chip count, active flag and unread mail count parsed from a session check.
/// </summary>
internal class AuthenticationAPIResponse : APIResponse
{
	public long chip;
	public bool isActive;
	public int unreadMails;
}
