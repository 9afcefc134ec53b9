/*
 * Holds the avatar URLs parsed from the reply, starting as an empty list.
 */
using System.Collections.Generic;


public class DefaultAvatarAPIResponse : APIResponse
{
	public List<string> listDefaultAvatar = new List<string>();
}
