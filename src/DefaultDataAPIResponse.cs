/*
 * Holds the parsed bank list, starting empty, and the settings object built from the reply.
 */
using System.Collections.Generic;

public class DefaultDataAPIResponse : APIResponse
{
	public List<BankData> listBank = new List<BankData>();
	public DefaultParamData defaultData;
}
