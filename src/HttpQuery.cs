/*
 * Returns only the query, starting at "?", which callers append to ServerAdress. Values pass
 * through Uri.EscapeDataString, so a space becomes %20 and an "&" in a name cannot split the
 * query. The name and score queries carry the saved Guid.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the queries that follow ConnectManager2.ServerAdress.
/// </summary>
public class HttpQuery : SingletonMonoBehaviour<HttpQuery>
{
    public string getRanking()
    {
        return "?mode=ranking";
    }

    public string registerName(string name)
    {
        return "?mode=name&guid=" + Uri.EscapeDataString(DataManager.saveData.Guid) + "&name=" + Uri.EscapeDataString(name);
    }

    public string sendScore(string name, string score)
    {
        return "?mode=score&guid=" + Uri.EscapeDataString(DataManager.saveData.Guid) + "&name=" + Uri.EscapeDataString(name)
            + "&score=" + Uri.EscapeDataString(score);
    }
}
