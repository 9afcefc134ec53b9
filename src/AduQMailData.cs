/*
 * One mail message built from a parsed JSON dictionary, with each field read by its own key
 * through GLXJSONUtility; the date is kept as the string that was received.
 */
using System.Collections.Generic;

public class AduQMailData
{
    public string mailID;
    public string mailTitle;
    public string mailContent;
    public string mailDateReceived;
    public bool isAlreadyRead;
    public EnumData.MailType mailType;

    public AduQMailData(Dictionary<string, object> rawData)
    {
        mailID = GLXJSONUtility.GetString(rawData, "mailId");
        mailTitle = GLXJSONUtility.GetString(rawData, "title");
        mailContent = GLXJSONUtility.GetString(rawData, "message");
        mailDateReceived = GLXJSONUtility.GetString(rawData, "date");
        isAlreadyRead = GLXJSONUtility.GetBool(rawData, "isRead");
    }
}
