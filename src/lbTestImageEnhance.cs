/*
 * Draws an on-screen button that toggles the antialiasing post effect on this object, which Start
 * looks up.
 */
using UnityEngine;

public class lbTestImageEnhance : MonoBehaviour {
 
    AntialiasingAsPostEffect effect;
 
    void Start () {
        effect = transform.GetComponent<AntialiasingAsPostEffect>();
    }
 
    void OnGUI() {
        if (GUI.Button(new Rect(10,10,100,75), "Toggle AA")) {
            effect.enabled = !effect.enabled;
        }
    }
}
