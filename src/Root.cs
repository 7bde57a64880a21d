/*
 * Holds the language MessageManager picks its texts by, taken from Application.systemLanguage at
 * creation, and Pouse.
 */
using UnityEngine;

public class Root : SingletonMonoBehaviour<Root>
{
    public SystemLanguage Language = Application.systemLanguage;

    //ゲーム中の時間停止
    public bool Pouse;
}
