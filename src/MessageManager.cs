using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : SingletonMonoBehaviour<MessageManager>
{
    public Text MessageText;

    private int count;

    /// <summary>
    /// Shows the text of Root's language (jp where en is empty); with autoHide it is cleared after
    /// 3 seconds unless another message came since.
    /// </summary>
    public void SendMessage(string jp, string en, bool autoHide = true)
    {
        bool japanese = SingletonMonoBehaviour<Root>.Ins.Language == SystemLanguage.Japanese;
        MessageText.text = japanese || en == string.Empty ? jp : en;
        count++;
        if (autoHide)
        {
            StartCoroutine(Hide(count));
        }
    }

    IEnumerator Hide(int shown)
    {
        yield return new WaitForSeconds(3f);
        if (shown == count)
        {
            MessageText.text = string.Empty;
        }
    }
}
