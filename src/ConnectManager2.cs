/*
 * Keeps a list of url strings that a coroutine started in Start works through, first to last, one
 * WWW at a time. A reply to a mode=name url becomes the saved player name through DataManager. Any
 * other reply replaces LatestRanking, and a mode=score reply also sets MainSceneManager's
 * ScoreSended when that manager exists. Each request ends with a MessageManager message, either
 * done or network error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Sends the queued requests to the ranking server one at a time and keeps the latest ranking.
/// </summary>
public class ConnectManager2 : SingletonMonoBehaviour<ConnectManager2>
{
    //空ならオフライン
    public string ServerAdress;

    public Dictionary<int, Ranking> LatestRanking = new Dictionary<int, Ranking>();

    private List<string> queue = new List<string>();

    void Start()
    {
        if (!string.IsNullOrEmpty(ServerAdress))
        {
            SetAddQueue(ServerAdress + SingletonMonoBehaviour<HttpQuery>.Ins.getRanking());
        }
        StartCoroutine(Process());
    }

    /// <summary>
    /// False when the url is already waiting or being sent.
    /// </summary>
    public bool SetAddQueue(string url)
    {
        if (queue.Contains(url))
        {
            return false;
        }
        queue.Add(url);
        return true;
    }

    IEnumerator Process()
    {
        while (true)
        {
            if (queue.Count == 0)
            {
                // With nothing queued, the coroutine waits one frame and looks again.
                yield return 0;
                continue;
            }
            string url = queue[0];
            WWW www = new WWW(url);
            yield return www;
            // The url is removed only after its reply, so SetAddQueue keeps refusing a duplicate
            // while it is in flight.
            queue.RemoveAt(0);

            if (www.error != null)
            {
                SingletonMonoBehaviour<MessageManager>.Ins.SendMessage("通信エラーです。", "Network error.");
                continue;
            }
            if (url.Contains("mode=name"))
            {
                DataManager.saveData.MyName = www.text;
                DataManager.Save();
            }
            else
            {
                SetRanking(www.text);
                if (url.Contains("mode=score") && SingletonMonoBehaviour<MainSceneManager>.Ins)
                {
                    SingletonMonoBehaviour<MainSceneManager>.Ins.ScoreSended = true;
                }
            }
            SingletonMonoBehaviour<MessageManager>.Ins.SendMessage("完了しました。", "Done.");
        }
    }

    /// <summary>
    /// One line a player: rank TAB score TAB name.
    /// </summary>
    private void SetRanking(string text)
    {
        var ranking = new Dictionary<int, Ranking>();
        foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] cols = line.Split(new[] { '\t' }, 3);
            // "1\t12.50\tabc" gives entry 1 with score 12.5 and name "abc". With at most three
            // parts, tabs inside the name stay in it. The new dictionary replaces LatestRanking
            // only when whole.
            ranking[int.Parse(cols[0])] = new Ranking { Score = float.Parse(cols[1], CultureInfo.InvariantCulture), Name = cols[2] };
        }
        LatestRanking = ranking;
    }
}
