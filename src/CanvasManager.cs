using UnityEngine;

public enum Canvases { MainCanvas, SettingCanvas, NameCanvas, RankingCanvas, ResultCanvas }

public class CanvasManager : SingletonMonoBehaviour<CanvasManager>
{
    /// <summary>
    /// One prefab for each entry of Canvases, in its order.
    /// </summary>
    public GameObject[] Prefabs;

    private GameObject current;

    /// <summary>
    /// The canvas shown before is destroyed first, so the new one's Awake finds only its own parts.
    /// </summary>
    public void SetNextCanvas(Canvases next)
    {
        if (current)
        {
            Destroy(current);
        }
        current = Instantiate(Prefabs[(int)next]);
    }
}
