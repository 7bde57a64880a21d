/*
 * Settings screen: opening it pauses play via Root.Pouse, and each slider writes its on/off option
 * to the save data, saves it and, when a round exists, reapplies shadows and grass through
 * MainSceneManager.DoSetting.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingCanvasManager : MonoBehaviour
{

    public Slider ShadowSlider;
    public Slider GrassSlider;

    void Awake()
    {
        //ゲーム中の時間停止
        SingletonMonoBehaviour<Root>.Ins.Pouse = true;
        ShadowSlider = transform.FindDeep("ShadowSlider").GetComponent<Slider>();
        GrassSlider = transform.FindDeep("GrassSlider").GetComponent<Slider>();

        // Sliders show 1 for on and 0 for off.
        ShadowSlider.value = 
            DataManager.saveData.Shadow ? 1 : 0;

        GrassSlider.value = 
            DataManager.saveData.Grass ? 1 : 0;
    }

    // Use this for initialization
    public void Initialize()
    {
    }

    public void ChangeShadow(float value)
    {
        // Only a value of exactly 1 counts as on; anything lower saves false.
        DataManager.saveData.Shadow = value == 1f ? true : false;
        DataManager.Save();
        if (SingletonMonoBehaviour<MainSceneManager>.Ins)
        {
            SingletonMonoBehaviour<MainSceneManager>.Ins.DoSetting();
        }
    }

    public void ChangeGrass(float value)
    {
        DataManager.saveData.Grass = value == 1f ? true : false;
        DataManager.Save();
        if (SingletonMonoBehaviour<MainSceneManager>.Ins)
        {
            SingletonMonoBehaviour<MainSceneManager>.Ins.DoSetting();
        }
    }
}
