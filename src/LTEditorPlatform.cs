/*
 * An ILTPlatform with no effects: Init and GoToMarket do nothing, and CheckInstalled always
 * returns false.
 */
using UnityEngine;

internal class LTEditorPlatform : ILTPlatform {
    public bool CheckInstalled(string packageName) { return false; }

    public void GoToMarket() {
        
    }

    public void Init() {
        
    }
}
