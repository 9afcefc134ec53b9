/*
 * Holds a login reply's announcement, player data and server list, each preinitialised.
 */
using System.Collections.Generic;

class APILoginResponse : APIResponse {
    public string announcement;
    public AduQPlayerData playerData = new AduQPlayerData();
    public List<AduQServerData> listServer = new List<AduQServerData>();
}
