/*
 * Shows the latest ranking in one Text that only ever holds a window of lines. Start turns
 * ConnectManager2's ranking into numbered lines in AllText, then RankingProcess builds overlapping
 * packs over several frames while Update shows its progress. After that, Update maps the scrollbar
 * to a line and swaps in the pack covering it. When no ranking is stored it shows a failure
 * message instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class RankingCanvasManager : MonoBehaviour
{

    private Toggle toggleLanguage;

    //日英
    public Text RankingText;

    //縦スクロールバー
    public Scrollbar scrollBar;

    //スキップ用のパック
    public int currentPackKey;

    //全テキスト
    private Dictionary<int, string> AllText = new Dictionary<int, string>();

    //１パックのテキスト
    private Dictionary<int, string> Packs = new Dictionary<int, string>();

    public bool Initialized;

    public int line;
    public int adjustmentCount;
    public int adjustmentPercent;

    /// <summary>
    /// Pack step in lines; each pack carries real text for a window of offset*3 lines.
    /// </summary>
    private int offset = 15;
    // Use this for initialization
    void Start()
    {
        RankingText = transform.FindDeep("RankingText").GetComponent<Text>();

        scrollBar = transform.FindDeep("Scrollbar").GetComponent<Scrollbar>();


        //セーブされている
        if (SingletonMonoBehaviour<ConnectManager2>.Ins.LatestRanking.Count() > 0)
        {
            //一時的な影響の無いようにコピーを使う
            Dictionary<int, Ranking> ranking = new Dictionary<int, Ranking>(SingletonMonoBehaviour<ConnectManager2>.Ins.LatestRanking);

            foreach (KeyValuePair<int, Ranking> item in ranking)
            {
                string output = string.Empty;
                if (SingletonMonoBehaviour<Root>.Ins.Language == SystemLanguage.Japanese)
                {
                    output = item.Key.ToString("0") + "位\t" + item.Value.Score.ToString("0.00") + "M\t" + item.Value.Name;
                }
                else 
                {
                    output = "Rank" + item.Key.ToString("0") + "\t" + item.Value.Score.ToString("0.00") + "M\t" + item.Value.Name;
                }
                // AllText keys run 0, 1, 2 and on in the copy's enumeration order, and line ends
                // equal to the entry count.
                AllText[line] = output;
                line++;
            }
            StartCoroutine(RankingProcess());
        }
        else
        {
            if (SingletonMonoBehaviour<Root>.Ins.Language == SystemLanguage.Japanese)
            {
                RankingText.text = "取得できませんでした。";
            }
            else
            {
                RankingText.text = "Could not get data.";
            }

            float x = RankingText.rectTransform.sizeDelta.x;
            float y = RankingText.preferredHeight;
            RankingText.rectTransform.sizeDelta = new Vector2(x, y);

            scrollBar.value = 1;
            Initialized = true;
        }
    }

    public IEnumerator RankingProcess()
    {

        List<int> PackKeys = new List<int>();

        // Keys start at offset*2 and step by offset: with 40 lines the keys are 30, 45 and 60.
        for (int i = 0; i <= line; i += offset) //現在のラインが最高
        {
            Packs[i + offset * 2] = string.Empty;
            PackKeys.Add(i + offset * 2);
        }

        for (int i = 0; i < line; i++)
        {
            adjustmentCount++;
            adjustmentPercent = (int)((float)adjustmentCount / line * 100f);

            // Yields every 20 lines so building spreads over frames; adjustmentPercent, for
            // example 10 of 40 lines giving 25, is what Update shows meanwhile.
            if (i % 20 == 0) yield return 0;

            foreach (var key in PackKeys)
            {
                // A pack keyed k holds lines k-30 to k+14 and a blank line for every other line,
                // so all packs are the same height and a line sits at the same place in each.
                if (key - offset * 2 <= i && key + offset > i) //バッファの前後データ3パック
                {
                    Packs[key] += AllText[i] + "\n";
                }
                else
                {
                    Packs[key] += "\n";
                }
            }
        }
        RankingText.text = Packs.First().Value;
        currentPackKey = Packs.First().Key;

        // Height is fitted to the text so the scrollbar spans all lines.
        float x = RankingText.rectTransform.sizeDelta.x;
        float y = RankingText.preferredHeight;
        RankingText.rectTransform.sizeDelta = new Vector2(x, y);

        scrollBar.value = 1;
        Initialized = true;

        yield return 0;
    }

    public bool firstSeScrollPos;

    // Update is called once per frame
    void Update()
    {
        //value扱い注意:0 ~ 1

        if (!Initialized)
        {
            RankingText.text = "調整中 " + adjustmentPercent.ToString() + "%";
            return;
        }

        //初期表示
        if (!firstSeScrollPos) 
        {
            scrollBar.value = 1;
            firstSeScrollPos = true;
        }
        float curLine = AllText.Count * (1 - scrollBar.value);

        if (curLine > currentPackKey) //下に移動
        {
            setTextPack((int)curLine);
        }
        else if (curLine < currentPackKey - offset) //上に移動
        {
            setTextPack((int)curLine);
        }
    }

    public void setTextPack(int curLine)
    {
        foreach (var item in Packs)
        {
            if (item.Key >= curLine && item.Key < curLine + offset)
            {
                RankingText.text = item.Value;
                currentPackKey = item.Key;
            }
        }
    }

    public void SetLanguage(bool En)
    {
        if (!SingletonMonoBehaviour<Root>.Ins)
        {
            return;
        }
        if (En)
        {
            SingletonMonoBehaviour<Root>.Ins.Language = SystemLanguage.English;
        }
        else
        {
            SingletonMonoBehaviour<Root>.Ins.Language = SystemLanguage.Japanese;
        }
    }

    //IDをリセットするボタン
    public void GuidClear()
    {
        // MyName and Guid come from two separate MakeGUID.Make calls; both are saved before the
        // message shows the new Guid, with no English text.
        DataManager.saveData.MyName = MakeGUID.Make().guid.Replace("-", string.Empty);
        DataManager.saveData.Guid = MakeGUID.Make().guid;
        DataManager.Save();
        var resetId = "New GUID : " + DataManager.saveData.Guid;
        SingletonMonoBehaviour<MessageManager>.Ins.SendMessage(resetId, string.Empty);
    }
}
