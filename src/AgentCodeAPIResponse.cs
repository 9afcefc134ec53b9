/*
 * Reads agentCode and the agentLogo key from a decoded reply; a missing or null key gives an empty
 * string.
 */
using System.Collections.Generic;

public class AgentCodeAPIResponse : APIResponse
{
	public string agentCode;
	public string agentLogoUrl;

	public AgentCodeAPIResponse(Dictionary<string, object> rawData)
	{
		agentCode = GLXJSONUtility.GetString(rawData, "agentCode");
		agentLogoUrl = GLXJSONUtility.GetString(rawData, "agentLogo");
	}
}
