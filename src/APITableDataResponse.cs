/*
 * Response type whose only addition is a list of table data entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using UnityEngine;

#region Response
internal class APITableDataResponse : APIResponse {
    public List<AduQTableData> listTableData = new List<AduQTableData>();
}
#endregion Response
