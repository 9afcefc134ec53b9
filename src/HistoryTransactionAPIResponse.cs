/*
 * One page of transactions with its page number, total count and page count.
 */
using System.Collections.Generic;

public class HistoryTransactionAPIResponse : APIResponse
{
	public List<HistoryTransactionData> data;

	public int page;
	public int total;
	public float maxPage;
}
