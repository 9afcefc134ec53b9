/*
 * Holds the parsed bank list, which starts empty, and the player and game bank accounts.
 */
using System.Collections.Generic;


public class BankInfoAPIResponse : APIResponse
{
	public List<BankData> listBank = new List<BankData>();
	public BankAccountData playerBankAccount;
	public BankAccountData aduqBankAccount;
}
