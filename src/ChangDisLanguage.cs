/*
 * Fills this object's Text with the translated SCREEN_DIS string when it awakes.
 */
using UnityEngine;
using UnityEngine.UI;
using VRPlayer.i18n;

public class ChangDisLanguage : MonoBehaviour {
    void Awake() {
        // Runs once only, and needs a Text component on this GameObject.
        GetComponent<Text>().text = Translation.GetLanguage(Languages.SCREEN_DIS);
    }
}
