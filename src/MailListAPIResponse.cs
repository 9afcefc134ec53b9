/*
 * Holds inbox and outbox mail together in one list, starting empty.
 */
using System.Collections.Generic;


public class MailListAPIResponse : APIResponse
{
	public List<AduQMailData> listMail = new List<AduQMailData>();
}
