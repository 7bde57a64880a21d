/*
 * Fills the result screen from MainSceneManager's final score: the score text and its four copies,
 * and an estimated rank from the cached ranking. If the score was already sent it only shows a
 * notice that the rank may differ; otherwise, when a server address is set, it queues the score
 * for sending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResultCanvasManager : MonoBehaviour
{
    public Text ScoreText;
    public Text RankText;
    public Text InfoText;

    // Use this for initialization
    void Awake()
    {
        if (!SingletonMonoBehaviour<MainSceneManager>.Ins)
        {
            return;
        }

        InfoText = transform.FindDeep("InfoText").GetComponent<Text>();

        ScoreText = transform.FindDeep("ScoreText").GetComponent<Text>();
        ScoreText.text = SingletonMonoBehaviour<MainSceneManager>.Ins.Score.ToString("0.00") + " m";

        var scoreTextA = transform.FindDeep("ScoreTextA").GetComponent<Text>();
        scoreTextA.text = ScoreText.text;
        var scoreTextB = transform.FindDeep("ScoreTextB").GetComponent<Text>();
        scoreTextB.text = ScoreText.text;
        var scoreTextC = transform.FindDeep("ScoreTextC").GetComponent<Text>();
        scoreTextC.text = ScoreText.text;
        var scoreTextD = transform.FindDeep("ScoreTextD").GetComponent<Text>();
        scoreTextD.text = ScoreText.text;

        RankText = transform.FindDeep("RankText").GetComponent<Text>();
        RankText.text = getRanking(SingletonMonoBehaviour<MainSceneManager>.Ins.Score);

        // This branch returns before any send, so a sent score is not queued again from here.
        if (SingletonMonoBehaviour<MainSceneManager>.Ins.ScoreSended)
        {
            var sendedJP = "ランキングデータ更新のタイミングによって実際の順位と表示される順位が異なる場合があります。";
            var sendedEN = "Might be different order that is displayed with the actual ranking by the timing of the ranking data update.";
            SingletonMonoBehaviour<MessageManager>.Ins.SendMessage(sendedJP, sendedEN);
            return;
        }

        if (SingletonMonoBehaviour<ConnectManager2>.Ins.ServerAdress != null
        && SingletonMonoBehaviour<ConnectManager2>.Ins.ServerAdress != string.Empty)
        {
            // The URL is the server address plus the query HttpQuery.sendScore builds from the
            // saved name and the score as "0.00" text.
            var url = SingletonMonoBehaviour<ConnectManager2>.Ins.ServerAdress
            + SingletonMonoBehaviour<HttpQuery>.Ins.sendScore(DataManager.saveData.MyName, SingletonMonoBehaviour<MainSceneManager>.Ins.Score.ToString("0.00"));

            if (SingletonMonoBehaviour<ConnectManager2>.Ins.SetAddQueue(url))
            {
                var sendScoreJP = "送信しました。しばらくお待ち下さい。";
                var sendScoreEN = "Has been sent. Please wait.";
                SingletonMonoBehaviour<MessageManager>.Ins.SendMessage(sendScoreJP, sendScoreEN, false);
            }
        }
    }

    public string getRanking(float score)
    {
        //一時的な影響の無いようにコピーを使う
        Dictionary<int, Ranking> ranking = new Dictionary<int, Ranking>(SingletonMonoBehaviour<ConnectManager2>.Ins.LatestRanking);

        if (ranking.Count > 0)
        {
            // rank keeps 100000 only if no entry qualifies, which the check after the loop
            // detects.
            int rank = 100000;
            int lastRank = 0;
            foreach (KeyValuePair<int, Ranking> item in ranking)
            {
                lastRank = item.Key;
                if (item.Key < rank && score >= item.Value.Score)
                {
                    rank = item.Key;
                }
            }
            // If no entry qualifies, the rank is one past the key enumerated last; in the example,
            // a score of 10 gives rank 4.
            if (rank == 100000)
            {
                //最下位
                rank = lastRank + 1;
            }
            if (SingletonMonoBehaviour<Root>.Ins.Language == SystemLanguage.Japanese)
            {
                return rank.ToString() + " 位";
            }
            else
            {
                return "Rank " + rank.ToString();
            }
        }
        else
        {
            // An empty cached ranking is reported as a network error.
            return "Net work error";
        }


    }

    // Update is called once per frame
    void Update()
    {
    }
}
