/*
 * Shows a chat message on this object and hides it again after a delay; the pending hide is
 * cancelled first, so a newer message restarts the full delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class AduQChat : MonoBehaviour
{
    public Text txtChat;

    public void Init(string msg, float delay)
    {
        txtChat.text = string.Empty;
        txtChat.text = msg;
        gameObject.SetActive(true);

        CancelInvoke("HideSelf");
        Invoke("HideSelf", delay);
    }

    public void HideSelf()
    {
        gameObject.SetActive(false);
    }
}
