/*
 * Holds the parsed history entries, starting as an empty list.
 */
using System.Collections.Generic;


public class GameHistoryAPIResponse : APIResponse
{
	public List<HistoryData> listHistory = new List<HistoryData>();
}
