/*
 * Table state for a round: game status, table phase, blind, pot and the seated players.
 */
using System.Collections.Generic;

public class QQGameData
{
    public EnumData.GameStatusType status;
    public EnumData.TableState tableState;
    public int blind;
    public int pot;
    public List<QQPlayerData> listPlayer = new List<QQPlayerData>();
}
