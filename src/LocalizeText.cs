/*
 * Shows EnStr or JpStr in the attached Text according to Root's Language, first in Awake and then
 * again whenever refreshInterval.Increment returns true, so a language change made elsewhere
 * reaches the label without any call into it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string EnStr = "English";
    public string JpStr = "Japanese";

    public int JpSize;

    /// <summary>
    /// Font size read from the Text in Awake, before any Japanese size is applied, so English can
    /// restore it later.
    /// </summary>
    private int EnSize;

    public Text myText;

    private IntervalSystem refreshInterval = new IntervalSystem(7.5f, 8.0f);

	void Awake ()
    {
        myText = GetComponent<Text>();
        EnSize = myText.fontSize;
        ApplyLanguage();
	}

    void ApplyLanguage()
    {
        if (SingletonMonoBehaviour<Root>.Ins.Language == SystemLanguage.Japanese)
        {
            myText.text = JpStr;
            // JpSize 0 keeps the inspector's font size; English goes back to that size.
            if (JpSize != 0) myText.fontSize = JpSize;
        }
        else
        {
            myText.text = EnStr;
            myText.fontSize = EnSize;
        }

    }


	// Update is called once per frame
	void Update ()
    {
        if (refreshInterval.Increment(Time.deltaTime))
        {
            ApplyLanguage();
        }
	}
}
