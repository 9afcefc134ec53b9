/*
 * Holds a list of game data entries, starting empty.
 */
using System.Collections.Generic;

public class OpenGameAPIResponse : APIResponse
{
	public List<AduQGameData> listGame = new List<AduQGameData>();
}
