using UnityEngine;

/// <summary>
/// Sits on the ragdoll's Bip01: its touching the ground is the landing.
/// </summary>
public class LandingTrigger : MonoBehaviour
{
    void OnCollisionEnter()
    {
        SingletonMonoBehaviour<MainSceneManager>.Ins.Landing();
    }
}
