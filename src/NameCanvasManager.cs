/*
 * Validates a new player name typed into InputText and, if it passes, queues a registration
 * request to the server, reporting the outcome through MessageManager in Japanese and English.
 * Update keeps the Name label equal to the saved name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class NameCanvasManager : MonoBehaviour
{

    public Text Name;
    public Text Info;
    public Text InputText;
    public Text InfoText;

    void Awake()
    {
        Name = transform.FindDeep("Name").GetComponent<Text>();
        // Info and InfoText both point at the same InfoText object.
        Info = transform.FindDeep("InfoText").GetComponent<Text>();
        InputText = transform.FindDeep("InputText").GetComponent<Text>();
        InfoText = transform.FindDeep("InfoText").GetComponent<Text>();
    }

    public void SendName()
    {
        string input = InputText.text;

        //特殊文字を含んでいないか
        string specialChar = @"[\\\^\.\$\*\?\|\(\)\[\]\{\}\+\-,:;_\&\#\'\""]";

        string infoJP = string.Empty;
        string infoEN = string.Empty;

        // Checks run in order and the first failure wins: empty, over 20 characters, any listed
        // punctuation (so "a_b" fails on the underscore), then identical to the saved name.
        if (input == string.Empty)
        {
            infoJP = "名前が空です。";
            infoEN = "Name is empty.";
        }
        else if (input.Length > 20)
        {
            infoJP = "名前が長過ぎます";
            infoEN = "The name is too long.";
        }
        else if (Regex.IsMatch(input, specialChar))
        {
            infoJP = "特殊文字が含まれた名前は登録できません。";
            infoEN = "That contains the special character name can not be registered.";
        }
        else if (input == DataManager.saveData.MyName)
        {
            infoJP = "同じ名前です。";
            infoEN = "This is the same name.";
        }
        else
        {
            var url = SingletonMonoBehaviour<ConnectManager2>.Ins.ServerAdress + SingletonMonoBehaviour<HttpQuery>.Ins.registerName(input);
            if (SingletonMonoBehaviour<ConnectManager2>.Ins.SetAddQueue(url))
            {
                infoJP = "送信しました。しばらくお待ち下さい。";
                infoEN = "Has been sent. Please wait.";
            }
        }
        // If SetAddQueue returns false both texts are still empty and that is what gets sent.
        SingletonMonoBehaviour<MessageManager>.Ins.SendMessage(infoJP, infoEN);
    }

    void Update()
    {
        if (DataManager.saveData.MyName != Name.text)
        {
            Name.text = DataManager.saveData.MyName;
        }
    }
}
