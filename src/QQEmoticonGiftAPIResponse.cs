/*
 * An APIResponse subtype carrying three lists of AduQEmotData, each starting empty rather than
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

class QQEmoticonGiftAPIResponse : APIResponse{
    public List<AduQEmotData> listTopEmot = new List<AduQEmotData>();
    public List<AduQEmotData> listTopItem = new List<AduQEmotData>();
    public List<AduQEmotData> listEmotItem = new List<AduQEmotData>();
}
